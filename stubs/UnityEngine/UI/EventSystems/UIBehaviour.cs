// Stand-in for Unity's UIBehaviour and BaseRaycaster (UnityEngine.EventSystems), headless: the base of the UI
// components, with Unity's overridable life-cycle messages.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }

        protected virtual void OnEnable() { }

        protected virtual void Start() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }

        protected virtual void OnRectTransformDimensionsChange() { }

        protected virtual void OnBeforeTransformParentChanged() { }

        protected virtual void OnTransformParentChanged() { }

        protected virtual void OnDidApplyAnimationProperties() { }

        protected virtual void OnCanvasGroupChanged() { }

        protected virtual void OnCanvasHierarchyChanged() { }

        public bool IsDestroyed() { return this == null; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        internal static readonly List<BaseRaycaster> s_Raycasters = new List<BaseRaycaster>();

        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);

        public abstract Camera eventCamera { get; }

        public virtual int sortOrderPriority { get { return int.MinValue; } }

        public virtual int renderOrderPriority { get { return int.MinValue; } }

        /// <summary>
        /// This stub always returns the raycaster itself. Unity's BaseRaycaster instead returns the
        /// topmost BaseRaycaster among its parents.
        /// </summary>
        public virtual BaseRaycaster rootRaycaster { get { return this; } }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Raycasters.Contains(this)) s_Raycasters.Add(this);
        }

        protected override void OnDisable()
        {
            s_Raycasters.Remove(this);
            base.OnDisable();
        }

        public override string ToString() { return "Name: " + gameObject + "\neventCamera: " + eventCamera + "\nsortOrderPriority: " + sortOrderPriority; }
    }
}
