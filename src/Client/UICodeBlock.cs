/*
 * A statement element that holds nested statements inside a DropCodeState container on the same
 * GameObject, which OnAwake looks up when no container was assigned. When it deserializes, it
 * reads a "subs" list and looks up each entry's command config by id. It then creates each UI
 * command under the container and passes it that entry's own JSON, so nested blocks deserialize
 * recursively. Line numbering, active state, width, height, save, restore and clear are forwarded
 * to the container or merged with it.
 */
using System.Collections.Generic;
using LitJson;
using Client.Game.Code;
using UnityEngine;
namespace Client
{
    public class UICodeBlock : UICodeState
    {
        /// <summary>
        /// Container whose direct children are the nested statements; most members use it without a
        /// null check.
        /// </summary>
        protected DropCodeState m_DropCodeState;

        public override void DeserializeParam(JsonData jsonData)
        {
            base.DeserializeParam(jsonData);
            // The nested statements are read only after the base parameters, under the "subs" key.
            DeserializeSubCodes(jsonData, "subs");
        }

        public void DeserializeSubCodes(JsonData jsonData, string key)
        {
            List<Game.Code.CmdSerializeData> subs = Expression.DeserializeSubs(jsonData, key);
            // With no sub list, nothing is created and the block stays empty.
            if (subs == null) return;
            for (int i = 0; i < subs.Count; i++)
            {
                var data = TSingleton<CmdConfig>.Singleton.GetData(subs[i].id);
                // The virtual hook gets the key, so a subclass can place commands from different
                // keys in different containers.
                UICodeState uiCmd = OnUnSerializeCmd(data, key);
                // Each child parses its own param string; if the child is itself a block, this
                // repeats one level deeper.
                uiCmd.DeserializeParam(JsonMapper.ToObject(subs[i].param));
            }
        }

        protected virtual UICodeState OnUnSerializeCmd(CmdData cmdData, string key)
        {
            // New commands are parented to the container's transform and tied to the function
            // being edited.
            return CodeDeserialize.CreateCmdBase(cmdData, m_CurEditFunc, m_DropCodeState.cachedTransform) as UICodeState;
        }

        public List<UICodeState> cmds { get { return m_DropCodeState.cmds; } }
        public override bool activeCodeLineNum
        {
            set
            {
                base.activeCodeLineNum = value;

                // Only direct children are set here; nested blocks pass the value on through this
                // same override. Children without a UICodeState are skipped.
                for (int i = 0; i < m_DropCodeState.rectTransform.childCount; i++)
                {
                    var comp = m_DropCodeState.rectTransform.GetChild(i).GetComponent<UICodeState>();
                    if (comp == null) continue;
                    comp.activeCodeLineNum = value;
                }
            }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            if (m_DropCodeState == null)
            {
                m_DropCodeState = GetComponent<DropCodeState>();
            }
            if (m_DropCodeState != null)
            {
                m_DropCodeState.Initialize();
                // Adding or removing nested statements makes the block recompute its height.
                m_DropCodeState.onChildrenChanged += this.OnHeightChanged;
            }
        }

        /// <summary>
        /// The block's own number comes from its caller; this numbers only its children, sharing
        /// one counter. Example starting at 5: child A gets 5, nested block B gets 6, B's two
        /// children get 7 and 8, and the next child gets 9. Children with ignoreCodeLine use no
        /// number, and neither do any statements nested inside them.
        /// </summary>
        public virtual void UpdateCodeLines(ref int num)
        {
            for (int i = 0; i < m_DropCodeState.rectTransform.childCount; i++)
            {
                var comp = m_DropCodeState.rectTransform.GetChild(i).GetComponent<UICodeState>();
                if (comp == null || comp.ignoreCodeLine) continue;
                comp.UpdateCodeLineView(num++);

                UICodeBlock uiblock = comp as UICodeBlock;
                if (uiblock != null)
                {
                    uiblock.UpdateCodeLines(ref num);
                }
            }
        }

		/// <summary>
		/// Returns the larger of the block's own width and the container's widest line, e.g. own
		/// 200 and container 260 gives 260.
		/// </summary>
		public override float CaleMaxWidth()
        {
            float width = m_DropCodeState.CaleMaxWidth();
            if (this.width > width)
            {
                return this.width;
            }
            return width;
        }

        protected override void OnCaleHeight()
        {
            // Width stays the block's own, while height follows the container so the block
            // stretches around its nested lines.
            this.rectTransform.sizeDelta = new Vector2(this.width, m_DropCodeState.height);
            base.OnCaleHeight();
        }

        public override void Save()
        {
            base.Save();
            m_DropCodeState.Save();
        }

        public override void Restore()
        {
            base.Restore();
            m_DropCodeState.Restore();
        }

        public override void Clear()
        {
            // The container is cleared before the base.
            m_DropCodeState.Clear();
            base.Clear();
        }
    }
}
