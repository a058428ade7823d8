/*
 * Editor block for the push command: its first initialization sets a new BehaviorPush as the
 * block's expression, then runs the base awake step.
 */
using Client.Game.Code;
using UnityEngine;

namespace Client
{
	public class UIBehaviorPush : UICodeBehavior
    {
        public BehaviorPush codeState
        {
            get { return (BehaviorPush)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            codeState = new BehaviorPush();
            base.OnAwake();
        }
    }
}
