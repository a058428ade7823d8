/*
 * Holds inspector-assigned references to a root object, a text label, an arrow and a waiting icon,
 * and defines no behavior.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Client;
using Client.UI;
using Client.Framework;

namespace Client
{
    public class WCWorksLoadItem : MonoBehaviour
    {
        public GameObject mRoot;
        public UnityEngine.UI.Text mText;
        public GameObject mArrow;
        public GameObject mWaitingIcon;
    }
}
