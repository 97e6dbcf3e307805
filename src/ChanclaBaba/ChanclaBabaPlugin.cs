/*
 * Registers a craftable weapon cloned from the SpearFlint prefab once vanilla prefabs are
 * available, then reshapes it into a sandal. Awake adds English and Spanish strings and subscribes
 * RegisterWeapon. RegisterWeapon builds the recipe, sets each damage type to 1 with no per-level
 * growth, borrows effects from a gold battleaxe, swaps the thrown projectile and replaces the held
 * mesh. The visual swap finds the largest mesh, measures its longest axis, and builds a procedural
 * sole plus strap prisms, a fifth of that length, anchored at the grip. Failures in those optional
 * steps only log warnings, and the item is still added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Extensions;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;

namespace ChanclaBaba
{
    /// <summary>
    /// Declares the plugin to BepInEx, loads it after Jotunn, and has Jotunn's network check
    /// require the mod on every peer with a matching minor version.
    /// </summary>
    [BepInPlugin(ModGuid, ModName, ModVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.Minor)]
    internal sealed class ChanclaBabaPlugin : BaseUnityPlugin
    {
        public const string ModGuid = "es.jalriza.valheim.chancladebaba";
        public const string ModName = "Chancla de Baba";
        public const string ModVersion = "1.0.4";
        public const string ItemPrefabName = "Extrema_ChanclaDeBaba";
        /// <summary>
        /// Fraction of the source mesh's longest extent used as the sandal length: a 1.5 unit mesh
        /// gives a 0.3 unit sole.
        /// </summary>
        private const float ModelScale = 0.2f;

        private void Awake()
        {
            AddLocalization();
            // Registration waits for this event because cloning SpearFlint and looking up the
            // battleaxe prefabs need vanilla prefabs to exist.
            PrefabManager.OnVanillaPrefabsAvailable += RegisterWeapon;
        }

        private void OnDestroy()
        {
            // Covers the case where the plugin is destroyed before the event fired; RegisterWeapon
            // also removes itself.
            PrefabManager.OnVanillaPrefabsAvailable -= RegisterWeapon;
        }

        private static void AddLocalization()
        {
            var localization = LocalizationManager.Instance.GetLocalization();
            // These keys match the $-prefixed Name and Description tokens in RegisterWeapon's
            // ItemConfig.
            localization.AddTranslation("Spanish", new Dictionary<string, string>
            {
                { "item_chancla_baba", ModName },
                { "item_chancla_baba_desc", "NOOOO! With the chancla no!" }
            });
            localization.AddTranslation("English", new Dictionary<string, string>
            {
                { "item_chancla_baba", "Grandma's Chancla" },
                { "item_chancla_baba_desc", "NOOOO! With the chancla no!" }
            });
        }

        private void RegisterWeapon()
        {
            try
            {
                // Throws when the resource is missing or the PNG fails to decode; the outer catch
                // then logs it and the item is never added.
                var icon = LoadEmbeddedIcon("ChanclaBaba.Assets.chancla.png", "ChanclaBabaIcon");
                var config = new ItemConfig
                {
                    Name = "$item_chancla_baba",
                    Description = "$item_chancla_baba_desc",
                    CraftingStation = CraftingStations.Workbench,
                    RepairStation = CraftingStations.Workbench,
                    MinStationLevel = 1,
                    Amount = 1,
                    StackSize = 1,
                    Icon = icon
                };
                // The third argument is the extra amount per upgrade level, 0 for every ingredient
                // here.
                config.AddRequirement("Wood", 20, 0);
                config.AddRequirement("Resin", 10, 0);
                config.AddRequirement("Raspberry", 5, 0);
                config.AddRequirement("Honey", 5, 0);

                // Its secondary attack supplies the thrown projectile that CreateChanclaProjectile
                // later replaces.
                var customItem = new CustomItem(ItemPrefabName, "SpearFlint", config);
                if (customItem.ItemPrefab == null || customItem.ItemDrop == null)
                {
                    throw new InvalidOperationException("Jötunn no pudo clonar la lanza SpearFlint.");
                }

                // The damage structs are passed by ref so the helpers write directly into these
                // fields.
                var shared = customItem.ItemDrop.m_itemData.m_shared;
                shared.m_icons = new[] { icon };
                // A single quality level, together with the zeroed per-level damages, keeps stats
                // fixed at the configured values.
                shared.m_maxQuality = 1;
                ConfigureDamage(ref shared.m_damages);
                ClearDamage(ref shared.m_damagesPerLevel);

                // This step and the projectile swap are optional: a false result only logs a
                // warning and registration continues.
                if (!TryCopyLightningEffects(shared))
                    Logger.LogWarning("No se encontró el arma eléctrica nórdica; el daño de rayo seguirá activo sin su VFX.");
                if (!CreateChanclaProjectile(shared))
                    Logger.LogWarning("No se pudo sustituir el proyectil; el lanzamiento conservará temporalmente la malla de lanza.");

                // The inner try turns an exception in the procedural mesh code into a warning
                // instead of aborting the whole registration.
                try
                {
                    if (!ReplaceVisualWithChancla(customItem.ItemPrefab))
                        Logger.LogWarning("No se encontró la malla del garrote; se conservará el modelo base.");
                }
                catch (Exception visualException)
                {
                    Logger.LogWarning($"Falló el modelo 3D de chancla; se conservará el garrote: {visualException.Message}");
                }

                // Reached only if nothing above threw; otherwise the outer catch logs the error
                // and the item is not added.
                ItemManager.Instance.AddItem(customItem);
                Logger.LogInfo("Chancla de Baba registrada en banco nivel 1 con un punto de cada tipo de daño.");
            }
            catch (Exception exception)
            {
                Logger.LogError($"No se pudo registrar {ModName}: {exception}");
            }
            finally
            {
                // Runs on success and failure alike, so registration is attempted at most once
                // even if the event fires again.
                PrefabManager.OnVanillaPrefabsAvailable -= RegisterWeapon;
            }
        }

        /// <summary>
        /// Clones the secondary attack's projectile, gives it the same sole-and-straps visual as
        /// the held item, registers it, and points the secondary attack at it. Returns false and
        /// leaves the original projectile in place when there is no projectile, the clone is null,
        /// or no usable mesh is found.
        /// </summary>
        private static bool CreateChanclaProjectile(ItemDrop.ItemData.SharedData shared)
        {
            var sourceProjectile = shared.m_secondaryAttack?.m_attackProjectile;
            if (sourceProjectile == null)
                return false;

            var projectile = PrefabManager.Instance.CreateClonedPrefab(
                "Extrema_ChanclaDeBaba_Projectile", sourceProjectile);
            if (projectile == null)
                return false;

            if (!ReplaceVisualWithChancla(projectile))
                return false;

            PrefabManager.Instance.AddPrefab(projectile);
            shared.m_secondaryAttack.m_attackProjectile = projectile;
            return true;
        }

        /// <summary>
        /// Gives 1 point to each of the ten typed damage fields and 0 to the untyped m_damage
        /// field.
        /// </summary>
        private static void ConfigureDamage(ref HitData.DamageTypes damage)
        {
            damage.m_damage = 0f;
            damage.m_blunt = 1f;
            damage.m_slash = 1f;
            damage.m_pierce = 1f;
            damage.m_chop = 1f;
            damage.m_pickaxe = 1f;
            damage.m_fire = 1f;
            damage.m_frost = 1f;
            damage.m_lightning = 1f;
            damage.m_poison = 1f;
            damage.m_spirit = 1f;
        }

        /// <summary>
        /// Zeroes all eleven fields; applied to m_damagesPerLevel so quality levels add nothing.
        /// </summary>
        private static void ClearDamage(ref HitData.DamageTypes damage)
        {
            damage.m_damage = 0f;
            damage.m_blunt = 0f;
            damage.m_slash = 0f;
            damage.m_pierce = 0f;
            damage.m_chop = 0f;
            damage.m_pickaxe = 0f;
            damage.m_fire = 0f;
            damage.m_frost = 0f;
            damage.m_lightning = 0f;
            damage.m_poison = 0f;
            damage.m_spirit = 0f;
        }

        /// <summary>
        /// Turns the prefab's largest mesh into the sandal sole, hides every other renderer and
        /// adds a strap child. Returns false before changing anything when no mesh exists, its
        /// longest side is under 0.01, or it has no MeshRenderer.
        /// </summary>
        private static bool ReplaceVisualWithChancla(GameObject prefab)
        {
            var filter = FindLargestMesh(prefab);
            if (filter == null || filter.sharedMesh == null) return false;
            var bounds = filter.sharedMesh.bounds;
            // The sole is laid out along the mesh's longest bounds axis.
            var axis = LongestAxis(bounds.size);
            var length = AxisComponent(bounds.size, axis);
            if (length < 0.01f) return false;
            // The grip position is converted into the mesh's local space so it can be compared
            // with the mesh bounds.
            var gripAnchor = FindGripAnchor(filter.transform, prefab.transform);
            var gripLocal = filter.transform.InverseTransformPoint(gripAnchor.position);
            var gripCoordinate = AxisComponent(gripLocal, axis);
            var distanceToMin = Mathf.Abs(gripCoordinate - AxisComponent(bounds.min, axis));
            var distanceToMax = Mathf.Abs(AxisComponent(bounds.max, axis) - gripCoordinate);
            // The sole extends toward the end of the bounds farther from the grip. With min -0.2,
            // max 1.0 and grip 0, the distances are 0.2 and 1.0, so direction is +1.
            var direction = distanceToMax >= distanceToMin ? 1f : -1f;
            // Keeps the bounds centre on the long axis but takes the grip's two cross coordinates,
            // so the sole lines up with the hand.
            var center = CenterOnGrip(bounds.center, gripLocal, axis);
            var renderer = filter.GetComponent<MeshRenderer>();
            if (renderer == null) return false;
            // The original material is kept as the base for CreateMaterial when the Standard
            // shader is not found, for both sole and straps.
            var fallback = renderer.sharedMaterial;
            filter.sharedMesh = CreateSoleMesh(bounds, axis, center, gripCoordinate, direction);
            renderer.sharedMaterial = CreateMaterial(fallback, "ChanclaBaba_Sole",
                new Color(0.94f, 0.61f, 0.17f, 1f), 0.08f, 0.35f);

            // Inactive children are included. The straps are added after this loop, so they stay
            // enabled.
            foreach (var otherRenderer in prefab.GetComponentsInChildren<MeshRenderer>(true))
            {
                if (otherRenderer != renderer) otherRenderer.enabled = false;
            }
            foreach (var skinnedRenderer in prefab.GetComponentsInChildren<SkinnedMeshRenderer>(true))
                skinnedRenderer.enabled = false;
            AddStraps(filter, bounds, axis, center, gripCoordinate, direction, fallback);
            return true;
        }

        /// <summary>
        /// Walks up from the mesh and returns the first transform whose name starts with "attach",
        /// ignoring case. The root's own name is checked before stopping, and the root is returned
        /// if nothing matches.
        /// </summary>
        private static Transform FindGripAnchor(Transform meshTransform, Transform prefabRoot)
        {
            for (var current = meshTransform; current != null; current = current.parent)
            {
                if (current.name.StartsWith("attach", StringComparison.OrdinalIgnoreCase)) return current;
                if (current == prefabRoot) break;
            }
            return prefabRoot;
        }

        /// <summary>
        /// Picks the MeshFilter with the largest bounds volume, including inactive children. Volume
        /// is clamped to 0.0001 so flat meshes still count, and ties keep the first filter found.
        /// Returns null when no filter has a mesh.
        /// </summary>
        private static MeshFilter FindLargestMesh(GameObject prefab)
        {
            MeshFilter best = null;
            var bestVolume = 0f;
            foreach (var filter in prefab.GetComponentsInChildren<MeshFilter>(true))
            {
                if (filter.sharedMesh == null) continue;
                var size = filter.sharedMesh.bounds.size;
                var volume = Mathf.Max(0.0001f, size.x * size.y * size.z);
                if (best == null || volume > bestVolume)
                {
                    best = filter;
                    bestVolume = volume;
                }
            }
            return best;
        }

        private static Mesh CreateSoleMesh(Bounds bounds, int axis, Vector3 center, float origin,
            float direction)
        {
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            // Closed outline in sole-length units: x runs from the grip (0) to the toe (1), y is
            // the signed lateral offset, mirrored on both sides and widest at 0.245 near x 0.91.
            var soleOutline = new[]
            {
                new Vector2(0.00f, -0.105f), new Vector2(0.04f, -0.145f), new Vector2(0.18f, -0.165f),
                new Vector2(0.46f, -0.180f), new Vector2(0.72f, -0.225f), new Vector2(0.91f, -0.245f),
                new Vector2(0.985f, -0.190f), new Vector2(1.00f, -0.085f), new Vector2(1.00f,  0.085f),
                new Vector2(0.985f, 0.190f), new Vector2(0.91f,  0.245f), new Vector2(0.72f,  0.225f),
                new Vector2(0.46f,  0.180f), new Vector2(0.18f,  0.165f), new Vector2(0.04f,  0.145f),
                new Vector2(0.00f,  0.105f)
            };
            // With a 1.5 unit source, length is 0.3 and the sole spans depth 0 ± 0.0114 (0.038 ×
            // 0.3).
            var length = AxisComponent(bounds.size, axis) * ModelScale;
            AddPrism(vertices, triangles, axis, center, origin, direction, length, soleOutline, 0f,
                length * 0.038f);
            var mesh = new Mesh { name = "Extrema_ChanclaDeBaba_Sole" };
            mesh.vertices = vertices.ToArray();
            mesh.triangles = triangles.ToArray();
            // Caps and side walls share vertices, so the recomputed normals are averaged across
            // the sole's edges.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            return mesh;
        }

        /// <summary>
        /// Builds a child object holding three red band prisms: two diagonal straps running from
        /// the sole's sides toward its middle, and a short centre piece. All use the same
        /// along/width units as the sole outline.
        /// </summary>
        private static void AddStraps(MeshFilter parent, Bounds bounds, int axis, Vector3 center,
            float origin, float direction, Material fallback)
        {
            var strapsObject = new GameObject("Extrema_ChanclaDeBaba_Straps");
            // Passing false keeps an identity local transform, so strap vertices share the parent
            // mesh's local space.
            strapsObject.transform.SetParent(parent.transform, false);
            var strapsFilter = strapsObject.AddComponent<MeshFilter>();
            var strapsRenderer = strapsObject.AddComponent<MeshRenderer>();
            var vertices = new List<Vector3>();
            var triangles = new List<int>();
            var length = AxisComponent(bounds.size, axis) * ModelScale;
            var soleTop = length * 0.038f;
            // With length 0.3, soleTop is 0.0114, halfDepth 0.0048 and strapDepth about 0.0148, so
            // the straps span roughly 0.0100 to 0.0196.
            var halfDepth = length * 0.016f;
            // Straps sit on the top face of the sole, 0.7 of their half-depth above it, so they
            // rise partly out of it instead of sinking in.
            var strapDepth = soleTop + halfDepth * 0.7f;
            AddBand(vertices, triangles, axis, center, origin, direction, length,
                new Vector2(0.31f, -0.155f), new Vector2(0.69f, -0.025f), 0.030f, strapDepth, halfDepth);
            AddBand(vertices, triangles, axis, center, origin, direction, length,
                new Vector2(0.31f, 0.155f), new Vector2(0.69f, 0.025f), 0.030f, strapDepth, halfDepth);
            // The centre piece is slightly wider (0.032) and 10% thicker than the side straps.
            AddBand(vertices, triangles, axis, center, origin, direction, length,
                new Vector2(0.655f, -0.025f), new Vector2(0.78f, 0.000f), 0.032f, strapDepth,
                halfDepth * 1.1f);

            var strapsMesh = new Mesh { name = "Extrema_ChanclaDeBaba_RedStraps" };
            strapsMesh.vertices = vertices.ToArray();
            strapsMesh.triangles = triangles.ToArray();
            strapsMesh.RecalculateNormals();
            strapsMesh.RecalculateBounds();
            strapsFilter.sharedMesh = strapsMesh;
            strapsRenderer.sharedMaterial = CreateMaterial(fallback, "ChanclaBaba_Straps",
                new Color(0.91f, 0.055f, 0.035f, 1f), 0.02f, 0.42f);
        }

        /// <summary>
        /// Tries the two named prefabs in order and copies attack effects and on-hit spawns from
        /// the first one with item data. Returns false if neither is found. Damage values are not
        /// copied.
        /// </summary>
        private static bool TryCopyLightningEffects(ItemDrop.ItemData.SharedData target)
        {
            var candidates = new[] { "BattleaxeGold_BloodLightning", "BattleaxeGold" };
            foreach (var candidateName in candidates)
            {
                var candidatePrefab = PrefabManager.Instance.GetPrefab(candidateName);
                var candidateDrop = candidatePrefab != null ? candidatePrefab.GetComponent<ItemDrop>() : null;
                var candidate = candidateDrop?.m_itemData?.m_shared;
                if (candidate == null) continue;

                CopyAttackEffects(candidate.m_attack, target.m_attack);
                CopyAttackEffects(candidate.m_secondaryAttack, target.m_secondaryAttack);
                target.m_spawnOnHit = candidate.m_spawnOnHit;
                target.m_spawnOnHitTerrain = candidate.m_spawnOnHitTerrain;
                return true;
            }
            return false;
        }

        private static void CopyAttackEffects(Attack source, Attack target)
        {
            // A null on either side skips the copy, which covers items without a secondary attack.
            if (source == null || target == null) return;
            target.m_hitEffect = source.m_hitEffect;
            target.m_hitTerrainEffect = source.m_hitTerrainEffect;
            target.m_startEffect = source.m_startEffect;
            target.m_triggerEffect = source.m_triggerEffect;
            target.m_trailStartEffect = source.m_trailStartEffect;
            target.m_burstEffect = source.m_burstEffect;
        }

        /// <summary>
        /// Turns a segment into a quad 2×halfWidth wide by offsetting both ends along its
        /// perpendicular, then extrudes it. For start (0.31,-0.155), end (0.69,-0.025) and
        /// halfWidth 0.03, the offset is about (-0.0097, 0.0284).
        /// </summary>
        private static void AddBand(List<Vector3> vertices, List<int> triangles, int axis,
            Vector3 center, float origin, float direction, float length, Vector2 start, Vector2 end,
            float halfWidth, float depthCenter, float halfDepth)
        {
            var delta = end - start;
            var normal = new Vector2(-delta.y, delta.x).normalized * halfWidth;
            var outline = new[] { start - normal, end - normal, end + normal, start + normal };
            AddPrism(vertices, triangles, axis, center, origin, direction, length, outline,
                depthCenter, halfDepth);
        }

        /// <summary>
        /// Extrudes a 2D outline into a closed prism: one ring at depthCenter-halfDepth, then one
        /// at +halfDepth. Both rings are appended after existing vertices so several prisms can
        /// share one mesh. Outline x is scaled by length and direction from origin, and y by
        /// length.
        /// </summary>
        private static void AddPrism(List<Vector3> vertices, List<int> triangles, int axis,
            Vector3 center, float origin, float direction, float length, Vector2[] outline,
            float depthCenter, float halfDepth)
        {
            var baseIndex = vertices.Count;
            var outlineCount = outline.Length;
            for (var depthSide = 0; depthSide < 2; depthSide++)
            {
                var depth = depthCenter + (depthSide == 0 ? -halfDepth : halfDepth);
                for (var i = 0; i < outlineCount; i++)
                    vertices.Add(Point(axis, center, origin + direction * length * outline[i].x,
                        length * outline[i].y, depth));
            }

            // Each cap is a fan from the outline's first vertex, giving n-2 triangles per cap. The
            // two caps use opposite winding.
            for (var i = 1; i < outlineCount - 1; i++)
            {
                triangles.Add(baseIndex);
                triangles.Add(baseIndex + i + 1);
                triangles.Add(baseIndex + i);
                triangles.Add(baseIndex + outlineCount);
                triangles.Add(baseIndex + outlineCount + i);
                triangles.Add(baseIndex + outlineCount + i + 1);
            }
            // Each outline edge i→next becomes two triangles joining the lower ring (a,b) to the
            // upper ring (c,d). The modulo closes the last edge back to vertex 0.
            for (var i = 0; i < outlineCount; i++)
            {
                var next = (i + 1) % outlineCount;
                var a = baseIndex + i;
                var b = baseIndex + next;
                var c = baseIndex + outlineCount + i;
                var d = baseIndex + outlineCount + next;
                triangles.Add(a); triangles.Add(b); triangles.Add(c);
                triangles.Add(b); triangles.Add(d); triangles.Add(c);
            }
        }

        /// <summary>
        /// Prefers a new Standard-shader material and otherwise copies the fallback. Metallic and
        /// gloss are set only when the shader exposes those properties.
        /// </summary>
        private static Material CreateMaterial(Material fallback, string name, Color color,
            float metallic, float glossiness)
        {
            var shader = Shader.Find("Standard");
            var material = shader != null ? new Material(shader) : new Material(fallback);
            material.name = name;
            material.color = color;
            if (material.HasProperty("_Metallic")) material.SetFloat("_Metallic", metallic);
            if (material.HasProperty("_Glossiness")) material.SetFloat("_Glossiness", glossiness);
            return material;
        }

        /// <summary>
        /// Reads the embedded PNG fully into memory and decodes it into a sprite with a centred
        /// pivot at 100 pixels per unit.
        /// </summary>
        private static Sprite LoadEmbeddedIcon(string resourceName, string textureName)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                if (stream == null) throw new InvalidOperationException($"No se encontró {resourceName}.");
                var data = new byte[stream.Length];
                var read = 0;
                // Stream.Read may return fewer bytes than asked for, so it loops. A zero read
                // stops early and leaves the rest of the buffer zeroed.
                while (read < data.Length)
                {
                    var byteCount = stream.Read(data, read, data.Length - read);
                    if (byteCount <= 0) break;
                    read += byteCount;
                }

                // The 2×2 size is replaced when LoadImage resizes the texture to the PNG's
                // dimensions.
                var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                // LoadImage is called through reflection. A missing assembly throws here; a
                // missing type or method leads to the exception below.
                var conversionAssembly = Assembly.Load("UnityEngine.ImageConversionModule");
                var conversionType = conversionAssembly.GetType("UnityEngine.ImageConversion");
                var loadImage = conversionType?.GetMethod("LoadImage",
                    BindingFlags.Public | BindingFlags.Static, null,
                    new[] { typeof(Texture2D), typeof(byte[]), typeof(bool) }, null);
                // The final false leaves the texture readable after upload.
                if (loadImage == null || !(bool)loadImage.Invoke(null, new object[] { texture, data, false }))
                    throw new InvalidOperationException("No se pudo decodificar el icono PNG.");

                texture.name = textureName;
                texture.wrapMode = TextureWrapMode.Clamp;
                texture.filterMode = FilterMode.Bilinear;
                return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f), 100f);
            }
        }

        private static int LongestAxis(Vector3 size)
        {
            // Returns 0, 1 or 2 for x, y or z, with ties favouring the earlier axis: size
            // (1,1,0.5) gives 0.
            return size.x >= size.y && size.x >= size.z ? 0 : size.y >= size.z ? 1 : 2;
        }

        private static float AxisComponent(Vector3 value, int axis)
        {
            // Any index other than 0 or 1 reads z.
            return axis == 0 ? value.x : axis == 1 ? value.y : value.z;
        }

        private static Vector3 CenterOnGrip(Vector3 sourceCenter, Vector3 grip, int axis)
        {
            // Keeps sourceCenter on the chosen axis and the grip's values on the other two.
            if (axis == 0) return new Vector3(sourceCenter.x, grip.y, grip.z);
            return axis == 1
                ? new Vector3(grip.x, sourceCenter.y, grip.z)
                : new Vector3(grip.x, grip.y, sourceCenter.z);
        }

        private static Vector3 AlongAxis(int axis, float coordinate, Vector3 center)
        {
            // Places the coordinate on the chosen axis and copies the centre's other two
            // components.
            if (axis == 0) return new Vector3(coordinate, center.y, center.z);
            return axis == 1 ? new Vector3(center.x, coordinate, center.z) : new Vector3(center.x, center.y, coordinate);
        }

        /// <summary>
        /// Maps (along, width, depth) into mesh space. Along is an absolute coordinate on the
        /// chosen axis. Width and depth are offsets from center on the remaining axes, in order:
        /// y,z for x; x,z for y; x,y for z.
        /// </summary>
        private static Vector3 Point(int axis, Vector3 center, float along, float width,
            float depth)
        {
            if (axis == 0) return new Vector3(along, center.y + width, center.z + depth);
            return axis == 1
                ? new Vector3(center.x + width, along, center.z + depth)
                : new Vector3(center.x + width, center.y + depth, along);
        }
    }
}
