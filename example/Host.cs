using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using UnityEngine;
using Jotunn.Managers;

namespace ChanclaBaba.Example
{
    /// <summary>
    /// Does the part of the game, the mod loader and the mod library that the plug-in relies on.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Builds and registers the vanilla prefabs that the plug-in reads, as the game does, but
        /// for those left out.
        /// </summary>
        public static void BuildWorld(params string[] leftOut)
        {
            // A new game starts with the mod library freshly loaded.
            Jotunn.Main.Load();

            var projectile = new GameObject("spear_projectile");
            AddMesh(projectile, "spear_projectile_mesh", new Vector3(-0.05f, -0.05f, -0.8f), new Vector3(0.05f, 0.05f, 0.8f));

            var spear = new GameObject("SpearFlint");
            var shared = spear.AddComponent<ItemDrop>().m_itemData.m_shared;
            shared.m_damages.m_pierce = 20f;
            shared.m_damages.m_chop = 2f;
            shared.m_damagesPerLevel.m_pierce = 6f;
            shared.m_maxQuality = 4;
            shared.m_secondaryAttack.m_attackProjectile = projectile;
            // The grip sits 0.2 from the lower end of the 2-unit shaft.
            var attach = new GameObject("attach");
            attach.transform.SetParent(spear.transform, false);
            // The head comes first, so the shaft is found as the largest mesh, not as the first one.
            AddMesh(attach, "spear_head", new Vector3(-0.05f, 1.8f, -0.01f), new Vector3(0.05f, 2f, 0.01f));
            AddMesh(attach, "spear_shaft", new Vector3(-0.03f, -0.2f, -0.03f), new Vector3(0.03f, 1.8f, 0.03f));

            foreach (var prefab in new[] { projectile, spear, Battleaxe("BattleaxeGold_BloodLightning"), Battleaxe("BattleaxeGold") })
            {
                if (!leftOut.Contains(prefab.name)) PrefabManager.Instance.AddPrefab(prefab);
            }
        }

        /// <summary>
        /// Adds the plug-in to a new game object, as the mod loader does, so its Awake runs.
        /// </summary>
        public static Component LoadPlugin()
        {
            var pluginType = Assembly.Load("ChanclaBaba").GetTypes()
                .First(type => type.GetCustomAttribute<BepInPlugin>() != null);
            var metadata = pluginType.GetCustomAttribute<BepInPlugin>();
            Console.WriteLine($"[Info: BepInEx] Loading [{metadata.Name} {metadata.Version}]");
            return new GameObject(metadata.GUID).AddComponent(pluginType);
        }

        private static GameObject Battleaxe(string name)
        {
            // Each battleaxe gets effect lists of its own, so the plug-in's choice shows.
            var battleaxe = new GameObject(name);
            var shared = battleaxe.AddComponent<ItemDrop>().m_itemData.m_shared;
            shared.m_spawnOnHit = new GameObject(name + "_lightning");
            shared.m_spawnOnHitTerrain = new GameObject(name + "_lightning_terrain");
            return battleaxe;
        }

        private static void AddMesh(GameObject parent, string name, Vector3 min, Vector3 max)
        {
            // Only the bounds of these meshes are read, so two opposite corners stand for each.
            var meshObject = new GameObject(name);
            meshObject.transform.SetParent(parent.transform, false);
            var mesh = new Mesh { name = name, vertices = new[] { min, max } };
            mesh.RecalculateBounds();
            meshObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            meshObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
        }
    }
}
