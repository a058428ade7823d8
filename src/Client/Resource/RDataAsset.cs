/*
 * Loads ScriptableObject data assets from the DataAsset folder through the shared RBundle lookup;
 * the constants are asset names to pass to Load.
 */
using UnityEngine;

namespace Client.Resource
{
    public class RDataAsset : RResource<RDataAsset>
    {
        private const string kBasePath = "DataAsset/";
        public const string kNpcDeckBuilderDataAsset = "NpcDeckBuilderDataAsset";
        public const string kNpcSnowMonsterDataAsset = "NpcSnowMonsterDataAsset";
        public const string kNpcSpiderDataAsset = "NpcSpiderDataAsset";
        public const string kNpcPenguinDataAsset = "NpcPenguinDataAsset";
        public const string kNpcSnowballDataAsset = "NpcSnowballDataAsset";
        public const string kVisionPlayerDataAsset = "VisionPlayerDataAsset";

        private RDataAsset()
        {
        }

        public ScriptableObject Load(string name)
        {
            // CombinePath joins DataAsset/ with the name, and anything found that is not a
            // ScriptableObject becomes null through the as cast.
            var result = Load(PathUtils.CombinePath(kBasePath, name), typeof(ScriptableObject)) as ScriptableObject;
            if (result == null)
                return null;

            return result;
        }
    }
}
