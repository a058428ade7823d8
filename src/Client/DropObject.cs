/*
 * Acts as a UI drop target that records its starting size and passes child size changes up the
 * hierarchy. Initialize takes the base size from sizeDelta, replaced per axis by a positive
 * LayoutElement preferred size. When its children change while it is active, it waits a frame and
 * then calls OnChildSizeChanged. That method waits another frame and then notifies the nearest
 * IAutoSizeParent above this object. Subclasses override OnDrop and the size hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
namespace Client
{
	public class DropObject : Client.UI.WObject, IDropHandler, IAutoSizeParent
	{
		protected Vector2 m_InitSize;
		protected Vector2 m_AddSize;
		public Vector2 addSize
		{
			get
			{
				return m_AddSize;
			}
		}
		protected LayoutElement m_LayoutElement;
		protected RectTransform m_ObjectParent;
		protected UIExpression m_ParentExpression;
		public RectTransform rectTransform
		{
			get
			{
				return base.cachedTransform as RectTransform;
			}
		}
		private event Action m_OnChildrenChanged;
		public event Action onChildrenChanged
		{
			add
			{
				m_OnChildrenChanged += value;
			}
			remove
			{
				m_OnChildrenChanged -= value;
			}
		}
		public float width
		{
			get
			{
				// Runs the OnCaleWidth hook, discards its result and returns the current sizeDelta
				// width.
				OnCaleWidth();
				return rectTransform.sizeDelta.x;
			}
		}
		public float height
		{
			get
			{
				OnCaleHeight();
				return rectTransform.sizeDelta.y;
			}
		}
		public virtual void Initialize()
		{
			m_ObjectParent = this.cachedTransform as RectTransform;
			m_InitSize = m_ObjectParent.sizeDelta;
			m_AddSize = Vector2.zero;
			m_ParentExpression = GetComponentInParent<UIExpression>();
			m_LayoutElement = GetComponent<LayoutElement>();

			// Preferred sizes count only when the element takes part in layout; a value of zero or
			// less keeps the sizeDelta axis.
			if (m_LayoutElement != null && !m_LayoutElement.ignoreLayout)
			{
				if (m_LayoutElement.preferredWidth > 0)
				{
					m_InitSize.x = m_LayoutElement.preferredWidth;
				}

				if (m_LayoutElement.preferredHeight > 0)
				{
					m_InitSize.y = m_LayoutElement.preferredHeight;
				}
			}
		}

		/// <summary>
		/// 开放绑定接口
		/// </summary>
		public virtual void OnDrop(PointerEventData eventData)
		{ }

		public virtual void OnChildSizeChanged()
		{
			StartCoroutine(SyncOnParentChildSizeChanged());
		}

		IEnumerator SyncOnParentChildSizeChanged()
		{
			// Unity treats a plain value yielded from a coroutine as a wait of one frame.
			yield return 1;

			if (cachedTransform.parent != null)
			{
				// The search starts at the parent, so this object never notifies itself.
				IAutoSizeParent each = cachedTransform.parent.GetComponentInParent<IAutoSizeParent>();
				if (each != null)
				{
					each.OnChildSizeChanged();
				}
			}
		}
		protected void InvokeChildrenChanged()
		{
			if (m_OnChildrenChanged != null)
			{
				m_OnChildrenChanged();
			}
		}
		private bool m_bCoroutined;
		void OnTransformChildrenChanged()
		{
			if (!isActiveAndEnabled)
			{
				return;
			}

			StartCoroutine(SyncOnChildSizeChanged());
		}

		IEnumerator SyncOnChildSizeChanged()
		{
			yield return 1;
			OnChildSizeChanged();
		}


		protected void OnCmdOrder(int id)
		{
			AddMessage<GuideConfig.GuideDragMessage>("guide_dragcmd", new GuideConfig.GuideDragMessage(3, id));
		}

		protected void OnCmdAdd(int id)
		{
			AddMessage<GuideConfig.GuideDragMessage>("guide_dragcmd", new GuideConfig.GuideDragMessage(1, id));
		}

		protected T GetDragObject<T>(PointerEventData eventData) where T : DragObject
		{
			// Returns null when no object is being dragged.
			if (eventData.pointerDrag == null)
				return null;
		    return eventData.pointerDrag.GetComponentInParent<T>();
		}


		protected virtual float OnCaleWidth()
		{
			return rectTransform.sizeDelta.x;
		}

		protected virtual float OnCaleHeight()
		{
			return rectTransform.sizeDelta.y;
		}

		protected override void OnDestroy()
		{
			// Stops pending one-frame size syncs so they do not run after destruction.
			StopAllCoroutines();
			base.OnDestroy();
		}
	}
}
