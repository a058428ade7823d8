/*
 * Rebuilds code from saved data and supplies the shared base for editor blocks. CodeDeserialize
 * spreads saved functions over edit panels and instantiates single blocks from their config,
 * wiring each to its panel. UIExpression keeps a block's model expression, id, type and lock flag,
 * and runs its setup once through Initialize. On Save it writes the id and lock into the model. It
 * turns a width or height change into a relayout of the owning function panel, and its helpers
 * turn a JSON number entry into a number widget.
 */
using Client.Framework;
using Client.Game.Code;
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Static helpers that turn saved command data into panels and block objects.
    /// </summary>
    public class CodeDeserialize
    {
        /// <summary>
        /// Each saved entry is one function. Entries without a function name are skipped, and each
        /// remaining one gets a panel that loads the entry's parameters.
        /// </summary>
        public static void Deserialize( List<CmdSerializeData> cmds, List<UIEditFuncPanel> funcs , Transform parent)
        {
            for (int i = 0; i < cmds.Count; i++)
            {
                string funName = Expression.DeserializeFuncName( JsonMapper.ToObject( cmds[i].param));

                if (string.IsNullOrEmpty(funName))
                    continue;

                // A panel already showing the same name is used first, then any panel marked
                // empty. Only after that is a new one created under parent and added to funcs, so
                // later entries can find it.
                UIEditFuncPanel func = funcs.Find((UIEditFuncPanel item) => item.funcName == funName);

                // 如果为空   找空余func
                if (func == null)
                    func = funcs.Find((UIEditFuncPanel item) => item.isEmpty);

                // 如果func为空 创建func
                if (func == null)
                {
                    func = UICodingWindow.CreateEditFuncPanel(parent);

                    if (func == null)
                    {
                        LogManager.LogError("create edit func panel error!");
                        // A failed panel creation skips this entry, and the loop goes on with the
                        // rest.
                        continue;
                    }

                    funcs.Add(func);
                }

                // InitCmd clears the panel before loading, so a reused panel loses its previous
                // blocks.
                func.InitCmd(cmds[i].param);
            }

        }

        /// <summary>
        /// Returns null when the config or panel is missing or the prefab fails to load. Otherwise
        /// the block is initialized before its id, type and panel are set.
        /// </summary>
        public static UIExpression CreateCmdBase( CmdData cmdData , UIEditFuncPanel func , Transform parent = null )
        {
            if (null == cmdData || func == null )
                return null;

            GameObject go = Resource.RPrefab.Singleton.Instantiate(cmdData.cmdPath, parent);

            if (go == null)
            {
                LogManager.LogError("InitCmd cmd instantiate is null. cmdName=" + cmdData.cmdPath);
                return null;
            }

            UIExpression cmdBase = go.GetComponent<UIExpression>();
            cmdBase.Initialize();
            cmdBase.id = cmdData.id;
            cmdBase.cmdType = (CmdType)cmdData.type;
            cmdBase.curEditFunc = func;

            return cmdBase;
        }
    }

    /// <summary>
    /// Base for code blocks: m_Expression is the model the game runs, and the UI state is copied
    /// into it on Save.
    /// </summary>
    public class UIExpression : UI.WObject
    {
        protected Expression m_Expression;
        private RectTransform m_RectTransform;
        
        protected CmdType m_CmdType;
        /// <summary>
        /// Size recorded at first initialization; subclasses add the extra size of their slots to
        /// its width.
        /// </summary>
        protected Vector2 m_InitSize;
        protected int m_Id;
        protected bool m_Locked;

        protected UIEditFuncPanel m_CurEditFunc;

        /// <summary>
        /// Guards Initialize so that OnAwake runs at most once per block.
        /// </summary>
        private bool m_Initialized;
        

        #region Deserilize

        //反序列化变量
        public UIIntVal DeserializeNumber (JsonData jsonData , UIIntVal intVal)
        {
            // Reads the 'number' entry of a block's parameters.
            return DeserializeVariate(jsonData, "number", intVal);
        }


        /// <summary>
        /// A plain integer sets the given widget's value and returns that same widget, which may be
        /// null; for example 'number': 3 leaves the widget holding 3. Otherwise the entry is a
        /// nested command. Variables and operations get a newly created widget loaded from their
        /// own parameters, and any other value goes into the given widget.
        /// </summary>
        public UIIntVal DeserializeVariate(JsonData jsonData, string key, UIIntVal intVal)
        {
            if (MJson.ParseSubData(jsonData, key).IsInt)
            {
                int number = 0;
                MJson.Parse(jsonData, key, ref number);
                if (intVal != null)
                {
                    intVal.Initialize();
                    intVal.val = new IntVal(number);
                }
                return intVal;
            }

            CmdSerializeData variable = Expression.DeserializeSub(jsonData, key);
            IntVal val = Expression.DeserializeObject<IntVal>(variable);
            // 自定义变量  数学运算
			if (val is IntValVariable || val is IntValOperation)
			{
				// This widget is not the one passed in, so callers must keep the returned widget.
				UIIntVal variableInt = CodeDeserialize.CreateCmdBase(CmdConfig.Singleton.GetData(variable.id),
							   m_CurEditFunc, null) as UIIntVal;
				variableInt.DeserializeParam(JsonMapper.ToObject(variable.param));
				variableInt.val = val;
				return variableInt;
			}
			else
			{
				intVal.Initialize();
				intVal.val = val;
				return intVal;
			}
		}

        public virtual void DeserializeParam(JsonData jsonData)
        {
            // Goes through the locked setter, so OnLocked runs only when the flag actually
            // changes.
            locked = Expression.DeserializeLocked(jsonData);
        }

        #endregion

        public RectTransform rectTransform
        {
            get
            {
                // Cached on first use; the cast gives null when the transform is not a
                // RectTransform.
                if (m_RectTransform == null)
                    m_RectTransform = cachedTransform as RectTransform;
                return m_RectTransform;
            }
        }
        public CmdType cmdType {

            get { return m_CmdType; }
            set { m_CmdType = value; }
        }
        public float  width { get { return rectTransform.sizeDelta.x; } }
        public float  height { get { return rectTransform.sizeDelta.y; } }

        public Expression expression { get { return m_Expression; } set { m_Expression = value; } }

        public int    id { get { return m_Id; } set { m_Id = value; } }

        public bool locked
        {
            get { return m_Locked; }
            set {
                // Setting the same value again does nothing, so OnLocked is not repeated.
                if (value != m_Locked)
                {
                    m_Locked = value;
                    OnLocked(value);
                }
            }
        }

        public UIEditFuncPanel  curEditFunc { get{ return m_CurEditFunc; } set{ m_CurEditFunc = value; } }

        public RectTransform freeTrans {

            get { return m_CurEditFunc.freeTrans; }
        }

        public void Initialize()
        {
            // Repeat calls return at once, so setup code can initialize a block that may already
            // have been initialized.
            if (!m_Initialized)
            {
                m_Initialized = true;
                OnAwake();
            }
        }

        protected virtual void OnAwake()
        {
            m_InitSize = rectTransform.sizeDelta;
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnLocked(bool isLock)
        {
            
        }

        public virtual void Save()
        {
            // Only the id and lock go into the model here; subclasses copy their parameters after
            // calling this.
            if (m_Expression != null)
            {
                m_Expression.id = m_Id ;
                m_Expression.locked = m_Locked ;
            }
        }

        public virtual void Restore()
        {
            if (m_Expression != null)
            {
                m_Expression.Restore();
            }
        }

        public virtual void RebuilderTransform()
        {
            // Relayout is done by the whole function panel rather than the single block; a block
            // not yet in a panel skips it.
            if (m_CurEditFunc != null)
                m_CurEditFunc.RebuilderTransform();
        }

        public virtual float CaleMaxWidth()
        {
            return width;
        }

        protected virtual void OnCaleWidth()
        {

        }

        protected virtual void OnCaleHeight()
        {

        }

        public void OnWidthChanged()
        {
            // The block's own width is recomputed first, so the function relayout uses the new
            // width.
            OnCaleWidth();
            RebuilderTransform();
        }

        public void OnHeightChanged()
        {
            OnCaleHeight();
            RebuilderTransform();
        }
    }
}
