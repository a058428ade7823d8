/*
 * Loads a Material by full path; kMaterialsPath is not prepended here, so callers include it
 * themselves.
 */
using UnityEngine;

namespace Client.Resource
{
    public class RMaterial : RResource<RMaterial>
    {
        public const string kMaterialsPath = "Prefabs/Materials";

        private RMaterial()
        {
        }

        public Material Load(string name)
        {
            return Load(name, typeof(Material)) as Material;
        }
    }
}
