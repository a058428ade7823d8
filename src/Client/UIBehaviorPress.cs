/*
 * Editor block for the press command: its first initialization sets a new BehaviorPress as the
 * block's expression, then runs the base awake step.
 */
using Client.Game.Code;
using UnityEngine;

namespace Client
{
	public class UIBehaviorPress : UICodeBehavior
    {
        public BehaviorPress codeState
        {
            get { return (BehaviorPress)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            codeState = new BehaviorPress();
            base.OnAwake();
        }

    }
}
