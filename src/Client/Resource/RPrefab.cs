/*
 * Finds tagged scene objects, loads GameObject prefabs through the shared RBundle lookup, and
 * wraps Instantiate and Destroy with null checks so a failed load yields null. The path constants
 * are folder prefixes that callers combine with names.
 */
using System;
using UnityEngine;

namespace Client.Resource
{
    public class RPrefab : RResource<RPrefab>
    {
        public const string kPrefabPath = "Prefabs/";
        public const string kPreFabTexturePath = "Prefabs/Textures/";
        public const string kPrefabUIPath = "Prefabs/UI";
        public const string kPrefabCodingPath = "Prefabs/Coding/";
        public const string kPrefabCodingCmdPath = "Prefabs/UI/Game/Cmd/";
        public const string kPrefabScenePath = "Prefabs/Scene/";
        public const string kPrefabModelPath = "Prefabs/Model/";
        public const string kPrefabAnimPath = "Prefabs/Animation/";
        public const string kPrefabLevel = "Prefabs/UI/Main/Level/";
        public const string kPrefabSectionMap = "Prefabs/UI/SectionMap/";
        public const string kPrefabShareText = "Prefabs/UI/Main/Share/";

        private RPrefab()
        {
        }

        /// <summary>
        /// Returns an object only when exactly one carries the tag; none or several both give null.
        /// </summary>
        public GameObject Find(string tagname)
        {
            GameObject[] GoList = GameObject.FindGameObjectsWithTag(tagname);
            if (GoList == null || GoList.Length != 1)
                return null;

            return GoList[0];
        }

        public GameObject Find(string tagname, string name)
        {
            GameObject[] GoList = GameObject.FindGameObjectsWithTag(tagname);
            if (GoList == null || GoList.Length == 0)
                return null;

            // Returns the first tagged object with exactly that name, in the order Unity returns
            // them.
            for (int i = 0; i < GoList.Length; i++)
                if (GoList[i].gameObject.name == name)
                    return GoList[i];

            return null;
        }

        public GameObject Load(string path, string name)
        {
            // The path and name are combined into one resource path.
            return Load(PathUtils.CombinePath(path, name), typeof(GameObject)) as GameObject;
        }

        public GameObject Load(string path)
        {
            return Load(path, typeof(GameObject)) as GameObject;
        }

        public GameObject Instantiate(GameObject prefab, Transform parent)
        {
            if (prefab == null)
                return null;

            return GameObject.Instantiate(prefab, parent);
        }

        public GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotate, Transform parent)
        {
            if (prefab == null)
                return null;

            return GameObject.Instantiate(prefab, position, rotate, parent);
        }

        public T Instantiate<T>(T original) where T : UnityEngine.Object
        {
            // For a null original this returns default, which is null for these reference types.
            if (original == null)
                return default;

            return GameObject.Instantiate(original);
        }

        public GameObject Instantiate(string path, string name, Transform parent)
        {
            // Load yields a GameObject, so this call picks the GameObject overload, and a missing
            // prefab returns null.
            return Instantiate(Load(path, name), parent);
        }

        public GameObject Instantiate(string path, Transform parent)
        {
            return Instantiate(Load(path), parent);
        }

        public GameObject Instantiate(UnityEngine.Object original)
        {
            // Because of the as cast, only GameObject clones come back; other originals give null.
            if (original != null)
                return UnityEngine.Object.Instantiate(original) as GameObject;
            else
                return null;
        }

        public GameObject Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
        {
            if (original != null)
                return UnityEngine.Object.Instantiate(original, position, rotation) as GameObject;
            else
                return null;
        }

        /// <summary>
        /// GameObject arguments bind to the more specific GameObject overload, so this one runs for
        /// references typed as Object.
        /// </summary>
        public GameObject Instantiate(UnityEngine.Object original, Transform parent)
        {
            if (original != null)
            {
                var obj = (UnityEngine.Object.Instantiate(original) as GameObject);
                // SetParent keeps the world position, and local scale is then forced to one
                // regardless of the parent's scale.
                obj.transform.SetParent(parent);
                obj.transform.localScale = Vector3.one;
                return obj;
            }
            else
                return null;
        }

        public void Destroy(UnityEngine.Object obj)
        {
            // Unity defers the destruction until the end of the current frame.
            UnityEngine.Object.Destroy(obj);
        }
    }
}
