/*
 * A loop block backed by a SentenceWhileI model. Save first saves the nested statements through
 * the block, then adds each one's model to the loop in container order. Restore clears the loop's
 * code before restoring, so saving again does not add the same statements twice. Locking works on
 * the "layout" child and resizes the block to match.
 */
using Client.Game.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UISentenceWhileI : UICodeBlock
    {
        private RectTransform m_Layout;
        public SentenceWhileI codeState
        {
            get { return (SentenceWhileI)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            this.codeState = new SentenceWhileI();
            m_Layout = cachedTransform.Find("layout") as RectTransform;
            base.OnAwake();
        }

        protected override void OnLocked(bool isLock)
        {
            // Only the layout child is locked, and the base OnLocked is not called.
            LockExpression.Lock(m_Layout, this, isLock);
            //强制刷新一次界面大小
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_Layout);
            // The rebuild above makes this width reflect the layout after locking; it becomes the
            // new initial width.
            m_InitSize.x = m_Layout.rect.width;
            var newInitSize = m_InitSize;
            // The current height is kept because it comes from the nested statements.
            newInitSize.y = rectTransform.sizeDelta.y;
            this.rectTransform.sizeDelta = newInitSize;
        }

        public override void Save()
        {
            base.Save();

            for (int i = 0; i < cmds.Count; i++)
            {
                codeState.AddCode(cmds[i].codeState);
            }
        }

        public override void Restore()
        {
            // Cleared before the base restores the nested statements.
            codeState.ClearCode();
            base.Restore();
        }
    }
}
