/*
 * Shows a line number in this object's Text, white when selected and the unselected color
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

namespace Client
{
    public class CodeLineNum : WObject
	{
        public Color unSlectedColor;
		private Text m_Text;
		private void Awake()
		{
			this.m_Text = base.GetComponent<Text>();
		}
		public void UpdateLineNum(int num)
		{
			this.m_Text.text = num.ToString();
			// Setting a new number also clears any selection highlight.
			this.m_Text.color = this.m_Text.color = unSlectedColor;
		}
		public void UpdateSelectedStatus(bool selected)
		{
			if (selected)
			{
				this.m_Text.color = Color.white;
				return;
			}
			this.m_Text.color = unSlectedColor;
		}
	}
}
