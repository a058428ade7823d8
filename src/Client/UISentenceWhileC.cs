/*
 * A while-statement element whose SentenceWhileC model is created before the base OnAwake runs,
 * and read back through a typed cast.
 */
using Client.Game.Code;

namespace Client
{
    public class UISentenceWhileC : UIBlockCondition
    {
        public SentenceWhileC codeState
        {
            get { return (SentenceWhileC)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            this.codeState = new SentenceWhileC();
            base.OnAwake();
        }
    }
}
