using Client;
using Client.UI;
using UnityEngine;

namespace MapEditor
{
    /// <summary>
    /// Holds the game's own coding window inside the editor, where the designer writes the level's
    /// preset program; MEDataMgr reads that program back through codingWindow when it saves.
    /// </summary>
    public class MEWindowHelper : MonoBehaviour
    {
        public const string CODING_WINDOW_PATH = "Prefabs/UI/Game/UICodingWindow";

        private static MEWindowHelper s_Instance;

        public static MEWindowHelper Instance
        {
            get { return s_Instance; }
        }

        public UICodingWindow codingWindow;

        void Awake()
        {
            s_Instance = this;
            // The window is made here, before MEDataMgr sends it the map's commands, so it is
            // already listening for them.
            if (codingWindow == null)
            {
                codingWindow = WObject.Create<UICodingWindow>(CODING_WINDOW_PATH, transform);
            }
        }

        void OnDestroy()
        {
            if (s_Instance == this)
            {
                s_Instance = null;
            }
        }
    }
}
