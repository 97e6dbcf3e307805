/*
 * Checks the plug-in's start with xUnit against the host's world: its metadata and translations,
 * and the recipe, icon and damages of the item it registers. It also checks the battleaxe effects
 * and projectile the item borrows, the reshaped mesh, and the fallbacks when prefabs or meshes are
 * missing. Further tests make sure SpearFlint and later events are left alone. Most tests go
 * through Start, which rebuilds the world, may leave prefabs out or alter SpearFlint, then loads
 * the plug-in and raises the prefabs event while capturing the console. Item and Shared then read
 * the outcome back.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using ChanclaBaba.Example;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;
using Xunit;

namespace ChanclaBaba.Tests
{
    // The tests share the console and the mod library's managers, so they stay in one class and
    // run one at a time.
    public class ChanclaBabaPluginTests
    {
        /// <summary>
        /// Filled with a level, string.Format(Plugin, "Warning") gives "[Warning: Chancla de Baba]
        /// ", the prefix that ManualLogSource writes for a plug-in named Chancla de Baba.
        /// </summary>
        private const string Plugin = "[{0}: Chancla de Baba] ";

        /// <summary>
        /// Read afresh from the current ItemManager each time, so it is null before the prefabs
        /// event and after a failed registration.
        /// </summary>
        private static CustomItem Item => ItemManager.Instance.GetItem("Extrema_ChanclaDeBaba");

        [Fact]
        public void LoadCarriesMetadataAddsTranslationsAndWaitsForThePrefabs()
        {
            // Builds and loads without Start, so the state between loading and the prefabs event
            // can be checked.
            Host.BuildWorld();
            var pluginType = Host.LoadPlugin().GetType();
            var metadata = pluginType.GetCustomAttribute<BepInPlugin>();
            // new Version parses "1.0.4" into three parts, and ToString gives back the same three.
            Assert.Equal(("es.jalriza.valheim.chancladebaba", "Chancla de Baba", "1.0.4"),
                (metadata.GUID, metadata.Name, metadata.Version.ToString()));
            Assert.Equal(Jotunn.Main.ModGuid, pluginType.GetCustomAttribute<BepInDependency>().DependencyGUID);
            var compatibility = pluginType.GetCustomAttribute<NetworkCompatibilityAttribute>();
            Assert.Equal((CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Minor),
                (compatibility.EnforceModOnClients, compatibility.EnforceSameVersion));

            var localization = LocalizationManager.Instance.GetLocalization();
            Assert.Equal("Grandma's Chancla", localization.GetTranslations("English")["item_chancla_baba"]);
            Assert.Equal("Chancla de Baba", localization.GetTranslations("Spanish")["item_chancla_baba"]);
            Assert.All(new[] { "English", "Spanish" }, language => Assert.Equal("NOOOO! With the chancla no!",
                localization.GetTranslations(language)["item_chancla_baba_desc"]));

            // Translations are in right after loading, but the item only appears once the event
            // fires.
            Assert.Null(Item);
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Assert.NotNull(Item);
        }

        [Fact]
        public void CraftableItemHasItsRecipeAndIcon()
        {
            var log = Start();
            var config = Item.ItemConfig;
            Assert.Equal(("$item_chancla_baba", "$item_chancla_baba_desc"), (config.Name, config.Description));
            Assert.Equal((CraftingStations.Workbench, CraftingStations.Workbench, 1, 1, 1),
                (config.CraftingStation, config.RepairStation, config.MinStationLevel, config.Amount, config.StackSize));
            // Compared in order, as (item, amount, amountPerLevel) tuples; no requirement grows
            // with quality.
            Assert.Equal(new[] { ("Wood", 20, 0), ("Resin", 10, 0), ("Raspberry", 5, 0), ("Honey", 5, 0) },
                config.Requirements);
            // Single fails unless exactly one icon is set.
            var icon = Shared(Item.ItemPrefab).m_icons.Single();
            Assert.Same(config.Icon, icon);
            Assert.Equal((64, 64), (icon.texture.width, icon.texture.height));
            Assert.Contains(string.Format(Plugin, "Info") + "Chancla de Baba registrada", log);
        }

        [Fact]
        public void DamageIsOneOfEachTypeWithNothingPerLevel()
        {
            Start();
            var shared = Shared(Item.ItemPrefab);
            var damageFields = typeof(HitData.DamageTypes).GetFields();
            // Reflection walks every public field of DamageTypes, so a damage type added there is
            // checked too; only m_damage is 0, and every other field is 1.
            Assert.All(damageFields, field =>
                Assert.Equal(field.Name == "m_damage" ? 0f : 1f, field.GetValue(shared.m_damages)));
            Assert.All(damageFields, field => Assert.Equal(0f, field.GetValue(shared.m_damagesPerLevel)));
            Assert.Equal(1, shared.m_maxQuality);
        }

        /// <summary>
        /// Each case lists the prefabs left out of the world. With both battleaxes present, the
        /// BloodLightning one is used; without it, the plain BattleaxeGold; without either, none,
        /// and source is null.
        /// </summary>
        [Theory]
        [InlineData("BattleaxeGold_BloodLightning")]
        [InlineData("BattleaxeGold", "BattleaxeGold_BloodLightning")]
        [InlineData(null, "BattleaxeGold_BloodLightning", "BattleaxeGold")]
        public void LightningEffectsComeFromTheFirstBattleaxeFound(string source, params string[] leftOut)
        {
            var log = Start(null, leftOut);
            var shared = Shared(Item.ItemPrefab);
            if (source == null)
            {
                Assert.Contains(string.Format(Plugin, "Warning") + "No se encontró el arma eléctrica", log);
                Assert.Null(shared.m_spawnOnHit);
                return;
            }
            var battleaxe = Shared(PrefabManager.Instance.GetPrefab(source));
            // Assert.Same demands the battleaxe's own objects, not equal copies, in every
            // EffectList field of both attacks.
            foreach (var effect in typeof(Attack).GetFields().Where(field => field.FieldType == typeof(EffectList)))
            {
                Assert.Same(effect.GetValue(battleaxe.m_attack), effect.GetValue(shared.m_attack));
                Assert.Same(effect.GetValue(battleaxe.m_secondaryAttack), effect.GetValue(shared.m_secondaryAttack));
            }
            Assert.Same(battleaxe.m_spawnOnHit, shared.m_spawnOnHit);
            Assert.Same(battleaxe.m_spawnOnHitTerrain, shared.m_spawnOnHitTerrain);
        }

        [Fact]
        public void ThrownChanclaIsARegisteredCloneOfTheProjectile()
        {
            Start();
            var projectile = Shared(Item.ItemPrefab).m_secondaryAttack.m_attackProjectile;
            Assert.Equal("Extrema_ChanclaDeBaba_Projectile", projectile.name);
            Assert.Same(projectile, PrefabManager.Instance.GetPrefab(projectile.name));
            Assert.Equal("Extrema_ChanclaDeBaba_Sole", projectile.GetComponentsInChildren<MeshFilter>(true)[0].sharedMesh.name);
        }

        [Fact]
        public void WithoutAProjectileTheItemIsStillRegistered()
        {
            // SpearFlint loses its projectile before the plug-in loads, leaving nothing to clone.
            var log = Start(spear => Shared(spear).m_secondaryAttack.m_attackProjectile = null);
            Assert.Contains(string.Format(Plugin, "Warning") + "No se pudo sustituir el proyectil", log);
            Assert.Null(Shared(Item.ItemPrefab).m_secondaryAttack.m_attackProjectile);
            Assert.Null(PrefabManager.Instance.GetPrefab("Extrema_ChanclaDeBaba_Projectile"));
        }

        [Theory]
        [InlineData(0f, 0f, 0.4f)]
        [InlineData(-1.6f, 1.2f, 1.6f)]
        public void LargestMeshBecomesASoleFromTheGripToTheFarEnd(float shaftOffset, float soleStart, float soleEnd)
        {
            // The builder's grip sits 0.2 from the shaft's lower end; the offset moves it near the
            // upper end instead.
            Start(spear => spear.GetComponentsInChildren<MeshFilter>(true).Single(filter => filter.name == "spear_shaft")
                .transform.localPosition = new Vector3(0f, shaftOffset, 0f));
            // With the shaft in place the sole spans y from 0 to 0.4; with the shaft moved down
            // 1.6 it spans 1.2 to 1.6, the same 0.4 length taken at the other end.
            var sole = Item.ItemPrefab.GetComponentsInChildren<MeshFilter>(true)
                .Single(filter => filter.sharedMesh.name == "Extrema_ChanclaDeBaba_Sole");
            Assert.Equal("spear_shaft", sole.name);
            // Compared to four decimal places, since the bounds come from float arithmetic.
            Assert.Equal(soleStart, sole.sharedMesh.bounds.min.y, 4);
            Assert.Equal(soleEnd, sole.sharedMesh.bounds.max.y, 4);

            var shown = Item.ItemPrefab.GetComponentsInChildren<MeshRenderer>(true).Where(renderer => renderer.enabled).ToArray();
            // Only these two renderers stay enabled, in the order GetComponentsInChildren walks:
            // the object's own components first, then each child in turn, with the straps a child
            // of the sole.
            Assert.Equal(new[] { "spear_shaft", "Extrema_ChanclaDeBaba_Straps" }, shown.Select(renderer => renderer.name));
            Assert.Same(sole.transform, shown[1].transform.parent);
            // Color has no approximate equality here, so the material colours must match these
            // floats exactly.
            Assert.Equal(new Color(0.94f, 0.61f, 0.17f, 1f), shown[0].sharedMaterial.color);
            Assert.Equal(new Color(0.91f, 0.055f, 0.035f, 1f), shown[1].sharedMaterial.color);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WithoutAUsableMeshTheBaseModelStays(bool tooShort)
        {
            // Either every mesh is removed, or each is replaced by one only 0.005 across, too
            // short to use; both cases must leave the base model as it was.
            var log = Start(spear =>
            {
                foreach (var filter in spear.GetComponentsInChildren<MeshFilter>(true))
                    filter.sharedMesh = tooShort ? new Mesh { bounds = new Bounds(default, new Vector3(0.005f, 0.005f, 0.005f)) } : null;
            });
            Assert.Contains(string.Format(Plugin, "Warning") + "No se encontró la malla", log);
            Assert.All(Item.ItemPrefab.GetComponentsInChildren<MeshRenderer>(true), renderer => Assert.True(renderer.enabled));
            // Still only the spear's own two renderers, with none added by the plug-in.
            Assert.Equal(2, Item.ItemPrefab.GetComponentsInChildren<MeshRenderer>(true).Length);
        }

        [Fact]
        public void SpearFlintIsLeftUntouched()
        {
            Start();
            var spear = PrefabManager.Instance.GetPrefab("SpearFlint");
            var shared = Shared(spear);
            // The clone's changes must not reach the original: pierce 20 with 6 per level, max
            // quality 4 and no icons.
            Assert.Equal((20f, 6f, 4, 0), (shared.m_damages.m_pierce, shared.m_damagesPerLevel.m_pierce,
                shared.m_maxQuality, shared.m_icons.Length));
            Assert.Equal(new[] { "spear_head", "spear_shaft" },
                spear.GetComponentsInChildren<MeshFilter>(true).Select(filter => filter.sharedMesh.name));
            Assert.All(spear.GetComponentsInChildren<MeshRenderer>(true), renderer => Assert.True(renderer.enabled));
            var projectile = shared.m_secondaryAttack.m_attackProjectile;
            Assert.Equal("spear_projectile_mesh", projectile.GetComponentsInChildren<MeshFilter>(true)[0].sharedMesh.name);
            // The spear keeps the registered spear_projectile prefab, not the item's clone of it.
            Assert.Same(projectile, PrefabManager.Instance.GetPrefab("spear_projectile"));
        }

        [Fact]
        public void RegistrationRunsOnce()
        {
            Start();
            var registered = Item;
            // A second event must not build a new item, so the same object is still registered.
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Assert.Same(registered, Item);
        }

        [Fact]
        public void WithoutSpearFlintAnErrorIsLoggedAndTheHandlerIsGone()
        {
            // With SpearFlint left out there is nothing to clone, and registration fails with an
            // error.
            var log = Start(null, "SpearFlint");
            Assert.Contains(string.Format(Plugin, "Error") + "No se pudo registrar Chancla de Baba", log);
            Assert.Null(Item);

            // A spear that can be cloned now would be registered if the handler were still there.
            var spear = new GameObject("SpearFlint");
            spear.AddComponent<ItemDrop>();
            PrefabManager.Instance.AddPrefab(spear);
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Assert.Null(Item);
        }

        [Fact]
        public void DestroyedPluginRegistersNothing()
        {
            Host.BuildWorld();
            // Destroy sends OnDestroy to the plug-in before the event fires, after which the event
            // must register nothing.
            UnityEngine.Object.Destroy(Host.LoadPlugin());
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Assert.Null(Item);
        }

        /// <summary>
        /// Builds the world with the given change to SpearFlint, starts the plug-in as the host
        /// does, raises the vanilla prefabs event and returns what was logged.
        /// </summary>
        private static string Start(Action<GameObject> changeSpear = null, params string[] leftOut)
        {
            // leftOut keeps those prefabs out of the new world.
            Host.BuildWorld(leftOut);
            // Runs before the plug-in loads, so the plug-in sees the altered spear; a change
            // passed here assumes SpearFlint was not left out, since GetPrefab would then give
            // null.
            changeSpear?.Invoke(PrefabManager.Instance.GetPrefab("SpearFlint"));
            var console = Console.Out;
            var log = new StringWriter();
            // The plug-in's logger writes through Console.WriteLine, so swapping Console.Out
            // catches its lines.
            Console.SetOut(log);
            try
            {
                Host.LoadPlugin();
                PrefabManager.InvokeOnVanillaPrefabsAvailable();
            }
            finally
            {
                // Restored in finally, so a failing load still gives the console back to the other
                // tests.
                Console.SetOut(console);
            }
            return log.ToString();
        }

        private static ItemDrop.ItemData.SharedData Shared(GameObject prefab)
        {
            // Throws NullReferenceException when the prefab has no ItemDrop, since GetComponent
            // then returns null.
            return prefab.GetComponent<ItemDrop>().m_itemData.m_shared;
        }
    }
}
