/*
 * Base class for pooled Npcs. Valid shows the object, Invalid hides it and hands it back to the
 * builder from InitGhost, and ForeachAlive forwards to that builder.
 */
namespace Client.Game.Role
{
    public class NpcGhost : Npc
    {
        private NpcBuilder m_Builder;

        public virtual void InitGhost(NpcBuilder builder)
        {
            m_Builder = builder;
        }

        public virtual void Valid()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(true);
            }
        }

        public virtual void Invalid()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);
            }
            // InitGhost must have run first, or m_Builder is null here.
            m_Builder.Enpool(this);
        }

        protected void ForeachAlive(System.Action<NpcGhost> action)
        {
            m_Builder.ForeachAlive(action);
        }
    }
}
