/*
 * Keeps a pool of NpcGhost objects for an Npc subclass. Init makes m_InitCount ghosts through
 * Create, marks each invalid and queues it. Depool takes one from the queue, or creates one when
 * the queue is empty, then re-initialises it, marks it valid and lists it as alive. Enpool moves
 * it back. Subclasses set m_InitCount and override Create before base Init runs.
 */
using System.Collections.Generic;
using System;

namespace Client.Game.Role {
    public class NpcBuilder : Npc {

        protected Queue<NpcGhost> m_Pool;
        protected List<NpcGhost> m_Alives;

        protected int m_InitCount;
        
        public override void Init() {
            base.Init();
            m_Pool = new Queue<NpcGhost>();
            m_Alives = new List<NpcGhost>();

            for (int i = 0; i < m_InitCount; i++) {
                NpcGhost ghost = Create<NpcGhost>();
                if (ghost == null) continue;
                ghost.InitGhost(this);
                ghost.Invalid();

                Enpool(ghost);
            }
        }

        public void Enpool(NpcGhost npc) {
            if (!m_Pool.Contains(npc)) {
                m_Pool.Enqueue(npc);
            }

            if (m_Alives.Contains(npc)) {
                m_Alives.Remove(npc);
            }
        }

        public T Depool<T>() where T : NpcGhost {
            T npc = default(T);
            if (m_Pool.Count > 0) {
                npc = m_Pool.Dequeue() as T;
            } else {
                npc = Create<T>();
            }

            if (npc != null) {
                npc.InitGhost(this);
                npc.Valid();
            }

            if (!m_Alives.Contains(npc)) {
                m_Alives.Add(npc);
            }

            return npc;
        }

        /// <summary>
        /// The base returns null, which Init's loop skips; a subclass override supplies the real
        /// instances.
        /// </summary>
        protected virtual T Create<T>() where T : NpcGhost {
            return null;
        }

        public void ForeachAlive(Action<NpcGhost> action) {
            for (int i = 0; i < m_Alives.Count; i++) {
                action(m_Alives[i]);
            }
        }
    }
}
