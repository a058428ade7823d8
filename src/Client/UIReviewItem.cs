/*
 * Shows one teacher review row in the notice list and lets the reader expand or collapse the
 * comment. InitUI has to run first: it caches the children and the prefab's description and row
 * sizes, which serve as the collapsed sizes and as the width for measuring text. SetConten fills
 * in the images, name, time and a shortened preview. OnExpandChanged sizes the text box and row
 * from a measured line count, and clicking the button text toggles the state and has the owning
 * list view re-measure the row.
 */
using System;
using Client.Framework;
using SuperScrollView;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    public class UIReviewItem : UI.WObject
    {
        Image mWordkImage;
        CircleImage mHeadImg;
        Text mNameText;
        Text mTimeTxet;
        Text mDesText;
        GameObject mArrImage;
        Text mBtnText;
        RectTransform mDesTextRect;
        RectTransform mParentRect;
        Vector2 mParentRectV2;
        Vector2 mDesTextRectV2;
        bool mIsExpand;
        CommentMsgListData mCommentMsgListData;
        float mMAX_WIDTH;
        public void InitUI()
        {
            mWordkImage = transform.Find("WordkImage").GetComponent<Image>();
            mHeadImg = transform.Find("headImg").GetComponent<CircleImage>();
            mNameText = transform.Find("nameText").GetComponent<Text>();
            mTimeTxet = transform.Find("timeTxet").GetComponent<Text>();
            mDesText = transform.Find("DesText").GetComponent<Text>();
            mArrImage = transform.Find("DesText/btnImage").gameObject;
            mBtnText = transform.Find("DesText/BtnText").GetComponent<Text>();
            mDesTextRect = mDesText.rectTransform;
            AddUIClickListener(mBtnText, OnExpandBtnClicked);

            mParentRect = gameObject.GetComponent<RectTransform>();
            // Read once, before any resizing, so that collapsing can return to these values and so
            // the box width can serve as the measuring width.
            mDesTextRectV2 = mDesTextRect.rect.size;
            mParentRectV2 = mParentRect.rect.size;
            mMAX_WIDTH = mDesTextRectV2.x;
        }

        public void SetConten(CommentMsgListData data, int index)
        {
            mCommentMsgListData = data;
            UITools.SetCircleHeadImgByURL(mCommentMsgListData.teacherHeadPhoto, mHeadImg, this, "ui_head_icon");
            UITools.SetHeadImgByURL(mCommentMsgListData.workImg, mWordkImage, this, null, "ui_head_icon");
            mNameText.text = mCommentMsgListData.teacherName;
            mTimeTxet.text = mCommentMsgListData.correctTime;
            // Sets the collapsed preview and marks the row collapsed, but leaves the sizes alone;
            // the caller applies them through OnExpandChanged.
            mDesText.text = GetConten();
            mIsExpand = false;
        }

        void OnExpandBtnClicked()
        {
            if (mCommentMsgListData == null)
            {
                return;
            }
            mIsExpand = !mIsExpand;
            this.OnExpandChanged();
            LoopListViewItem2 itemData = gameObject.GetComponent<LoopListViewItem2>();
            // The row's height has just changed, so the owning list view is told to re-lay out
            // this item.
            itemData.ParentListView.OnItemSizeChanged(itemData.ItemIndex);
        }
        public void OnExpandChanged()
        {
            string[] strArray = mCommentMsgListData.comment.Split('\n');
            //这里计算文字区域需要多少行，因为默认有一行可以填充文字，所以初始值为1,充分利用已有位置
            float lineCount = 1;
            for (int i = 0; i < strArray.Length; i++)
            {
                int textWidth = GetStringLengthInText(strArray[i], mDesText.font, mDesText.fontSize);
                // A line wider than the box counts as ceil(width / box width) lines; any other
                // line counts as one.
                if (textWidth > mDesTextRectV2.x)
                {
                    float quotient = Mathf.Ceil((float)textWidth / mDesTextRectV2.x);
                    lineCount += quotient;
                }
                else
                {
                    lineCount += 1;
                }
            }
            //根据算出来的行数减去初始值，然后乘以每行的高度为真实需要拓展的数值
            float expandedHeight = (lineCount - 1) * mDesTextRectV2.y / 2f;
            if (mIsExpand)
            {
                mDesTextRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, expandedHeight);
                mParentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mParentRectV2.y + expandedHeight - mDesTextRectV2.y);
                mArrImage.transform.localRotation = Quaternion.identity;
                mBtnText.text = "收起";
                mDesText.text = mCommentMsgListData.comment;
            }
            else
            {
                // Collapsing restores the description and row heights cached in InitUI.
                mDesTextRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mDesTextRectV2.y);
                mParentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mParentRectV2.y);
                mArrImage.transform.localRotation = new Quaternion(180, 0, 0, 0);
                mDesText.text = GetConten();
                mBtnText.text = "展开";
            }
        }

        public string GetConten()
        {
            // The preview keeps at most the first two lines. A first line wider than the box is
            // cut to 1.8 box widths and a second to 0.8 (720 and 320 for a 400-wide box). "..." is
            // always appended, even when nothing was cut.
            var strArray = mCommentMsgListData.comment.Split('\n');
            string txt = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                if (i == 0)
                {
                    int textWidth = GetStringLengthInText(strArray[i], mDesText.font, mDesText.fontSize);
                    if (textWidth > mDesTextRectV2.x)
                    {
                        txt = StripLength(strArray[i], mDesText, mMAX_WIDTH * 1.8f);
                    }
                    else
                    {
                        txt = StringUtils.LinkText(txt, strArray[i], "\n");
                    }
                }
                if (i == 1)
                {
                    int textWidth = GetStringLengthInText(strArray[i], mDesText.font, mDesText.fontSize);
                    if (textWidth > mDesTextRectV2.x)
                    {
                        txt = StringUtils.AddText(txt, StripLength(strArray[i], mDesText, mMAX_WIDTH * 0.8f));
                    }
                    else
                    {
                        txt = StringUtils.AddText(txt, strArray[i]);
                    }
                }

            }
            txt = StringUtils.AddText(txt, "...");
            return txt;
        }
        public int GetStringLengthInText(string text, Font font, int size)
        {
            // Glyphs are requested first so that GetCharacterInfo can find them. Characters the
            // font still can't report add nothing, and an empty string gives 0.
            font.RequestCharactersInTexture(text, size);
            var tempCharInfo = default(CharacterInfo);
            var sum = 0;
            foreach (var t in text.ToCharArray())
            {
                if (!font.GetCharacterInfo(t, out tempCharInfo, size))
                    continue;
                sum += tempCharInfo.advance;
            }
            return sum;
        }
        /// <summary>
        /// 从Text组件中裁剪字符串到指定长度
        /// </summary>
        /// <param name="input">要处理的字符串</param>
        /// <param name="text">显示字符串的Text组件</param>
        /// <param name="maxWidth"></param>
        /// <returns></returns>
        private string StripLength(string input, Text text, float maxWidth)
        {
            // Sums glyph advances until one character would cross maxWidth. That character is kept
            // only if the total with it is no farther from maxWidth than without it. Example:
            // maxWidth 100 and 95 so far; an advance of 10 gives 105 and is kept (5 vs 5), while
            // 12 gives 107 and is dropped.
            var texWidth = 0;
            var font = text.font;
            font.RequestCharactersInTexture(input, text.fontSize, text.fontStyle);
            var tempCharInfo = default(CharacterInfo);
            var chars = input.ToCharArray();
            int index = 0;
            foreach (var t in chars)
            {
                font.GetCharacterInfo(t, out tempCharInfo, text.fontSize);
                var charWidth = texWidth + tempCharInfo.advance;
                if (charWidth > maxWidth)
                {
                    //判断添加一个字符和不添加字符，两种情况哪个更加贴近设置宽度
                    if (Mathf.Abs(charWidth - maxWidth) > Mathf.Abs(maxWidth - texWidth))
                    {
                        break;
                    }
                    texWidth = charWidth;
                    index++;
                    break;
                }
                texWidth += tempCharInfo.advance;
                index++;
            }
            // If every character fits, index equals the length and the whole input comes back.
            return input.Substring(0, index);
        }
        private int CalculateLengthOfText(string message, Text text)
        {
            int totalLength = 0;
            var font = text.font;
            font.RequestCharactersInTexture(message, text.fontSize, text.fontStyle);
            var tempCharInfo = default(CharacterInfo);
            foreach (var t in message.ToCharArray())
            {
                font.GetCharacterInfo(t, out tempCharInfo, text.fontSize);
                totalLength += tempCharInfo.advance;
            }
            return totalLength;
        }


    }
}
