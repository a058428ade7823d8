/*
 * Fills one achievement row. Init points abilityText at the child named TextDes, and
 * SetAbulityText shows the given label there. The description is read from TextConfig at 1201 plus
 * the row index, so index 0 reads entry 1201 and index 2 reads 1203.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class AchievementDesItem : UI.WObject
    {
        /// <summary>
        /// 能力提示
        /// </summary>
        [SerializeField]
        Text abilityText;

        /// <summary>
        /// 能力描述
        /// </summary>
        [SerializeField]
        Text abilityDesText;

        protected override void Init()
        {
            base.Init();
            abilityText = transform.Find("TextDes").GetComponent<Text>();
        }

        public void SetAbulityText(string ability, int index)
        {
            abilityText.text = ability;
            abilityDesText.text = TextConfig.GetString((TEXT_TYPE)(1201 + index));
        }
    }
}
