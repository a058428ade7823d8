/*
 * Boolean tests used by statements: the base Condition always passes, ConditionCounter passes a
 * fixed number of times, and ConditionEqual compares two values of the same type.
 */
using LitJson;
using Client.Framework;

namespace Client.Game.Code
{
    public class Condition : Expression
    {
        public Condition() { }

        public virtual bool Execute()
        {
            return true;
        }

        /// <summary>
        /// Reports whether the owner may finish; the base answers true, and the combining and
        /// direction conditions override it.
        /// </summary>
        public virtual bool CanFinish()
        {
            return true;
        }
    }

    /// <summary>
    /// 记数器
    /// </summary>
    public class ConditionCounter : Condition
    {
        private IntVal m_MaxCount;
        /// <summary>
        /// Number of Execute calls made so far; Restore sets it back to 0.
        /// </summary>
        private int m_Index;

        public IntVal maxCount { get { return m_MaxCount; } set { m_MaxCount = value; } }

        public ConditionCounter()
        {
            m_Index = 0;
            m_MaxCount = IntVal.zero;
        }

        public ConditionCounter(int max)
        {
            m_Index = 0;
            m_MaxCount = new IntVal(max);
        }

        public override bool Execute()
        {
            // The comparison happens before the increment: with a maximum of 2, calls return true,
            // true, then false, and m_Index becomes 1, 2, then 3.
            return this.m_MaxCount.val > m_Index++;
        }

        /// <summary>
        /// Runs the same test as Execute but does not use up a count.
        /// </summary>
        public bool CanExecute()
        {
            return this.m_MaxCount.val > m_Index;
        }

        public override void Restore()
        {
            m_Index = 0;
            base.Restore();
        }
    }

    /// <summary>
    /// 两数相等比较
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ConditionEqual<T> : Condition
    {
        private T m_LeftTarget;
        private T m_RightTarget;
        public T leftTarget { get { return m_LeftTarget; } set { m_LeftTarget = value; } }
        public T rightTarget { get { return m_RightTarget; } set { m_RightTarget = value; } }
        public ConditionEqual()
        {
            this.m_LeftTarget = default(T);
            this.m_RightTarget = default(T);
        }

        public ConditionEqual(T left)
        {
            this.m_LeftTarget = left;
            this.m_RightTarget = default(T);
        }

        public ConditionEqual(T left, T right)
        {
            this.m_LeftTarget = left;
            this.m_RightTarget = right;
        }

        public override bool Execute()
        {
            // Logs a warning when either side equals T's default (0 for int) but still compares;
            // ConditionEqual<int>(0, 5) warns and returns false.
            if (default(T).Equals(m_LeftTarget) || default(T).Equals(m_RightTarget))
                LogManager.LogWarning("About parameters may be meaningless!");
            return m_LeftTarget.Equals(m_RightTarget);
        }
    }
}
