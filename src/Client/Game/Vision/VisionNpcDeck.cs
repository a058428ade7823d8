/*
 * Runs a callback, set through Init or the write-only FixedFunc property, on each Unity physics
 * step.
 */
namespace Client.Game.Vision
{
    using UnityEngine;

    public class VisionNpcDeck : MonoBehaviour
    {
        public delegate void FixedCall();

        private FixedCall m_fixedFunc;

        public FixedCall FixedFunc
        {
            set
            {
                if (value != m_fixedFunc)
                    m_fixedFunc = value;
            }
        }

        public void Init(FixedCall func)
        {
            m_fixedFunc = func;
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Nothing runs until a callback has been set.
        /// </summary>
        private void FixedUpdate()
        {
            if (m_fixedFunc != null)
                m_fixedFunc();
        }
    }
}
