/*
 * Shows modal message boxes one at a time. The static Show and ShowWith overloads build a
 * DialogBoxData, either from raw strings or from a configured dialog entry, and pass it to a
 * window instance that is created on first use. The instance Show first checks the filter list,
 * which can suppress later boxes of a dialog type after its first appearance. It then either opens
 * the box or queues it behind the one already open. Each button handler records the pressed button
 * and hides the window. When OnHide runs, it hands that button to the current box's callback, then
 * opens the next queued box or clears the current one and finishes hiding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

namespace Client.Framework
{
	/// <summary>
	/// 弹出消息盒子的类型过滤器
	/// </summary>
	public class DialogBoxFilter {
		/// <summary>
		/// 弹出消息盒子的类型
		/// </summary>
		public DIALOG_TYPE dialogType; 
		/// <summary>
		/// 配置内部的Id
		/// </summary>
		public int id{
			// The id is the numeric value of the dialog type, so Show can compare it with the id
			// that TextConfig maps a dialog key to.
			get{ 
				return (int)dialogType;
			}
		}
		/// <summary>
		/// 给一个开关，当第一次出现过后，下次相同类型的弹框就不再弹出来
		/// </summary>
		public bool first = true;
		public DialogBoxFilter(DIALOG_TYPE dialogType)
		{
			this.dialogType = dialogType;
		}
	}

	/// <summary>
	/// 消息盒子
	/// </summary>
	public class DialogBox : WWindow
	{
		/// <summary>
		/// 消息盒子的所有过滤器
		/// </summary>
		private List<DialogBoxFilter> mFilters = new List<DialogBoxFilter>();
        
		private static DialogBox mInstance = null;
		/// <summary>
		/// Created on first access by loading the DialogBox prefab through UIManager and parenting
		/// it under the current window root's top layer. Passing false to SetParent keeps the
		/// prefab's local layout instead of preserving its world position.
		/// </summary>
		public static DialogBox Singleton
		{
			get
			{
				if (mInstance == null)
				{
					string name = typeof(DialogBox).Name;
					mInstance = TSingleton<UIManager>.Singleton.AddWindow("Prefabs/UI/Common/" + name, false) as DialogBox;
					mInstance.transform.SetParent(WindowRoot.s_Current.windowTop, false);
					mInstance.name = name;
				}
				return mInstance;
			}
		}

		/// <summary>
		/// Boxes requested while another is open wait here in request order. dialogData is the box
		/// currently shown, and null means none is open.
		/// </summary>
		private Queue<DialogBoxData> dialogDatas = new Queue<DialogBoxData>();
		private DialogBoxData dialogData = null;

		public Text labelTitle;
		public Text labelText;

		public GameObject confirm;
		public GameObject cancel;
		public GameObject close;

		private Text mTextConfirm;
		private Text mTextCancel;
		/// <summary>
		/// The button chosen for the current box. The click handlers set it before hiding, and
		/// OnHide reads it to report it to the callback.
		/// </summary>
		private DIALOG_BOTTON_TYPE mCurrentButtonType;

		public static void Show(DIALOG_BOTTON_TYPE type ,params string[] text)
		{
			Show((int)type, text);
		}

		public static void Show(DIALOG_BOTTON_TYPE type, DialogBoxCallback callback, params string[] text)
		{
			Show((int)type, callback, text);
		}

		public static void Show(int type, params string[] text)
		{
			Show(type, null, text);
		}

		/// <summary>
		/// type is the button bit mask. text is taken by position as title, body, confirm label and
		/// cancel label; missing or empty labels fall back to the configured defaults.
		/// </summary>
		public static void Show(int type, DialogBoxCallback callback, params string[] text)
		{
			DialogBoxData _boxData = new DialogBoxData(type, text);
			_boxData.Callback = callback;
			Singleton.Show(_boxData);
		}

		public static void ShowWith(DIALOG_TYPE dialogType, params object[] values)
		{			
			ShowWith(dialogType, null, values);
		}

		/// <summary>
		/// Looks up a configured dialog by the enum's name and formats its text with values. The
		/// same values are handed back to the callback when the box closes.
		/// </summary>
		public static void ShowWith(DIALOG_TYPE dialogType, DialogBoxCallback callback, params object[] values)
		{
			DialogBoxData _boxData = new DialogBoxData();
			_boxData.InitWith(dialogType, values);
			_boxData.Callback = callback;
			Singleton.Show(_boxData);
		}

		public static void ShowWith(int id, params object[] values)
		{
			ShowWith(id, null, values);
		}

		public static void ShowWith(int id, DialogBoxCallback callback, params object[] values)
		{
			DialogBoxData _boxData = new DialogBoxData();
			_boxData.InitWith(id, values);
			_boxData.Callback = callback;
			Singleton.Show(_boxData);
		}

        public void Show(DialogBoxData messageBox)
		{
            //过滤
            var filter = mFilters.Find(_filter => _filter.id == TextConfig.GetDialogId(messageBox.m_sKey));
            // The first box whose id matches a filter passes and clears first. Later boxes with
            // that id are dropped without queuing or callback until ResetFilter sets first again.
            if (filter != null) {
                if (filter.first) {
                    filter.first = false;
                }
                else {
                    return;//第一次弹出去掉后之后都不弹出来了
                }
            }

            // Only one box is visible at a time. While one is open, new requests join the queue,
            // and OnHide opens them in arrival order.
            if (dialogData != null) {
				dialogDatas.Enqueue(messageBox);
				return;
			}
			Opend(messageBox);
		}

		protected override void OnHide()
		{
			// The callback must run before Opend replaces dialogData. base.OnHide is only reached
			// when the queue is empty, so the window stays up while queued boxes remain.
			Close(mCurrentButtonType);
			if (dialogDatas.Count > 0)
			{
				var _dialogData = dialogDatas.Dequeue();
				Opend(_dialogData);
			}
			else {
				dialogData = null;
				base.OnHide();
			}
		}
			
		/// <summary>
		/// 弹出
		/// </summary>
		private void Opend(DialogBoxData _message)
		{
			this.Show();

			// Click-to-back is enabled only when the configured value is exactly 1.
			m_ClickToBack = _message.m_ClickToBack == 1;

			// The Text components on the buttons are found once in the button objects' children
			// and then cached.
			if (mTextConfirm == null) {
				mTextConfirm = confirm.GetComponentInChildren<Text>();
			}

			if (mTextCancel == null) {
				mTextCancel = cancel.GetComponentInChildren<Text>();
			}
			
			dialogData = _message;
			// An empty title or body skips the assignment, so the label keeps whatever it showed
			// before.
			if (!string.IsNullOrEmpty(dialogData.m_sTitle) && labelTitle != null)
			{
				labelTitle.text = dialogData.m_sTitle;
			}
			if (!string.IsNullOrEmpty(dialogData.m_sText) && labelText != null)
			{
				labelText.text = dialogData.m_sText;
			}

			// m_iType is a bit mask, and each button is toggled by whether its bits are present in
			// it.
			close.SetActive(IsShowButton(dialogData.m_iType, DIALOG_BOTTON_TYPE.CLOSE));
			confirm.SetActive(IsShowButton(dialogData.m_iType, DIALOG_BOTTON_TYPE.CONFIRM));
			mTextConfirm.text = dialogData.m_sConfirm;
			cancel.SetActive(IsShowButton(dialogData.m_iType, DIALOG_BOTTON_TYPE.CANCEL));
			mTextCancel.text = dialogData.m_sCancel;
		}

		private bool IsShowButton(int dialogType, DIALOG_BOTTON_TYPE eButtonType)
		{
			return IsShowButton(dialogType, (int)eButtonType);
		}

		private bool IsShowButton(int dialogType, int buttonType) {
			// True only when every bit of buttonType is set in dialogType. For example, type 6
			// with button value 2 gives 6 & 2 = 2, so the button is shown; button value 1 gives 0,
			// so it is hidden.
			return (dialogType & buttonType) == buttonType;
		}

		/// <summary>
		/// 关闭
		/// </summary>
		private void Close(DIALOG_BOTTON_TYPE buttonType)
		{
			try
			{
				// Exceptions from the callback are logged and swallowed, so OnHide can still move
				// on to the next queued box.
				if (dialogData.Callback != null)
				{
					object[] values = dialogData.m_Values;
					dialogData.Callback(buttonType, values);
				}
			}
			catch (Exception e)
			{
				LogManager.LogException(e);
			}
		}

		public override void Hide()
		{
			// Hiding from outside counts as the close button, so the callback receives CLOSE.
			mCurrentButtonType = DIALOG_BOTTON_TYPE.CLOSE;
			base.Hide();
		}


		public void OnConfirm()
		{
			mCurrentButtonType = DIALOG_BOTTON_TYPE.CONFIRM;
			// Calls base.Hide directly so the Hide override does not overwrite the recorded button
			// with CLOSE.
			base.Hide();
		}


		public void OnCancel()
		{
			mCurrentButtonType = DIALOG_BOTTON_TYPE.CANCEL;
			base.Hide();
		}

		public void OnClose()
		{
			mCurrentButtonType = DIALOG_BOTTON_TYPE.CLOSE;
			base.Hide();
		}

		/// <summary>
		/// 添加过滤类型
		/// </summary>
		public bool AppendFilter(DIALOG_TYPE dialogType)
		{
			// Returns true only when a new filter was added. An existing filter for the type is
			// left unchanged, including its first flag.
			var _filter = mFilters.Find(_f => _f.dialogType == dialogType);
			if (_filter == null) {
				mFilters.Add(new DialogBoxFilter(dialogType));
			}
			return _filter == null;
		}

		/// <summary>
		/// 删除过滤类型
		/// </summary>
		public bool RemoveFilter(DIALOG_TYPE dialogType)
		{
			// Returns whether a filter existed. Once it is removed, boxes of that type show every
			// time again.
			var _filter = mFilters.Find(_f => _f.dialogType == dialogType);
			if (_filter != null) {
				mFilters.Remove(_filter);
			}
			return _filter != null;
		}

		/// <summary>
		/// 删除所有的
		/// </summary>
		public void RemoveFilters()
		{
			mFilters.Clear();
		}

		/// <summary>
		/// 去掉第一次
		/// </summary>
		public bool ResetFilter(DIALOG_TYPE dialogType)
		{
			var _filter = mFilters.Find(_f => _f.dialogType == dialogType);
			if (_filter != null) {
				// Setting first back to true lets the next box of this type show once more.
				_filter.first = true;
			}
			return _filter != null;
		}
	}

    /// <summary>
    /// A separate box loaded from its own prefab. Its own static instance field hides the base one,
    /// so it keeps a queue and filters apart from DialogBox.Singleton.
    /// </summary>
    public class DialogBoxNew : DialogBox
    {

        private static DialogBoxNew mInstance = null;
        public static DialogBoxNew Instance
        {
            get
            {
                if (mInstance == null)
                {
                    string name = typeof(DialogBoxNew).Name;
                    mInstance = TSingleton<UIManager>.Singleton.AddWindow("Prefabs/UI/Common/" + name, false) as DialogBoxNew;
                    mInstance.transform.SetParent(WindowRoot.s_Current.windowTop, false);
                    mInstance.name = name;
                }
                return mInstance;
            }
        }

        /// <summary>
        /// new hides only this overload. The other static Show and ShowWith overloads inherited
        /// from DialogBox still route to DialogBox.Singleton, not to this instance.
        /// </summary>
        public new static void ShowWith(DIALOG_TYPE dialogType, DialogBoxCallback callback, params object[] values)
        {
            DialogBoxData _boxData = new DialogBoxData();
            _boxData.InitWith(dialogType, values);
            _boxData.Callback = callback;
            Instance.Show(_boxData);
        }
    }
}
