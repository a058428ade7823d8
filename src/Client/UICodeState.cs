/*
 * A UI element for one statement, holding a CodeState model in m_Expression and registering itself
 * as that model's prepareExecutor. OnPrepare ignores anything but a CodeState. Otherwise it asks
 * the edited function to update this line and marks the line number as selected. The line number
 * object is created lazily by the edited function, placed level with the statement and destroyed
 * along with it.
 */
using Client.Game.Code;
using UnityEngine;
namespace Client
{
    public class UICodeState : UIExpression, IExecutor
    {
        protected CodeLineNum m_CodeLineNum;
        /// <summary>
        /// When true, UICodeBlock.UpdateCodeLines skips this statement and gives it no number.
        /// </summary>
        public bool ignoreCodeLine = false;
        public CodeState codeState
        {
            get { return (Game.Code.CodeState)m_Expression; }
            // Setting the model also links it back to this element, so subclasses assign through
            // here.
            set { m_Expression = value; m_Expression.prepareExecutor = this; }
        }

        public CodeLineNum codeLineNum
        {
            get { return m_CodeLineNum; }
            set { m_CodeLineNum = value; }
        }
        public virtual bool activeCodeLineNum
        {
            set
            {
                if (m_CodeLineNum != null)
                {
                    m_CodeLineNum.SetActive(value);
                }
            }
        }

        public void OnPrepare(Expression expression)
        {
            if (!(expression is CodeState)) return;
            curEditFunc.UpdateCodeLine(this);
            if (m_CodeLineNum == null) return;
			m_CodeLineNum.UpdateSelectedStatus (true);
        }

        protected override void OnLocked(bool isLock)
        {
            base.OnLocked(isLock);
            LockExpression.Lock(this.cachedTransform, this, isLock);
        }

        public void UpdateCodeLineView(int index)
        {
            if (m_CodeLineNum == null)
            {
                // Created on first numbering.
                codeLineNum = curEditFunc.CreateCodeLineNum();
            }

            if (!m_CodeLineNum.activeInHierarchy)
            {
                m_CodeLineNum.SetActive(true);
            }
            m_CodeLineNum.UpdateLineNum(index);
			// The statement's world position is converted into the space of the line number's
			// grandparent. Only its y is used, so the number keeps x at 0 in its own column while
			// lining up vertically with the statement.
			Vector3 position = m_CodeLineNum.cachedTransform.parent.parent.InverseTransformPoint(rectTransform.position);
			m_CodeLineNum.cachedTransform.localPosition = new Vector3(0, position.y, 0);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_CodeLineNum != null)
            {
                // The line number object is not a child of this element, so it is destroyed
                // explicitly.
                GameObject.Destroy(m_CodeLineNum.gameObject);
            }
        }

        /// <summary>
        /// Does nothing here; blocks override it to clear their nested content.
        /// </summary>
        public virtual void Clear()
        {
            
        }
    }
}
