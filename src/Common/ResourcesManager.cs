/*
 * Caches all prefabs from Resources/Prefab and materials from Resources/Material in static
 * dictionaries keyed by lower-cased name, making lookups case-insensitive. Init must run before
 * getPrefab or getMaterial, which throw KeyNotFoundException for unknown names.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common {
    public class ResourcesManager {
        /* Contain a list of all Prefabs and Materials */
        static Dictionary<string, GameObject> prefabDic = new Dictionary<string, GameObject>();
        static Dictionary<string, Material> materialDic = new Dictionary<string, Material>();

        private ResourcesManager() {
        }

        public static void Init() {
            UnityEngine.Object[] objs = Resources.LoadAll("Prefab");
            foreach (Object item in objs) {
                GameObject go = item as GameObject;
                // Add throws when two assets share a lower-cased name, and likewise if Init runs a
                // second time.
                prefabDic.Add(go.name.ToLower(), go);
            }
            Material[] mats = Resources.LoadAll<Material>("Material");
            foreach (Material mat in mats) {
                materialDic.Add(mat.name.ToLower(), mat);
            }
        }

        public static GameObject getPrefab (string name) {
            return prefabDic[name.ToLower()];
        }

        public static Material getMaterial(string name) {
            return materialDic[name.ToLower()];
        }
    }
}
