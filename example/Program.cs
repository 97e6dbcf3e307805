/*
 * Runs the host and the plug-in through a full start, then prints a report of what was registered.
 * The report covers the translated name and description, the recipe, damages and icon, and whether
 * the effects are the gold battleaxe's own objects. It also shows the projectile's registration,
 * the meshes still shown and the untouched SpearFlint. Every read depends on the managers that the
 * start filled.
 */
using System;
using System.Linq;
using ChanclaBaba.Example;
using Jotunn.Managers;
using UnityEngine;

// The game registers its prefabs, the loader starts the plug-in, and the mod library then tells it
// that the prefabs can be cloned.
Host.BuildWorld();
var plugin = Host.LoadPlugin();
// Must come after LoadPlugin, because the item only exists once the plug-in's handler for this
// event has run; before that GetItem returns null.
PrefabManager.InvokeOnVanillaPrefabsAvailable();

// What a player gets, read from the managers and the localization that the plug-in filled.
var item = ItemManager.Instance.GetItem("Extrema_ChanclaDeBaba");
var config = item.ItemConfig;
foreach (var language in new[] { "English", "Spanish" })
{
    var translations = LocalizationManager.Instance.GetLocalization().GetTranslations(language);
    // Config names are tokens with a leading $, such as $item_chancla_baba, while the translations
    // are keyed without it, so item_chancla_baba is what gets looked up.
    Console.WriteLine($"{language}: {translations[config.Name.TrimStart('$')]}: {translations[config.Description.TrimStart('$')]}");
}
var requirements = string.Join(", ", config.Requirements.Select(requirement => $"{requirement.Amount} {requirement.Item}"));
Console.WriteLine($"Recipe: {config.Amount} (stack {config.StackSize}) at {config.CraftingStation} level {config.MinStationLevel}, repaired at {config.RepairStation}, from {requirements}");
var shared = item.ItemDrop.m_itemData.m_shared;
Console.WriteLine($"Damages: {Damages(shared.m_damages)}");
Console.WriteLine($"Per level: {Damages(shared.m_damagesPerLevel)}; max quality {shared.m_maxQuality}");
Console.WriteLine($"Icon: {shared.m_icons[0].texture.width}x{shared.m_icons[0].texture.height}");
var battleaxe = PrefabManager.Instance.GetPrefab("BattleaxeGold_BloodLightning").GetComponent<ItemDrop>().m_itemData.m_shared;
Console.WriteLine($"Battleaxe lightning effects: {shared.m_attack.m_hitEffect == battleaxe.m_attack.m_hitEffect && shared.m_secondaryAttack.m_burstEffect == battleaxe.m_secondaryAttack.m_burstEffect && shared.m_spawnOnHit == battleaxe.m_spawnOnHit}");
var projectile = shared.m_secondaryAttack.m_attackProjectile;
Console.WriteLine($"Projectile: {projectile.name}, registered: {PrefabManager.Instance.GetPrefab(projectile.name) == projectile}");
foreach (var renderer in item.ItemPrefab.GetComponentsInChildren<MeshRenderer>(true).Where(renderer => renderer.enabled))
{
    var mesh = renderer.GetComponent<MeshFilter>().sharedMesh;
    // Each triangle takes three indices, so the triangle count is the index array's length divided
    // by three.
    Console.WriteLine($"{mesh.name}: {mesh.vertices.Length} vertices, {mesh.triangles.Length / 3} triangles, center {mesh.bounds.center}, size {mesh.bounds.size}, {renderer.sharedMaterial.color}");
}
var spear = PrefabManager.Instance.GetPrefab("SpearFlint");
var spearShared = spear.GetComponent<ItemDrop>().m_itemData.m_shared;
Console.WriteLine($"SpearFlint kept: pierce {spearShared.m_damages.m_pierce}, max quality {spearShared.m_maxQuality}, meshes {string.Join(" and ", spear.GetComponentsInChildren<MeshFilter>(true).Select(filter => filter.sharedMesh.name))}, projectile {spearShared.m_secondaryAttack.m_attackProjectile.name}");

UnityEngine.Object.Destroy(plugin);

static string Damages(HitData.DamageTypes damages)
{
    // Prints every public field of DamageTypes with its first two characters cut off, so m_pierce
    // holding 1 prints as pierce 1.
    return string.Join(" ", typeof(HitData.DamageTypes).GetFields().Select(field => $"{field.Name.Substring(2)} {field.GetValue(damages)}"));
}
