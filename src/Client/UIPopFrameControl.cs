/*
 * Sizes a pop-up frame to fit the cells of a grid layout and places it above or below a target
 * rect inside a parent, with an arrow that points back at the target. UpdateView runs
 * UpdateFrameTrans first, which sizes and moves the frame and records the arrow side and a
 * horizontal shift in fields. UpdateArrowTrans then reads those fields to place and rotate the
 * arrow.
 */
using UnityEngine;
using DG.Tweening;
using Client.UI;
using Client;
using UnityEngine.UI;

namespace Client
{
    public class UIPopFrameControl : WObject
    {
        public enum ArrowDirType
        {
            LeftCenter = 0,
            TopCenter,
            RightCenter,
            BottomCenter,
        }

        public RectTransform frame;
        public RectTransform arrow;
        public RectTransform parent;

        public RectTransform targetRect { get; set; }

        private GridLayoutGroup m_GridLayout = null;

        ArrowDirType m_ArrowDirType = ArrowDirType.BottomCenter;

        Vector3 m_Offset;
        private void Awake()
        {
            // Centering the arrow's pivot and anchors lets UpdateArrowTrans place it with
            // half-size offsets from the frame's center.
            arrow.pivot = arrow.anchorMax = arrow.anchorMin = new Vector2(0.5f, 0.5f);
            m_GridLayout = GetComponent<GridLayoutGroup>();
            m_Offset = Vector3.zero;
        }

        /// <summary>
        /// The order matters: the arrow step reads the side, the offset and the frame rect that the
        /// frame step has just set.
        /// </summary>
        public void UpdateView()
        {
            UpdateFrameTrans();
            UpdateArrowTrans();
        }

        private void UpdateFrameTrans()
        {
            // One child of the grid transform is left out of the cell count; constraintCount must
            // be positive or the division throws.
            int childCount = m_GridLayout.transform.childCount - 1;
            int constraintCount = m_GridLayout.constraintCount;
            int icolumnNumber = childCount / constraintCount;
            // Rounds the row count up: 6 cells with constraintCount 4 give 1 row plus a remainder
            // of 2, so 2 rows.
            icolumnNumber = (childCount % constraintCount) == 0 ? icolumnNumber : (icolumnNumber + 1);

            // A single row is only as wide as its cells; more rows span the full constraintCount.
            int imaxNumber = (icolumnNumber == 1) ? childCount : constraintCount;
            float width = m_GridLayout.padding.left + m_GridLayout.padding.right
                + imaxNumber * m_GridLayout.cellSize.x + (imaxNumber - 1) * m_GridLayout.spacing.x;

            float height = m_GridLayout.padding.top + m_GridLayout.padding.bottom
                + icolumnNumber * m_GridLayout.cellSize.y + (icolumnNumber - 1) * m_GridLayout.spacing.y;
            frame.sizeDelta = new Vector2(width, height);


            Vector3 pivotPos = parent.InverseTransformPoint(targetRect.position);
            // The frame goes above the target unless it would pass half the parent's height; then
            // it drops below and the arrow is flipped to TopCenter.
            if (pivotPos.y + height + targetRect.rect.height * .5f + arrow.rect.height * .5f > parent.rect.height / 2)
            {
                m_ArrowDirType = ArrowDirType.TopCenter;
                pivotPos.y -= (height + targetRect.rect.height + arrow.rect.height) * 0.5f;
            }
            else
            {
                m_ArrowDirType = ArrowDirType.BottomCenter;
                pivotPos.y += (height + targetRect.rect.height + arrow.rect.height) * 0.5f;
            }

            // Only overflow on the right is corrected: with a parent 800 wide, pivot x 350 and
            // width 200, 450 exceeds 400, so the frame moves left by 50.
            if (pivotPos.x + width * 0.5f > parent.rect.width * .5f)
            {
                // UpdateArrowTrans adds this x shift to the arrow's position, which counters the
                // frame's shift.
                m_Offset.x = pivotPos.x + width * 0.5f - parent.rect.width * .5f;
                pivotPos.x -= m_Offset.x;
            }
            else
            {
                m_Offset = Vector3.zero;
            }

            frame.localPosition = pivotPos;
        }

        private void UpdateArrowTrans()
        {
            // UpdateFrameTrans only ever picks TopCenter or BottomCenter, so the Left and Right
            // cases are not reached from UpdateView.
            Vector3 rotPos = Vector3.zero;
            Vector3 arrowPos = Vector3.zero;
            switch (m_ArrowDirType)
            {
                case ArrowDirType.LeftCenter:
                    rotPos.z = -90;
                    arrowPos.x = -(frame.rect.width + arrow.rect.width) * 0.5f;
                    break;
                case ArrowDirType.TopCenter:
                    rotPos.z = 180f;
                    arrowPos.y = (frame.rect.height + arrow.rect.height) * 0.5f;
                    break;
                case ArrowDirType.RightCenter:
                    rotPos.z = 90f;
                    arrowPos.x = (frame.rect.width + arrow.rect.width) * 0.5f;
                    break;
                case ArrowDirType.BottomCenter:
                    rotPos.z = 0f;
                    arrowPos.y = -(frame.rect.height + arrow.rect.height) * 0.5f;
                    break;
                default:
                    break;
            }
            arrowPos += m_Offset;
            arrow.localPosition = arrowPos;
            // This sets world rotation, not local rotation, so a rotated parent does not turn the
            // arrow.
            arrow.rotation = Quaternion.Euler(rotPos);
        }
    }
}
