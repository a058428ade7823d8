/*
 * Resource path constants for UI item and animation prefabs.
 */
namespace Client
{
    public static class UIItemType
    {
        public const string PREFAB_PATH = "Prefabs/UI/";
        public const string MAIN_PATH = "Prefabs/UI/Main/";
        public const string ITEM_PATH = "Prefabs/UI/Main/Item/";
        public const string PREFAB_ANI_PATH = "Prefabs/Animation/";
        /// <summary>
        /// These item paths are full literals repeating the ITEM_PATH prefix, so a change to
        /// ITEM_PATH does not change them.
        /// </summary>
        public const string WCBANNERDOTS_ITEM = "Prefabs/UI/Main/Item/WCBannerDotsItem";
        public const string WCRECOMMEND_ITEM = "Prefabs/UI/Main/Item/WCRecommendedItem";
        public const string WCRANK_ITEM = "Prefabs/UI/Main/Item/WCRankItem";
        /// <summary>
        /// Spine paths likewise repeat PREFAB_ANI_PATH plus the HomeAnim folder as literal text.
        /// </summary>
        public const string SPINE_ITEM_CODE = "Prefabs/Animation/HomeAnim/spine_code";
        public const string SPINE_ITEM_WEBIDE = "Prefabs/Animation/HomeAnim/spine_webide";
        public const string SPINE_ITEM_RESULTS = "Prefabs/Animation/HomeAnim/spine_results";
        public const string SPINE_ITEM_WORKS = "Prefabs/Animation/HomeAnim/spine_works";
    }
}
