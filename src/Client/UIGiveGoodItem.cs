/*
 * Shows one praise record as a list item, with the student's avatar, work image, name and praise
 * time. InitUI caches the four child components and must be called before SetConten, which fills
 * them from a PraiseListData.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
namespace Client
{
    /// <summary>
    /// Description:社区点赞头像item
    /// </summary>
    public class UIGiveGoodItem : WObject
    {
        #region 字段
        /// <summary>
		/// 学生作品
		/// </summary>
		private Image mWordkImage;
        /// <summary>
        /// 学生头像
        /// </summary>
        private CircleImage mHeadImg;
        /// <summary>
        /// 学生昵称
        /// </summary>
        private Text mNameText;
        /// <summary>
        /// 点赞时间
        /// </summary>
        private Text mTimeTxet;
        #endregion

        public void InitUI()
        {
            mWordkImage = transform.Find("WordkImage").GetComponent<Image>();
            mHeadImg = transform.Find("headImg").GetComponent<CircleImage>();
            mNameText = transform.Find("nameText").GetComponent<Text>();
            mTimeTxet = transform.Find("timeTxet").GetComponent<Text>();
        }

        /// <summary>
        /// Both images load by URL through UITools, passing this item and "ui_head_icon". AddTime
        /// is turned into a string and formatted by SystemTime as yyyy/MM/dd HH:mm:ss.
        /// </summary>
        public void SetConten(PraiseListData data, int index)
        {
            //加载头像
            UITools.SetCircleHeadImgByURL(data.HeadPhoto, mHeadImg, this, "ui_head_icon");
            //加载作品图
            UITools.SetHeadImgByURL(data.WorkImg, mWordkImage, this, null, "ui_head_icon");
            mTimeTxet.text = TSingleton<SystemTime>.Singleton.GetStrByFormat(data.AddTime.ToString(), "yyyy/MM/dd HH:mm:ss");
            mNameText.text = data.StudentName;
        }
    }
}
