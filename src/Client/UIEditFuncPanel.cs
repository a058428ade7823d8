/*
 * One function in the code editor: a panel that holds dropped command blocks, their line numbers
 * and an arrow marking the command being executed. InitCmd clears the panel, subscribes to changes
 * in the drop area and loads the saved text, which is kept for ResetInitCmd. Each change in the
 * drop area counts the commands, switches between the empty hint and the start block, and notifies
 * listeners. Over the next two frames it renumbers lines and may scroll. UpdateCodeLine moves the
 * arrow, points the camera at the command's player and scrolls the command into view.
 */
using Client.Framework;
using DG.Tweening;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
    public class UIEditFuncPanel : UICodeBlock
    {
        public GameObject root;
        public GameObject cmdEmpty;
        public GameObject startCmd;
        public Transform codeLine;
        public Transform codeLineMark;
        public Transform codeLineArrow;

        /// <summary>
        /// Command currently marked by the arrow; its line number is deselected when the next one
        /// is marked.
        /// </summary>
        UICodeState            m_CurExeCmd;
        public bool checkPosition   { get { return m_CheckPosition; } set { m_CheckPosition = value; } }
        public RectTransform freeTrans { get { return m_FreeTrans; } set { m_FreeTrans = value; } }
        public Transform parentContent {
            get { if (m_ParentContent == null) m_ParentContent = transform.parent; return m_ParentContent; }
        }
        public bool isEmpty { get { return m_IsEmpty; } }
        public Game.Code.CodeFunc codeState {
            get { return (Game.Code.CodeFunc)m_Expression; }
            set { base.codeState = value; }
        }
        public string funcName {
            get {
                return codeState.funcName;
            }
            set {
                codeState.funcName = value;
            }
        }

        ScrollRect m_ScrollRect;
        /// <summary>
        /// Serialized text from the last InitCmd, which ResetInitCmd replays.
        /// </summary>
        string m_CmdSerizalizeDatas;
        event Action<int> m_OnChildrenChanged;
        public event Action<int> onChildrenChanged { add { m_OnChildrenChanged += value; } remove { m_OnChildrenChanged -= value; } }

        bool m_CheckPosition = false;
        RectTransform m_FreeTrans;
        Transform m_ParentContent;
        /// <summary>
        /// Set by Clear, so CodeDeserialize can reuse this panel for another function.
        /// </summary>
        bool m_IsEmpty;

        protected override void OnAwake()
        {
            base.OnAwake();

            m_CmdType = CmdType.Function;
            codeState = new Game.Code.CodeFunc();
            // The arrow stays hidden until a command is executed.
            codeLineArrow.gameObject.SetActive(false);

            m_ScrollRect = GetComponentInParent<ScrollRect>();


            m_IsEmpty = false;
        }

        public override void Show() {

            root.SetActive(true);
        }

        public override void Hide() {

            root.SetActive(false);
        }

        public void UpdateCodeLine(UICodeState cmdBase )
        {
            if (m_CurExeCmd != null && m_CurExeCmd.codeLineNum != null)
            {
                m_CurExeCmd.codeLineNum.UpdateSelectedStatus(false);
            }

            m_CurExeCmd = cmdBase;
            // A command without a line number leaves the arrow where it was.
            if (codeLineArrow != null && m_CurExeCmd.codeLineNum)
            {
                Vector3 vPos = codeLineArrow.localPosition;
                vPos.y = m_CurExeCmd.codeLineNum.cachedTransform.localPosition.y;
                codeLineArrow.localPosition = vPos;
                codeLineArrow.gameObject.SetActive(true);
            }
            //设置相机对准player人偶
            if (cmdBase is IParamPlayer) {
                // Only commands that carry a player move the camera.
                IParamPlayer player = (IParamPlayer)cmdBase;
                Game.MapMgr.Singleton.SetCameraCurPlayer(player.executePlayer);
            }

            // Scrolls even when the arrow was not moved.
            UpdateScrollRect(m_CurExeCmd.cachedTransform.position);
        }
        public void ResetInitCmd()
        {
            // Rebuilds the panel from the text given to the last InitCmd, which drops any edits
            // made since.
            InitCmd(m_CmdSerizalizeDatas);
        }

        public void InitCmd ( string  commandInits )
        {
            this.Clear();
            this.Show();
            // Clear removes this handler first, so subscribing here leaves a single handler even
            // when InitCmd runs repeatedly.
            m_DropCodeState.onChildrenChanged += OnChildSizeChanged;
            m_CmdSerizalizeDatas = commandInits;
            UnSerializeParam(commandInits);
            RebuilderTransform();
        }

        public override void RebuilderTransform()
        {
            CaleSize();
            // The layout is rebuilt at once after the resize instead of waiting for the end of the
            // frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        public CodeLineNum CreateCodeLineNum()
        {
            GameObject lineNum = Resource.RPrefab.Singleton.Instantiate(PathUtils.CombinePath("Prefabs/UI"  , "Game/CodeLineNum"), codeLine);

            return lineNum.GetComponent<CodeLineNum>();
        }

        public void OnUpdateUI(bool isExecute)
        {
            try
            {
                // Only the end of execution is handled: the arrow is hidden and the marked line is
                // deselected. Errors are logged, not thrown.
                if (!isExecute)
                {
                    codeLineArrow.gameObject.SetActive(false);

                    if (m_CurExeCmd != null )
                        m_CurExeCmd.codeLineNum.UpdateSelectedStatus(false);

                }
            }
            catch (Exception e) {
                LogManager.LogException(e);
            }
        }

        public override void Save()
        {
            base.Save();
            if (cmds.Count <= 0)
                return;
            // Each command's model is appended to the function in panel order.
            for (int i = 0; i < cmds.Count; i++)
            {
                codeState.AddCode(cmds[i].codeState);
            }
        }

        public override void Restore()
        {
            base.Restore();

            codeLineArrow.gameObject.SetActive(false);
        }

        public override void Clear()
        {
            m_IsEmpty = true;
            // Clearing the name also clears it on the CodeFunc model.
            funcName = string.Empty;
            codeLineArrow.gameObject.SetActive(false);

            // Removed before base.Clear, so clearing the blocks raises no size change on this
            // panel.
            m_DropCodeState.onChildrenChanged -= OnChildSizeChanged;
            base.Clear();
        }

        public void Destroy() {
            // Destroys the root object, not the object this component sits on.
            Destroy(root);
        }

        /// <summary>
        /// The panel ignores locking and does not call the base handler.
        /// </summary>
        protected override void OnLocked(bool isLock)
        {

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops the pending two-frame recount when the panel goes away.
            StopAllCoroutines();
        }

        //需要等待一帧才会更新view的大小
        IEnumerator SyncCaleView()
        {
            // Each step waits one frame. Line numbers are reset from 1 after the first frame, and
            // the scroll check runs after the second.
            yield return 1;
            CaleCodeNum();
            yield return 1;
            SyncOnCaleFinish();
        }

        private void CaleSize()
        {
            // The width never drops below the starting width: if the commands need 250 and the
            // panel started at 300, it stays 300. The height is kept.
            float width = CaleMaxWidth();

            if (width < m_InitSize.x)
                width = m_InitSize.x;

            rectTransform.sizeDelta = new Vector2(width, height);
            UpdateParentHeight(rectTransform);

        }

        /// <summary>
        /// Copies the panel's size onto its parent. Nothing happens without a parent, and a parent
        /// that is not a RectTransform makes the cast give null.
        /// </summary>
        private void UpdateParentHeight(RectTransform trans)
        {
            if (trans == null || trans.parent == null)
                return;

            (trans.parent as RectTransform).sizeDelta = trans.sizeDelta ;
        }

        private void CaleCodeNum()
        {
            int cmdIndex = 1;
            UpdateCodeLines(ref cmdIndex);
        }

        private void SyncOnCaleFinish()
        {
            // Scrolls to the bottom over 0.3 seconds, only when position checking is on and the
            // panel has grown taller than its starting height.
            if (checkPosition && rectTransform.sizeDelta.y > m_InitSize.y)
            {
                DOTween.To(() => m_ScrollRect.verticalNormalizedPosition
                          , (x) => m_ScrollRect.verticalNormalizedPosition = x, 0f, 0.3f);
            }
        }

        void UpdateScrollRect(Vector3 worldPos)
        {
            if (m_ScrollRect == null)
                return;

            // The horizontal scroll is reset to the left edge.
            if (m_ScrollRect.horizontalNormalizedPosition > 0)
            {
                m_ScrollRect.horizontalNormalizedPosition = 0;
            }

            float viewHeight = m_ScrollRect.viewport.rect.height;
            float allHeight = m_ScrollRect.content.rect.height;

            Vector3 pos = m_ScrollRect.content.InverseTransformPoint(worldPos);
            // The command's distance below the content top, less half of the view height minus the
            // top padding, is divided by the scrollable range. For example, view 400, content
            // 1400, padding 20 and a command at local y -700 give (700 - 190) / 1000 = 0.51.
            float y = (-pos.y - (viewHeight - m_DropCodeState.layoutGroup.padding.top) * 0.5f) / (allHeight - viewHeight);

            // ScrollRect counts 1 as the top, so the clamped fraction is flipped: 0.51 becomes
            // 0.49, and a command within the first screen gives 1.
            y = 1 - Mathf.Clamp01(y);

            DOTween.To(() => m_ScrollRect.verticalNormalizedPosition
                       , (x) => m_ScrollRect.verticalNormalizedPosition = x, y, 0.3f);
        }

        void OnChildSizeChanged()
        {
            // Only the commands count; the start block, the empty hint and the line marks sit beside them.
            int size = 0;
            for (int i = 0; i < m_DropCodeState.cachedTransform.childCount; i++)
            {
                if (m_DropCodeState.cachedTransform.GetChild(i).GetComponent<UICodeState>() != null)
                    size++;
            }
            OnCmdSizeChanged(size);
            // Restarts the delayed recount so that only the latest change finishes; this stops
            // every coroutine on the panel.
            StopAllCoroutines();
            StartCoroutine(SyncCaleView());
        }

        void OnCmdSizeChanged( int size )
        {
            // With no commands, the start block and line numbers are hidden and the empty hint is
            // shown. The reverse happens only while the hint is showing, so repeated non-zero
            // counts change nothing.
            if (size == 0)
            {
                startCmd.SetActive(false);
                cmdEmpty.SetActive(true);
                codeLine.gameObject.SetActive(false);
            }
            else if (cmdEmpty.activeSelf)
            {
                cmdEmpty.SetActive(false);
                startCmd.SetActive(true);
                codeLine.gameObject.SetActive(true);
            }
            // Listeners get the count on every change, including zero.
            if (m_OnChildrenChanged != null)
                m_OnChildrenChanged(size);
        }

        public override void DeserializeParam(JsonData jsonData)
        {
            // The name is set before the base call loads the commands.
            funcName = Game.Code.Expression.DeserializeFuncName(jsonData);
            base.DeserializeParam(jsonData);
        }

        public void UnSerializeParam(string param)
        {
            JsonData jd = JsonMapper.ToObject(param);
            DeserializeParam(jd);
        }

        protected override UICodeState OnUnSerializeCmd(CmdData cmdData, string key)
        {
            // Each loaded command is created inside the drop area and bound to this panel.
            return CodeDeserialize.CreateCmdBase(cmdData, this, m_DropCodeState.cachedTransform) as UICodeState;
        }
    }
}
