/*
 * Locks a command expression in the coding UI so the player can no longer drag or rearrange it.
 * The static Lock reuses or adds one LockExpression on the parent and hands it the target. The
 * component then instantiates a lock overlay tinted from the command type's config. One frame
 * later it strips drag and drop components from the target's children. Awake records the layout
 * group's right padding and sets it to 10.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Client.Framework;
using Client.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



namespace Client
{
    public class LockExpression : WPanel
    {
        /// <summary>
        /// Expression whose children lose their drag and drop components; its cmdType also selects
        /// the overlay colour.
        /// </summary>
        UIExpression m_Target;
        LayoutGroup m_LayoutGroup;
        /// <summary>
        /// Right padding as found in Awake, which SetPadding(false) puts back.
        /// </summary>
        int m_PaddingRight;
        /// <summary>
        /// Non-null once the overlay exists, so repeated locks on the same parent add only one
        /// overlay.
        /// </summary>
        RectTransform m_SubRectTrans;
        void Awake()
        {
            m_LayoutGroup = cachedTransform.GetComponent<LayoutGroup>();
            if (m_LayoutGroup != null)
            {
                m_PaddingRight = m_LayoutGroup.padding.right;
            }
            SetPadding(true);
        }
        /// <summary>
        /// Reusing an existing component means every lock on one parent shares a single instance.
        /// </summary>
        public static void Lock(Transform parent, UIExpression expression, bool lockValue)
        {
            if (!lockValue) return;
            var parentGo = parent;
            LockExpression script = parentGo.gameObject.GetComponent<LockExpression>();
            if (script == null)
            {
                script = parentGo.gameObject.AddComponent<LockExpression>();
            }
            script.Lock(expression);
        }
        /// <summary>
        /// m_Target must be set first, because AddLockView reads its cmdType and the coroutine
        /// searches its children.
        /// </summary>
        private void Lock(UIExpression expression)
        {
            m_Target = expression;
            AddLockView(cachedTransform);
            StartCoroutine(DestroyEventScript());
        }

        private void SetPadding(bool isLock)
        {
            if (isLock)
            {
                m_LayoutGroup.padding.right = 10;
            }
            else
            {
                m_LayoutGroup.padding.right = m_PaddingRight;
            }
        }
        IEnumerator DestroyEventScript()
        {
            // Yielding any ordinary object waits one frame before the search runs.
            yield return 1;
            Debug.Log("Guide Frame >>> 002 ="+ Time.frameCount);
            var drags = m_Target.GetComponentsInChildren<DragObject>();
            for (int i = 0; i < drags.Length; i++)
            {
                // A DragCodeState is replaced by a plain DragObject whose long press only disables
                // itself and shows the lock toast. Destroy is deferred to the end of the frame, so
                // both exist briefly.
                if (drags[i] is DragCodeState)
                {
                    DragObject dragObj = drags[i].gameObject.AddComponent<DragObject>();
                    dragObj.onLongPressed.AddListener((eventData) =>
                    {
                        dragObj.DisableLongPressed();
                        Toast.ShowWith(TEXT_TYPE.CODING_DRAG_LOCK_CMD);
                    });
                }
                Destroy(drags[i]);
            }
            var dragItems = m_Target.GetComponentsInChildren<DragItemButton>();
            for (int i = 0; i < dragItems.Length; i++)
            {
                Destroy(dragItems[i]);
            }
            // DropCodeState targets are kept, so they can still receive drops; every other drop
            // target is removed.
            var drops = m_Target.GetComponentsInChildren<DropObject>();
            for (int i = 0; i < drops.Length; i++)
            {
                if (!(drops[i] is DropCodeState))
                {
                    Destroy(drops[i]);
                }
            }
        }
        void AddLockView(Transform parent)
        {
            if (m_SubRectTrans != null) return;
            var path = PathUtils.CombinePath("Prefabs/UI", "Game/cmd_lock");
            var go = TSingleton<Resource.RPrefab>.Singleton.Instantiate(path, parent);
            // If instantiation fails, m_SubRectTrans stays null and a later lock tries again.
            if (go == null) return;
            var image = go.GetComponent<Image>();
            var data = TSingleton<CmdTypeConfig>.Singleton.GetDataByType((int)m_Target.cmdType);
            // The prefab keeps its own colour unless the image, the config entry and a non-empty
            // hex colour all exist.
            if (image != null && data != null && !string.IsNullOrEmpty(data.lockBgColor))
            {
                image.color = ToolsFunctions.HexToColor(data.lockBgColor);
            }
            m_SubRectTrans = go.transform as RectTransform;
        }
    }
}
