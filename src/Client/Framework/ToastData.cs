/*
 * Carries the text for a toast, and through subclasses for a scrolling notice and a dialog box.
 * Text comes either from a literal string or from TextConfig by key or id. When a lookup yields
 * nothing, a diagnostic string listing the key and values is used instead. DialogBoxData resolves
 * a dialog key to an id and then the id to a configured entry, copying and formatting its title,
 * body, button mask, click-to-back flag and button labels.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

namespace Client.Framework {
    public class ToastData {
        /// <summary>
        /// 生成的game对象
        /// </summary>
		public int m_iInstanceID = -1;
        /// <summary>
        /// MessageBox内部是数字索引的
        /// </summary>
		public int m_iId = -1;
        /// <summary>
        /// MessageBox内部若是字符串索引的
        /// </summary>
		public string m_sKey = string.Empty;
		public string m_sText = string.Empty;

		public ToastData() {
		}

		public ToastData(string text) {
			Init(text);
		}

		private void Init(string text)
		{
			m_sText = text;
		}

        public virtual void InitWith(int id, params object[] values)
        {
            m_iId = id;
            string value = TextConfig.GetString(id, values);
            // An empty lookup result falls back to the diagnostic text.
            if (string.IsNullOrEmpty(value))
            {
                value = ErrorMsg(id.ToString(), values);
            }
            Init(value);
        }		

		public virtual void InitWith(string key, params object[] values)
        {
            m_sKey = key;
            string value = TextConfig.GetString(key, values);
            if (string.IsNullOrEmpty(value))
            {
                value = ErrorMsg(key, values);
            }
            Init(value);
        }

		public void InitWith(TEXT_TYPE textInfo, params object[] values)
		{
			InitWith(textInfo.ToString(), values);
		}

		/// <summary>
		/// 没有就显示这个
		/// </summary>
		protected string ErrorMsg(string key, params object[] values)
		{
			// Builds "key = K," followed by "values[i] = V," for each value. For example, key X
			// with values 3 and a gives "key = X,values[0] = 3,values[1] = a,".
			StringBuilder sb = new StringBuilder();
			sb.Append("key = " + key + ",");
			if (values.Length > 0) {
				int i = 0;
				foreach (var v in values) {
					sb.Append("values[" + (i++) + "] = " + v.ToString() + ",");
				}
			}
			return sb.ToString();

		}
	}

	public class ToastScrollData : ToastData {
		/// <summary>
		/// 跑的次数
		/// </summary>
		public int m_Times = 1;

		public ToastScrollData() {

		}

		public ToastScrollData(string text) : base(text) {
		}

		public ToastScrollData(string text, int times) {
			Init(text, times);
		}

        private void Init(string text, int times)
        {
            m_sText = text;
			m_Times = times;
		}
	}

	/// <summary>
	/// 消息盒子数据
	/// </summary>
	public class DialogBoxData : ToastData {
		/// <summary>
		/// 提示标题
		/// </summary>                                                                   
		public string m_sTitle;
		/// <summary>
		/// 确认内容
		/// </summary>
		public string m_sConfirm;
		/// <summary>
		/// 取消内容
		/// </summary>
		public string m_sCancel;
		/// <summary>
		/// 类型
		/// </summary>
		public int m_iType = 0;
		public int m_ClickToBack;

		public DialogBoxData() {
		}

		public DialogBoxData(int type, params string[] text) {
			Init(type, text);
		}
			
		private void Init(int type, params string[] text)
		{
			m_iType = type;
			// Missing or empty title and body become empty strings. Missing or empty labels use
			// the configured CONFIRM and CANCEL texts, so passing only a title and body gets the
			// default button labels.
			m_sTitle = text.Length <= 0 ? string.Empty : string.IsNullOrEmpty(text[0]) ? string.Empty : text[0];
			m_sText = text.Length <= 1 ? string.Empty : string.IsNullOrEmpty(text[1]) ? string.Empty : text[1];
			m_sConfirm = text.Length <= 2 ? GetDefaultConfirmText() : (string.IsNullOrEmpty(text[2]) ? GetDefaultConfirmText() : text[2]);
			m_sCancel = text.Length <= 3 ? GetDefaultCancelText() : (string.IsNullOrEmpty(text[3]) ? GetDefaultCancelText() : text[3]); 
		}

		/// <summary>
		/// Kept so the callback receives the same values that were used for formatting.
		/// </summary>
		public object[] m_Values;
		public DialogBoxCallback Callback;

		public void InitWith(DIALOG_TYPE sheet, params object[] values)
		{
			InitWith(sheet.ToString(), values);
		}       

		public override void InitWith(string key, params object[] values)
		{
			m_sKey = key;
			//查找标记表  通过key查找到标记表的id
			m_iId = TextConfig.GetDialogId(key);
			// A negative id means the key has no dialog entry. Only the body is set, to the
			// diagnostic text; the title, labels and button mask keep their defaults.
			if (m_iId < 0)
			{
				m_sText = ErrorMsg(m_sKey, values);
				return;
			}
			InitWith(m_iId, values);
		}


        public override void InitWith(int id, params object[] values)
        {
            m_iId = id;
            if (m_iId < 0)
            {
                m_sText = ErrorMsg(id.ToString(), values);
                return;
            }
            TextConfig.Dialog val = TextConfig.GetDialog(m_iId);
			// A missing entry also gets the diagnostic body.
			if (val == null)
			{
				m_sText = ErrorMsg(id.ToString(), values);
				return;
			}
			InitWith(val, values);
        }

		private void InitWith(TextConfig.Dialog param, params object[] values)
		{
			int index = 0;
			m_iType = param.buttonType;
			m_sTitle = param.title;                                                       
			m_sText = param.content;
			m_Values = values;
            m_ClickToBack = param.clicktoback;

            if (m_Values != null && m_Values.Length > 0){
				// Values are substituted first, and TransformString then runs over the already
				// formatted text.
				m_sText = StringUtils.FormatString(m_sText, m_Values);
			}
			m_sText = StringUtils.TransformString(m_sText);

			if (string.IsNullOrEmpty(param.confirm))
			{
				m_sConfirm = GetDefaultConfirmText();
			}
			else
			{
				m_sConfirm = param.confirm;
				// The labels are formatted with the same values as the body whenever values is
				// non-empty.
				if (m_Values != null && index < m_Values.Length)
				{
					m_sConfirm = StringUtils.FormatString(m_sConfirm, m_Values);
				}
			}
			if (string.IsNullOrEmpty(param.cancel))
			{
				m_sCancel = GetDefaultCancelText();
			}
			else
			{
				m_sCancel = param.cancel;
				if (m_Values != null && index < m_Values.Length)
				{
					m_sCancel = StringUtils.FormatString(m_sCancel, m_Values);
				}
			}
		}

		private string GetDefaultConfirmText()
		{
			return TextConfig.GetString(TEXT_TYPE.CONFIRM);
		}

		private string GetDefaultCancelText()
		{
			return TextConfig.GetString(TEXT_TYPE.CANCEL);
		}
	}
}
