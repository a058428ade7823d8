using Client;
using UnityEngine;

namespace MapEditor
{
    public class MainEntrance : MonoBehaviour
    {

        private void Awake()
        {
            // Order matters: text config first, then data, then UI, which may read both.
            TSingleton<TextConfig>.Singleton.Init();
            TSingleton<MEDataMgr>.Singleton.Init();
            TSingleton<MEUIController>.Singleton.Init();
        }

        // Start is called before the first frame update
        void Start()
        {

        }
    }
}
