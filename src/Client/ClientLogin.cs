using Client.Messaging.Bus;
using Client.UI;
using UnityEngine;

namespace Client
{
    /// <summary>
    /// Root of the Login scene, which log-out and account deletion load behind the loading window.
    /// As in any scene load, the windows of the scene left go and the loading window goes back;
    /// then the start window shows again.
    /// </summary>
    public class ClientLogin : MonoBehaviour
    {
        void Start()
        {
            UIManager.Singleton.CleanCurSceneWindow();
            MessageBusManager.AddMessage<int>("loading_end", 0);
            UIManager.ShowWindow("Prefabs/UI/Login/UIBeginGameWindow");
        }
    }
}
