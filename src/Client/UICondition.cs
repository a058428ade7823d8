/*
 * Exposes m_Expression as a Condition through a typed cast.
 */
using Client.Game.Code;
namespace Client
{
    public class UICondition : UIExpression
    {
        public Condition condition
        {
            get { return (Condition)m_Expression; }
            set { m_Expression = value; }
        }
    }
}
