/*
 * Holds two first-in-first-out queues of parameterless callbacks. One is filled through the system
 * methods and one through the game methods, and every caller shares them through the single
 * instance. Callers enqueue with the Add methods and later either inspect the head with the Peek
 * methods or remove it with the Get methods. Both kinds return null when the queue is null or
 * empty. DoNext drives only the game queue and runs at most one callback per call.
 */
using System.Collections;
using System.Collections.Generic;

namespace Client
{
    public class PromptManager : TSingleton<PromptManager>
    {
        /// <summary>
        /// This is a non-generic Queue, so entries are stored as object and cast back to
        /// System.Action on read.
        /// </summary>
        private Queue m_SystemQueue = new Queue();

        private Queue m_GameQueue = new Queue();

        private PromptManager()
        {
            Init();
        }

        /// <summary>
        /// Being public, it can also be called later to drop every pending callback in both queues.
        /// </summary>
        public void Init()
        {

            if (null == m_SystemQueue)
            {
                m_SystemQueue = new Queue();
            }

            m_SystemQueue.Clear();

            if(null ==m_GameQueue)
            {
                m_GameQueue = new Queue();
            }

            m_GameQueue.Clear();
        }

        public void AddSystemAction(System.Action action)
        {
            if (null == m_SystemQueue)
            {
                m_SystemQueue = new Queue();
            }

            m_SystemQueue.Enqueue(action);
        }

        public void AddGameAction(System.Action action)
        {
            if (null == m_GameQueue)
            {
                m_GameQueue = new Queue();
            }

            m_GameQueue.Enqueue(action);
        }

        public System.Action GetSystemAction()
        {
            if (null == m_SystemQueue)
            {
                return null;
            }

            if (m_SystemQueue.Count <= 0)
            {
                return null;
            }

            // The as cast yields null rather than throwing if the head is not an Action.
            return m_SystemQueue.Dequeue() as System.Action;
        }

        public System.Action GetGameAction()
        {
            if (null == m_GameQueue)
            {
                return null;
            }

            if (m_GameQueue.Count <= 0)
            {
                return null;
            }

            return m_GameQueue.Dequeue() as System.Action;
        }

        public System.Action PeekSystemAction()
        {
            if (null == m_SystemQueue)
            {
                return null;
            }

            if (m_SystemQueue.Count <= 0)
            {
                return null;
            }

            return m_SystemQueue.Peek() as System.Action;
        }


        public System.Action PeekGameAction()
        {
            if (null == m_GameQueue)
            {
                return null;
            }

            if (m_GameQueue.Count <= 0)
            {
                return null;
            }

            return m_GameQueue.Peek() as System.Action;
        }

        /// <summary>
        /// It checks the head first, so an empty queue does nothing. When the head is an Action, it
        /// is dequeued before being invoked, so a callback that enqueues another game action lands
        /// behind the remaining ones.
        /// </summary>
        public void DoNext()
        {
            if (PeekGameAction() != null)
            {
                GetGameAction()();
            }
        }
    }
}
