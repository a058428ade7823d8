/*
 * An empty WWindow subclass; all its behaviour comes from the base window.
 */
using Client.Framework;
using Client.UI;
using UnityEngine;
namespace Client
{
    public class WebTutorialPanel : WWindow
    {
    }
}
