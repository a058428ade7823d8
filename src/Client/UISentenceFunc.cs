/*
 * A statement that calls the function being edited. In Start it builds a SentenceFunc from that
 * function's code state and shows the function's name in the "funName" child. param1 and param2
 * read and write the model directly, so they rely on Start having created it.
 */
using Client.Game.Code;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UISentenceFunc : UICodeState
    {
        Text funcNameText;

        public SentenceFunc codeState
        {
            get { return (SentenceFunc)m_Expression; }
            set { base.codeState = value; }
        }

        public IntValVariable param1
        {
            get { return codeState.param1; }
            set { codeState.param1 = value; }
        }

        public IntValVariable param2
        {
            get { return codeState.param2; }
            set { codeState.param2 = value; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
        }

        protected override void Start()
        {
            base.Start();
            codeState = new SentenceFunc(m_CurEditFunc.codeState);

            Transform funName = cachedTransform.Find("funName");
            if (funName != null)
            {
                funcNameText = funName.GetComponent<Text>();
            }

            if (funcNameText != null)
            {
                funcNameText.text = m_CurEditFunc.funcName;
            }
        }
    }
}
