/*
 * Resource path of the login UI prefab.
 */
namespace Client.UI
{
    public static class UIPath
    {
        public const string kPrefabLoginPath = "Prefabs/UI/Login";
    }
}
