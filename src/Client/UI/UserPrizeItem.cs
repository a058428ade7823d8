/*
 * Fills one prize cell: the icon sprite is picked by reward type from a system or a light image
 * set depending on isSystem, the image is resized to that sprite, and the count is shown as
 * formatted text.
 */
using Client.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Client.UI
{
    public class UserPrizeItem : WObject
    {
        private PrizedetailData m_userPrizeData;
        [SerializeField]
        private Image images;
        [SerializeField]
        private Text count;

        public void InitUI()
        {

        }

        public void SetItemData( PrizedetailData userPrizeData,bool isSystem)
        {
            // A null argument is still stored but returns before the icon and count are touched,
            // so they keep their earlier values.
            this.m_userPrizeData = userPrizeData;
            if (userPrizeData == null)
            {
                return;
            }
            if (isSystem)
            {
                images.sprite = UITools.GetSystemRewardImageByType((REWARDITEMTYPE)userPrizeData.type);
            }
            else
            {
                this.images.sprite = UITools.GetRewardLightImageByType((REWARDITEMTYPE)userPrizeData.type);

            }
            images.SetNativeSize();
            count.text = StringUtils.GetJointAndXText(this.m_userPrizeData.count);
        }

    }

}
