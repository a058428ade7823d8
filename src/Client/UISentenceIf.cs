/*
 * An if-statement element whose SentenceIf model is created before the base OnAwake runs, and read
 * back through a typed cast.
 */
using Client.Game.Code;

namespace Client
{
    public class UISentenceIf : UIBlockCondition
    {
        public SentenceIf codeState
        {
            get { return (SentenceIf)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            this.codeState = new SentenceIf();
            base.OnAwake();
        }
    }
}
