/*
 * Layer numbers and sorting layer names as constants.
 */
namespace Client
{
    public static class Layer
    {
        public const int Camera = -10;
        public const int Default = 0;
        public const int UI = 5;
        public const int Game = 8;
        public const int SpineAnimation = 9;
        /// <summary>
        /// Sorting layers are looked up by name, so these strings must match the project's sorting
        /// layer names exactly.
        /// </summary>
        public const string sortingLayerDefaultName = "Default";
        public const string sortingLayerUIName = "UI";
    }
}
