/*
 * Editor block for the attack command: its first initialization sets a new BehaviorAttack as the
 * block's expression, then runs the base awake step.
 */
using Client.Game.Code;
using UnityEngine;

namespace Client
{
    public class UIBehaviorAttack : UICodeBehavior
    {
        public BehaviorAttack codeState
        {
            get { return (BehaviorAttack)m_Expression; }
            set { base.codeState = value; }
        }

        protected override void OnAwake()
        {
            codeState = new BehaviorAttack();
            base.OnAwake();
        }
    }
}
