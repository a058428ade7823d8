/*
 * Caches a list entry's root node, label, arrow and waiting icon, all found under "root", into
 * public fields during Init so other code can switch them.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.UI;
namespace Client
{
    /// <summary>
    /// Description:消息加载更多item
    /// </summary>
    public class UIMessageMoreLoadItem : WObject
    {
        public GameObject mRoot; 
        public Text mText;  
        public GameObject mArrow;   
        public GameObject mWaitingIcon;
        protected override void Init()
        {
            mRoot = transform.Find("root").gameObject;
            mText = transform.Find("root/Text").GetComponent<Text>();
            mArrow = transform.Find("root/arrow").gameObject;
            mWaitingIcon = transform.Find("root/waiticon").gameObject;
        }
    }
}
