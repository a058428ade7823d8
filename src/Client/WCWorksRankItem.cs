/*
 * Rank card that adds a position number and up to three rank star images to the base work card.
 * Its SetItemData lets the base fill the card, then rewrites the name and author lines, with the
 * author prefixed by configured text. It then shows the rank, which is the position plus one.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using Client;
using Client.Framework;

namespace Client
{
    public class WCWorksRankItem : WCWorksBaseItem
    {
        int m_index;
        private UnityEngine.UI.Text text_indexText;
        private UnityEngine.UI.Image image_star1;
        private UnityEngine.UI.Image image_star2;
        private UnityEngine.UI.Image image_star3;

        private List<GameObject> indexImgArr = new List<GameObject>();
        protected override void Init()
        {
            base.Init();
            text_indexText = transform.Find("indexText").GetComponent<UnityEngine.UI.Text>();
            image_star1 = transform.Find("star1").GetComponent<UnityEngine.UI.Image>();
            image_star2 = transform.Find("star2").GetComponent<UnityEngine.UI.Image>();
            image_star3 = transform.Find("star3").GetComponent<UnityEngine.UI.Image>();
            if (indexImgArr == null)
            {
                indexImgArr = new List<GameObject>();
            }
            // The list is rebuilt in star order so that slot i-1 holds the image for rank i, which
            // UpdateStar relies on.
            indexImgArr.Clear();
            indexImgArr.Add(image_star1.gameObject);
            indexImgArr.Add(image_star2.gameObject);
            indexImgArr.Add(image_star3.gameObject);
        }

        public override void SetItemData(WorkInfoData itemData, int index)
        {
            base.SetItemData(itemData, index);
            m_index = index;
            text_courseNameText.text = string.Format("{0} ", UITools.CutUotStr(m_worksInfoData.workName, 6));
            text_autherText.text = string.Format("{0}{1} ", TextConfig.GetString(TEXT_TYPE.TEXT_CONFIG_DIYAHTHOR), UITools.CutUotStr(m_worksInfoData.authorName, 6));
            // Both rows are rebuilt again because the texts were replaced after the base class's
            // rebuild.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTNameHor);
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformAnameHor);
            UpdateStar(m_index + 1);
        }

        private void UpdateStar(int rank)
        {
            // Only the star matching the rank is active: rank 2 shows star2 and hides star1 and
            // star3, while ranks 4 and above show no star, only the number.
            for (int i = 1; i < 4; i++)
            {
                ToolsFunctions.SetActive(indexImgArr[i - 1], rank == i);
            }
            text_indexText.text = rank.ToString();
        }
    }
}
