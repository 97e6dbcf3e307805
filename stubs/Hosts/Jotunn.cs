// A small working replacement for the Jotunn mod library, which is not served here: item configs,
// cloned prefabs, translations and the managers that keep them, with only the members that the
// plug-in and its host call.
using System;
using System.Collections.Generic;
using Jotunn.Configs;
using Jotunn.Entities;
using UnityEngine;

namespace Jotunn
{
    public static class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";

        /// <summary>
        /// Starts the library afresh, as a new game does: empty managers and no subscribers.
        /// </summary>
        public static void Load()
        {
            Managers.PrefabManager.Load();
            Managers.LocalizationManager.Instance = new Managers.LocalizationManager();
            Managers.ItemManager.Instance = new Managers.ItemManager();
        }
    }
}

namespace Jotunn.Utils
{
    public enum CompatibilityLevel
    {
        EveryoneMustHaveMod
    }

    public enum VersionStrictness
    {
        Minor
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkCompatibilityAttribute : Attribute
    {
        public NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceSameVersion)
        {
            EnforceModOnClients = enforceModOnClients;
            EnforceSameVersion = enforceSameVersion;
        }

        public CompatibilityLevel EnforceModOnClients { get; }

        public VersionStrictness EnforceSameVersion { get; }
    }
}

namespace Jotunn.Configs
{
    public static class CraftingStations
    {
        public const string Workbench = "piece_workbench";
    }

    public class ItemConfig
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string CraftingStation { get; set; }
        public string RepairStation { get; set; }
        public int MinStationLevel { get; set; }
        public int Amount { get; set; }
        public int StackSize { get; set; }
        public Sprite Icon { get; set; }
        public List<(string Item, int Amount, int AmountPerLevel)> Requirements { get; } =
            new List<(string Item, int Amount, int AmountPerLevel)>();
    }
}

namespace Jotunn.Extensions
{
    public static class ItemConfigExtensions
    {
        public static void AddRequirement(this ItemConfig config, string item, int amount, int amountPerLevel)
        {
            config.Requirements.Add((item, amount, amountPerLevel));
        }
    }
}

namespace Jotunn.Entities
{
    public class CustomItem
    {
        /// <summary>
        /// Clones the registered base prefab under the new name; with no such prefab the item has
        /// neither prefab nor drop.
        /// </summary>
        public CustomItem(string name, string basePrefabName, ItemConfig itemConfig)
        {
            var basePrefab = Managers.PrefabManager.Instance.GetPrefab(basePrefabName);
            // Jotunn's CustomItem applies the config to the cloned item, such as its name,
            // description and icon; this one only keeps the config and writes nothing of it onto
            // the drop data.
            ItemPrefab = basePrefab == null ? null : Managers.PrefabManager.Instance.CreateClonedPrefab(name, basePrefab);
            ItemDrop = ItemPrefab?.GetComponent<ItemDrop>();
            ItemConfig = itemConfig;
        }

        public GameObject ItemPrefab { get; }

        public ItemDrop ItemDrop { get; }

        public ItemConfig ItemConfig { get; }
    }

    public class CustomLocalization
    {
        private readonly Dictionary<string, Dictionary<string, string>> languages =
            new Dictionary<string, Dictionary<string, string>>();

        public void AddTranslation(string language, Dictionary<string, string> tokens)
        {
            if (!languages.TryGetValue(language, out var translations))
                languages[language] = translations = new Dictionary<string, string>();
            foreach (var token in tokens)
                translations[token.Key] = token.Value;
        }

        public IReadOnlyDictionary<string, string> GetTranslations(string language)
        {
            return languages.TryGetValue(language, out var translations) ? translations : new Dictionary<string, string>();
        }
    }
}

namespace Jotunn.Managers
{
    public class PrefabManager
    {
        private readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static PrefabManager Instance { get; private set; } = new PrefabManager();

        /// <summary>
        /// Raised once the game's own prefabs are in and can be cloned.
        /// </summary>
        public static event Action OnVanillaPrefabsAvailable;

        /// <summary>
        /// Called by the host once the game has registered its prefabs.
        /// </summary>
        public static void InvokeOnVanillaPrefabsAvailable()
        {
            OnVanillaPrefabsAvailable?.Invoke();
        }

        internal static void Load()
        {
            Instance = new PrefabManager();
            OnVanillaPrefabsAvailable = null;
        }

        public void AddPrefab(GameObject prefab)
        {
            prefabs[prefab.name] = prefab;
        }

        /// <summary>
        /// Only prefabs added through AddPrefab are found here, while Jotunn's GetPrefab also looks
        /// through the game's own loaded prefabs.
        /// </summary>
        public GameObject GetPrefab(string name)
        {
            return prefabs.TryGetValue(name, out var prefab) ? prefab : null;
        }

        public GameObject CreateClonedPrefab(string name, GameObject source)
        {
            var clone = UnityEngine.Object.Instantiate(source);
            clone.name = name;
            return clone;
        }
    }

    public class LocalizationManager
    {
        private readonly CustomLocalization localization = new CustomLocalization();

        public static LocalizationManager Instance { get; internal set; } = new LocalizationManager();

        public CustomLocalization GetLocalization()
        {
            return localization;
        }
    }

    public class ItemManager
    {
        private readonly Dictionary<string, CustomItem> items = new Dictionary<string, CustomItem>();

        public static ItemManager Instance { get; internal set; } = new ItemManager();

        /// <summary>
        /// Returns nothing and overwrites an item with the same prefab name, where Jotunn's AddItem
        /// returns a bool and refuses, with a warning, an item that is already added.
        /// </summary>
        public void AddItem(CustomItem item)
        {
            items[item.ItemPrefab.name] = item;
        }

        public CustomItem GetItem(string name)
        {
            return items.TryGetValue(name, out var item) ? item : null;
        }
    }
}
