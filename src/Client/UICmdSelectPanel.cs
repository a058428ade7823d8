/*
 * Fills a scroll list with draggable command items for one command type and makes each one build a
 * code expression when long-pressed. Show clears the list and then takes one of two paths. Without
 * init data it lists every configured command of the type. With init data it builds only the
 * listed entries: ints are command ids, strings are variable names, and FuncInitData goes to
 * CreateFunc. The content is snapped to the top with clamped scrolling, and elastic scrolling
 * returns one frame later. After each long-press creation the onLongPressed callback runs, so the
 * owner can react.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Client.Game.Map;
using Client.Resource;
using Client.Game.Code;
using Client.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Client
{
    /// <summary>
    /// 命令类型点击后显示命令面板
    /// </summary>
    public class UICmdSelectPanel : WPanel
    {
        /// <summary>
        /// Every variable that passes through InitVariate receives this same id.
        /// </summary>
        private int m_VariateId = 1301;

        public ScrollRect scrollRect;

        Action m_OnLongPressed;
        /// <summary>
        /// UICmdTypePanel sets this to its ResetSelectPanel, so creating an expression closes the
        /// selection.
        /// </summary>
        public Action onLongPressed
        {
            get
            {
                return m_OnLongPressed;
            }
            set
            {
                m_OnLongPressed = value;
            }
        }

        UIEditFuncPanel m_CurEditFunc;
        public void Show(CmdTypeData cmdTypeData, TypeBaseData initData, UIEditFuncPanel editFunc)
        {
            m_CurEditFunc = editFunc;
            List<CmdData> list = null;
            ClearChildren();
            LayoutRebuilder.ForceRebuildLayoutImmediate(cachedTransform as RectTransform);
            if (initData == null)
            {
                list = TSingleton<CmdConfig>.Singleton.GetDatasByType(cmdTypeData.type);
                CreateNormal(list);
            }
            else
            {
                CreateAll(initData);
            }
            // Clamped movement together with y = 0 puts the list at the top without a bounce;
            // Delay_DialogMoveType restores Elastic on the next frame.
            scrollRect.movementType = ScrollRect.MovementType.Clamped;
            scrollRect.content.localPosition = new Vector3(scrollRect.content.localPosition.x,0, scrollRect.content.localPosition.z);

            Co_DialogMoveType();
        }

        private void Co_DialogMoveType()
        {
            StartCoroutine(Delay_DialogMoveType());
        }

        private IEnumerator Delay_DialogMoveType()
        {
            yield return 1;
            scrollRect.movementType = ScrollRect.MovementType.Elastic;
        }

        private void CreateAll(TypeBaseData initData)
        {
            // Entries are matched by runtime type, and any entry of another type is skipped.
            List<System.Object> list = initData.GetList();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] is int)
                {
                    CreateNormal((int)list[i]);
                }
                else if (list[i] is string)
                {
                    CreateVariate((string)list[i]);
                }
                else if (list[i] is FuncInitData)
                {
                    CreateFunc((FuncInitData)list[i]);
                }
            }
        }

        void CreateNormal(List<CmdData> datas)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                CreateNormal(datas[i]);
            }
        }

        void CreateNormal(int id)
        {
            var cmdData = TSingleton<CmdConfig>.Singleton.GetData(id);
            CreateNormal(cmdData);
        }

        /// <summary>
        /// A long-press wait of 0 makes the press fire at once. Clearing the prefab's own listeners
        /// leaves this handler as the only one. The variable is captured, so expressions created on
        /// press share it with the displayed item.
        /// </summary>
        GameObject CreateNormal(CmdData cmdData, IntValVariable variable = null)
        {
            var go = TSingleton<RPrefab>.Singleton.Instantiate(cmdData.cmdPath, scrollRect.content);
            DragObject dragItem = go.GetComponent<DragObject>();
            if (dragItem != null)
            {
                dragItem.onLongWaitTime = 0;
                dragItem.isCreate = true;
                dragItem.onLongPressed.RemoveAllListeners();
                dragItem.onLongPressed.AddListener((eventData) => {
                    // The drag offset is the negated local position of the press inside the item.
                    dragItem.dragOffset = -DragObject.ConvertEventPositonToLocalPosition(eventData,dragItem.cachedTransform);
                    // Each press builds a fresh expression bound to the current edit function.
                    dragItem.curExpression = CodeDeserialize.CreateCmdBase(cmdData,m_CurEditFunc);
                    if (variable != null)
                    {
                        InitVariate(dragItem.curExpression,variable);
                    }
                    if (m_OnLongPressed != null )
                        m_OnLongPressed();
                });
            }
            // DragItemButton components are removed from the item and its children, which leaves
            // DragObject as the drag handler.
            var dragItems = go.GetComponentsInChildren<DragItemButton>();
            for (int i = 0; i < dragItems.Length; i++)
            {
                Destroy(dragItems[i]);
            }
            var expression = go.GetComponent<UIExpression>();
            if (expression != null)
            {
                expression.Initialize();
                expression.id = cmdData.id;
                expression.cmdType = (CmdType)cmdData.type;
            }
            return go;
        }

        /// <summary>
        /// One item is made per Variable-type command, and all items share one IntValVariable. For
        /// example, three Variable commands give three items that all refer to the same named
        /// variable.
        /// </summary>
        void CreateVariate(string variateName)
        {
            var datas = TSingleton<CmdConfig>.Singleton.GetDatasByType((int)CmdType.Variable);
            IntValVariable variable = new IntValVariable(variateName);
            for (int i = 0; i < datas.Count; i++)
            {
                var go = CreateNormal(datas[i],variable);
                if (go == null) continue;
                var expression = go.GetComponent<UIExpression>();
                InitVariate(expression,variable);
            }
        }

        /// <summary>
        /// Only three expression kinds receive the variable; the id is set on the variable whatever
        /// the kind, including null.
        /// </summary>
        void InitVariate(UIExpression expression,IntValVariable variable)
        {
            if (expression is UIIntValVariable)
            {
                ((UIIntValVariable)expression).val = variable;
            }
            else if (expression is UISentenceInitVar)
            {
                ((UISentenceInitVar)expression).variable = variable;
            }
            else if (expression is UISentenceChgVar)
            {
                ((UISentenceChgVar)expression).variable = variable;
            }
            variable.id = m_VariateId;
        }

        void CreateFunc(FuncInitData funcInitData)
        {
        }

        /// <summary>
        /// Destroy is deferred, so childCount and the indices stay stable while the loop runs.
        /// </summary>
        private void ClearChildren()
        {
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                Destroy(scrollRect.content.GetChild(i).gameObject);
            }
        }
    }
}
