/*
 * Blocking overlay for network requests. It stays on top of other windows and swallows clicks, and
 * shows its spinner only if it stays open for a second.
 */
using Client.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Client
{
    public class UINetLoaderPanel : WWindow
    {
        public GameObject loading;
        protected override void Init()
        {
            base.Init();
            UIManager.FocusToWindowTop(this);
        }

        public override void Show()
        {
            base.Show();
            StartCoroutine(DelayShow());
        }

        public override void Hide()
        {
            ToolsFunctions.SetActive(loading, false);
            // Stopping the delayed coroutine keeps the spinner from appearing after a request that
            // finishes within a second.
            StopAllCoroutines();
            base.Hide();
        }

        IEnumerator DelayShow()
        {
            yield return new WaitForSeconds(1f);
            ToolsFunctions.SetActive(loading, true);
        }

        //屏蔽按钮点击
        public override void OnPointerClick(BaseEventData eventData)
        {
        }
    }
}
