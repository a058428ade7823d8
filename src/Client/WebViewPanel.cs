/*
 * Declares a window type that adds nothing to WWindow and inherits its behaviour unchanged.
 */
using Client.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;

namespace Client
{
    public class WebViewPanel : WWindow
    {

    }
}
