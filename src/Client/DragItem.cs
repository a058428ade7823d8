/*
 * Caches references to the root object, its text label, arrow and waiting icon by looking up fixed
 * child paths under this transform when the item initializes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class DragItem : UI.WObject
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
