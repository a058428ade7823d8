/*
 * Generic base for value nodes: it holds a T, and val is virtual so that subclasses can compute
 * the value or ignore assignments.
 */
using LitJson;

namespace Client.Game.Code
{
    public abstract class Variate<T> : Expression
    {
        protected T m_Val;

        public virtual T val { get { return m_Val; } set { m_Val = value; } }
        public Variate()
        {
            m_Val = default(T);
        }

        public Variate(T v)
        {
            m_Val = v;
        }

        public override string ToString()
        {
            return m_Val.ToString();
        }
    }
}
