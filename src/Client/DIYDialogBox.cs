/*
 * Confirmation window whose confirm button runs the DeleteCallback from the DIYDialogBoxParam
 * given when it is shown, then calls ToBack, the handler that the close and cancel buttons also
 * use.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.UI;

namespace Client
{
    public class DIYDialogBoxParam
    {
        public Action DeleteCallback;
    }

    public class DIYDialogBox : WWindow
    {

        private UIButtonExtension mCloseBtn;
        private UIButtonExtension mDeletBtn;
        private UIButtonExtension mBackBtn;

        private DIYDialogBoxParam CallBack;
        protected override void Init()
        {
            base.Init();


            mCloseBtn = transform.Find("A_Container/CloseButton").GetComponent<UIButtonExtension>();
            mDeletBtn = transform.Find("A_Container/Layout/ComfirmButton").GetComponent<UIButtonExtension>();
            mBackBtn = transform.Find("A_Container/Layout/CancelButton").GetComponent<UIButtonExtension>();
            mBackBtn.onClick.AddListener(ToBack);
            mCloseBtn.onClick.AddListener(ToBack);
            mDeletBtn.onClick.AddListener(OnDeleteClick);
        }

        /// <summary>
        /// The parameter is read again on each show. Anything other than a DIYDialogBoxParam leaves
        /// no callback, so confirm only calls ToBack.
        /// </summary>
        public override void Show()
        {
            base.Show();
            CallBack = m_Param_ as DIYDialogBoxParam;
        }

        public void OnDeleteClick()
        {
            if (CallBack != null)
            {
                CallBack.DeleteCallback?.Invoke();
            }
            ToBack();
        }


    }

}
