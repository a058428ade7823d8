/*
 * A single entry in the command-type list. It shows the type's localized name and an optional
 * coloured dot, and it exposes its toggle to the owning panel. Init records the resting position
 * of animationGo. Selection moves animationGo by selectOffset from that rest. FollowPosition moves
 * it vertically to line up with another transform, which the panel uses for its selected marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UICmdTypeContent : Content<CmdTypeData>
    {
        public Image point;
        public Text text;
        public Toggle toggle;

        /// <summary>
        /// Added to the resting position while selected, e.g. rest (0,0,0) with offset (12,0,0)
        /// gives (12,0,0).
        /// </summary>
        public Vector3 selectOffset;
        public RectTransform animationGo;

        /// <summary>
        /// Both the selection offset and FollowPosition are measured from this position.
        /// </summary>
        Vector3 m_InitPosition;

        public ToggleGroup toggleGroup
        {
            get
            {
                if (toggle == null)
                {
                    return null;
                }
                return toggle.group;
            }
            set
            {
                if (toggle == null)
                {
                    return;
                }
                toggle.group = value;
            }
        }

        protected override void Init()
        {
            base.Init();
            m_InitPosition = animationGo.localPosition;
        }

        public void OnSelectChanged(bool isSelect)
        {
            if (animationGo == null)
            {
                return;
            }
            if (isSelect)
            {
                animationGo.localPosition = m_InitPosition + selectOffset;
            }
            else
            {
                animationGo.localPosition = m_InitPosition;
            }
        }

        public void AddListener(UnityEngine.Events.UnityAction<bool> call)
        {
            if (toggle == null)
            {
                return;
            }
            toggle.onValueChanged.AddListener(call);
        }

        /// <summary>
        /// Listeners are removed before isOn is set false, so the reset fires no old handler; any
        /// listener added before this runs is lost.
        /// </summary>
        public override void OnSetContent(CmdTypeData data)
        {
            if (text != null)
            { 
                text.text = TextConfig.GetString(data.typeName);
            }
            if (point != null && data.havePoint)
            {
                point.color = ToolsFunctions.HexToColor(data.pointColor);
            }
            if (point != null)
            {
                point.gameObject.SetActive(data.havePoint);
            }
            if (toggle != null)
            {
                toggle.onValueChanged.RemoveAllListeners();
                toggle.isOn = false;
            }
            OnSelectChanged(false);
        }

        public void FollowPosition(Transform trans)
        {
            // The target is converted into the parent's local space. Only its y is used; x and z
            // stay at rest.
            Vector3 transPos = cachedTransform.parent.InverseTransformPoint(trans.position);
            animationGo.localPosition = new Vector3(m_InitPosition.x, transPos.y,m_InitPosition.z);
        }
    }
}
