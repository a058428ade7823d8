/*
 * Shows short notices that remove themselves. The static Show and ShowWith overloads build a
 * ToastData from literal text or a configured key or id and pass it to a panel created on first
 * use under the window root's top layer. Each notice instantiates its own copy of the item prefab,
 * sized to its text. A delayed call then removes the notice's data and destroys the copy after
 * m_MaxShowTimeTweenerTime_.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Client;
using Client.Resource;
using Client.UI;

namespace Client.Framework
{
	public class Toast : WPanel
	{
        public int bgMinWidth;
		private static Toast mInstance = null;
		public static Toast Singleton
		{
			get
			{
				if(mInstance == null)
				{
					Create();
				}
                return mInstance;
            }
        }

        //创建Toast对象
        public static void Create()
        {
            string name = typeof(Toast).Name;
            GameObject obj = RPrefab.Singleton.Instantiate("Prefabs/UI/Common", name, WindowRoot.s_Current.windowTop);
            // If the prefab cannot be instantiated, mInstance stays null and the next access tries
            // to create it again.
            if (obj == null) return;
            obj.name = name;
            mInstance = obj.GetComponent<Toast>();
            (mInstance as WPanel).Display(true);
        }

        /// <summary>
        /// 显示
        /// </summary>
        public static void Show(string text)
		{
			ToastData _toastData = new ToastData(text);
			Singleton.Show(_toastData);
		}

		public static void ShowWith(TEXT_TYPE sheet, params object[] values)
		{			
			ShowWith(sheet.ToString(), values);
		}

		public static void ShowWith(string key, params object[] values)
		{			
			ToastData _toastData = new ToastData();
			_toastData.InitWith(key, values);
			Singleton.Show(_toastData);
		}			

		public static void ShowWith(int id, params object[] values)
		{			
			ToastData _toastData = new ToastData();
			_toastData.InitWith(id, values);
			Singleton.Show(_toastData);
		}
			
		#region UI
		public GameObject prefab;
		public int bgPaddingWidth = 40;

		List<ToastData> toastDatas = new List<ToastData>();
		#endregion

		public void OnFlinished(GameObject go)
		{
			if (go != null)
			{
				// Finds the data entry by the GameObject instance id that Show stored on it.
				toastDatas.Remove(toastDatas.Find(_obj => _obj.m_iInstanceID == go.GetInstanceID()));
				Destroy(go);
			}
		}

		protected override void TweenStartShow()
		{
			// Runs OnHide's counterpart directly: OnShow is called without the base show tween.
			OnShow();
		}
		/// <summary>
		/// 播 必须以该方式打开
		/// </summary>
		public void Show(ToastData message)
		{
			//布局插入数组第一个
			base.Show();
			// The newest data goes to the front of the list.
			toastDatas.Insert(0, message);

			GameObject go = RPrefab.Singleton.Instantiate(prefab, transform);
			go.SetActive(true);

			// The final true makes the delay ignore Time.timeScale, so notices still expire while
			// the game is paused or slowed.
			DOVirtual.DelayedCall(m_MaxShowTimeTweenerTime_, () => { OnFlinished(go); }, true);

			message.m_iInstanceID = go.GetInstanceID();
			Text label = go.GetComponentInChildren<Text>();
			label.text = message.m_sText;
			var bgRoot = go.GetComponentInChildren<Image>();
			if (bgRoot != null)
			{
				RectTransform rb = bgRoot.rectTransform;
                // The background width is the text width plus padding, but it goes up to
                // bgMinWidth plus padding when bgMinWidth is larger. With minimum 200, padding 40
                // and text width 100, the check 200 > 140 gives 240.
                if(bgMinWidth > label.preferredWidth + bgPaddingWidth)
                {
                    rb.sizeDelta = new Vector2(bgMinWidth + bgPaddingWidth, rb.sizeDelta.y);
                }
                else
                {
				    rb.sizeDelta = new Vector2(label.preferredWidth + bgPaddingWidth, rb.sizeDelta.y);
                }
			}
		}
    }
}
