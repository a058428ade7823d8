/*
 * Builds the editor widgets for a visual code editor. Each widget owns a model object in
 * m_Expression (a condition or a sentence) and keeps it in step with its buttons, icons and drop
 * slots. OnAwake creates the model and finds the child slots and buttons. DeserializeParam must
 * therefore run after it, because it writes JSON values into those slots and into the model, and
 * builds nested conditions through CodeDeserialize.CreateCmdBase. Save pushes the nested widgets'
 * state down into the model, Restore clears what Save appended, and OnLocked and GetDropComponets
 * pass the lock state on to nested slots.
 */
using UnityEngine;
using UnityEngine.UI;
using Client.Game.Code;
using Client.Game;
using Client.Game.Role;
using Client.Resource;
using Client.UI;
using UnityEngine.Events;

namespace Client
{
	#region 基类
	/// <summary>
	/// 代码指令，需要选择操作对象
	/// </summary>
	public class UICodeBehavior: UICodeState, IParamPlayer, ISelectParam
	{
		/// <summary>
		/// Player that runs this command; kept here as well as in the model so the getter returns
		/// exactly what was last assigned.
		/// </summary>
		protected Game.Role.Player m_ExecutePlayer;
		protected DragItemButton m_ButtonPlayer;
		protected Image m_PlayerIcon;

		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			// Reads the player before base.DeserializeParam, so the base step already sees the
			// executor on the model.
			this.executePlayer = Expression.DeserializePlayer (jsonData);
			base.DeserializeParam (jsonData);
		}

		public Game.Role.Player executePlayer
		{
			set { 
				m_ExecutePlayer = value;
				// The cast gives null when m_Expression is null, so the check below skips the
				// model while keeping the field and icon updates.
				IBehaviorExecutor expression = (IBehaviorExecutor)m_Expression;
				if (expression != null)
				{
					expression.behaviorExecutor = value; 
				}
				// A null player still replaces the stored player, but the icon keeps its previous
				// sprite.
				if (m_PlayerIcon != null && value != null)
				{
					m_PlayerIcon.sprite = TSingleton<RTexture>.Singleton.LoadSprite (value.actorInfo.headImage); 
				}
			}
			get {
				return m_ExecutePlayer;
			}
		}
			
		protected override void OnAwake ()
		{
			base.OnAwake ();
			// The player button is optional in the prefab; without it no icon is tracked and
			// clicking does nothing.
			var trans = this.rectTransform.Find ("Image/ParamPlayerBtn");
			if (trans != null)
			{
				m_ButtonPlayer = trans.GetComponent<DragItemButton> ();
			}
			if (m_ButtonPlayer != null)
			{
				m_PlayerIcon = m_ButtonPlayer.GetComponent<Image> ();
				m_ButtonPlayer.onClick.AddListener (() => 
				    {
						// Opens the player picker with this widget as its target, so the picker
						// can write back through executePlayer.
						UIManager.ShowWindow ("Prefabs/UI/Game/UISelectPlayerWindow", this);
				    });
			}
		}

		protected override void Start ()
		{
			base.Start ();
			// A player loaded by DeserializeParam is kept; only an empty widget falls back to a
			// default.
			if (this.executePlayer == null)
			{
				CmdData cmdData = TSingleton<CmdConfig>.Singleton.GetData (this.id);
				if (cmdData != null)
				{
					// Takes the first player that matches the filter configured for this command
					// id; if the config has no entry for the id, the player stays null.
					this.executePlayer = TSingleton<Game.PlayerMgr>.Singleton.GetFilterFirstPlayer (cmdData.playerFilter);
				}
			}
		}

		public virtual  RectTransform GetPlayerButtonRect ()
		{
			// Throws if OnAwake found no player button, so callers should only use this on prefabs
			// that have one.
			return m_ButtonPlayer.transform as RectTransform;
		}
	}

	#endregion
	#region 代码
	/// <summary>
	/// 判断方向是否等于
	/// </summary>
	public class UIConditionEqualDirect : UICondition, IParamPlayer, ISelectParam, IParamNpc, IParamDirect
	{
		/// <summary>
		/// Widget for a condition that compares a direction. It tracks the acting player, a target
		/// npc and a direction value, each with its own picker button.
		/// </summary>
		protected DragItemButton m_ButtonPlayer;
		protected Image m_PlayerIcon;
		protected DragItemButton m_ButtonNpc;
		protected Image m_NpcIcon;
		Text m_DirectText;
		protected Game.Role.Player m_ExecutePlayer;
		protected Game.Role.Npc m_TargetNpc;
		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			this.executePlayer = Expression.DeserializePlayer (jsonData);
			// The npc is read from the "number" key and the direction from "direct"; all three go
			// through the setters, so both the model and the icons update.
			this.targetNpc = Expression.DeserializeNpc (jsonData, "number");
			this.direct = Expression.DeserializeInt (jsonData, "direct");
			base.DeserializeParam (jsonData);
		}

		public ConditionEqualDirect condition
		{
			set {
				base.condition = value;
			}
			get {
				return (ConditionEqualDirect)m_Expression;
			}
		}

		public int direct
		{
			set 
			{
				// Writes straight into the model, so condition must already exist (it is created
				// in OnAwake).
				condition.direct = value;
				if (m_DirectText != null)
				{
					// The label text comes from the direction picker's icon mapping for this
					// widget and value.
					m_DirectText.text = UISelectDirectWindow.GetIconText (this, value);
				}
			}
			get {
				return condition.direct;
			}
		}

		public Game.Role.Player executePlayer
		{
			set { 
				m_ExecutePlayer = value;
				condition.behaviorExecutor = value;
				if (m_PlayerIcon != null && value != null)
				{
					m_PlayerIcon.sprite = TSingleton<RTexture>.Singleton.LoadSprite (value.actorInfo.headImage); 
				}
			}
			get {
				return m_ExecutePlayer;
			}
		}

		public Game.Role.Npc targetNpc
		{
			set {
				m_TargetNpc = value;
				// A null npc is stored, but the model's leftTarget and the icon keep their old
				// values.
				if (value != null)
				{
					// The model refers to the npc by its actor id rather than by the object.
					this.condition.leftTarget = value.actorInfo.id;
					if (m_NpcIcon != null)
					{
						m_NpcIcon.sprite = TSingleton<RTexture>.Singleton.LoadSprite (value.actorInfo.headImage); 
					}
				}
			}
			get {
				return m_TargetNpc;
			}
		}


		protected override void OnAwake ()
		{
			base.OnAwake ();
			// Created first, because the property setters below all write into condition.
			condition = new ConditionEqualDirect ();
			// Unlike UICodeBehavior, the child found here is used without a null check on the Find
			// result.
			m_ButtonPlayer = this.rectTransform.Find ("Image/ParamPlayerBtn").GetComponent<DragItemButton> ();
			if (m_ButtonPlayer != null)
			{
				m_PlayerIcon = m_ButtonPlayer.GetComponent<Image> ();
				m_ButtonPlayer.onClick.AddListener (() => 
					{
						UIManager.ShowWindow ("Prefabs/UI/Game/UISelectPlayerWindow", this);
					});
			}

			m_ButtonNpc = this.rectTransform.Find ("Image2/ParamBtn").GetComponent<DragItemButton> ();
			if (m_ButtonNpc != null)
			{
				m_NpcIcon = m_ButtonNpc.GetComponent<Image> ();
				m_ButtonNpc.onClick.AddListener (() => 
					{
						UIManager.ShowWindow ("Prefabs/UI/Game/UISelectNpcWindow", this);
					});
			}

			// Defaults: the primary player, the first npc, and direction 1. DeserializeParam
			// overwrites them when saved data exists.
			executePlayer = TSingleton<Game.PlayerMgr>.Singleton.primary;
			targetNpc = TSingleton<Game.NpcMgr>.Singleton.GetFirstNpc ();
			DragItemButton  btn = cachedTransform.Find ("direct").GetComponent<DragItemButton>();
			if (btn != null)
			{
				m_DirectText = btn.GetComponentInChildren<Text>();
				btn.onClick.AddListener (() => {
					UIManager.ShowWindow ("Prefabs/UI/Game/UISelectDirectWindow", this);
				});
			}
			// Set only after m_DirectText is found, so the label shows the default value.
			direct = 1;
		}

		public RectTransform GetPlayerButtonRect ()
		{
			return m_ButtonPlayer.transform as RectTransform;
		}

		public RectTransform GetNpcButtonRect ()
		{
			return m_ButtonNpc.transform as RectTransform;
		}

		public CmdType GetCmdType ()
		{
			return m_CmdType;
		}

		public RectTransform GetDirectButtonRect ()
		{
			// Returns the label's rect, not the button's, as the anchor for the direction picker.
			return m_DirectText.rectTransform;
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Sets the model reference to null through base.condition when the widget is
			// destroyed.
			this.condition = null;
		}
	}
	#endregion
	#region 常规条件
	/// <summary>
	/// 非条件
	/// </summary>
	public class UIConditionNot : UICondition, IDropCondition
	{
		/// <summary>
		/// Slot that holds the single nested condition being negated.
		/// </summary>
		protected DropCondition m_DropCondition;

		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			// The nested entry under "condition" carries a config id and its own param. The param
			// is a JSON string, parsed here and handed to the nested widget's own
			// DeserializeParam.
			CmdSerializeData subData = Expression.DeserializeSub (jsonData, "condition");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				// Uses the slot found in OnAwake, so OnAwake must run first.
				m_DropCondition.condition = cmd;
			}
			base.DeserializeParam (jsonData);
		}

		public ConditionNot condition
		{
			set { 
				base.condition = value; 
			}
			get {
				return (ConditionNot)m_Expression;
			}
		}


		public DropCondition dropCondition
		{
			set {
				m_DropCondition = value;
				// Reads through value.condition.condition, so the slot must already hold a nested
				// widget with its model.
				condition.condition = value.condition.condition;
			}
			get {
				return m_DropCondition;
			}
		}

		protected override void OnAwake ()
		{
			base.OnAwake ();
			// The model is created before the slot is looked up, so the setters and Save always
			// have a ConditionNot to write into.
			condition = new ConditionNot ();
			m_DropCondition = cachedGameObject.GetComponentInChildren <DropCondition> ();
			if (m_DropCondition != null)
			{
				m_DropCondition.Initialize ();
				// Any change in the slot's children triggers OnWidthChanged, so this widget
				// resizes as the nested condition grows or shrinks.
				m_DropCondition.onChildrenChanged += OnWidthChanged;
			}
		}
			
		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			// The width is the base width plus the extra width of the slot; for example, an
			// initial 200 plus an addSize.x of 150 gives 350. The height is left as is.
			vec.x = m_InitSize.x + m_DropCondition.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		public CmdType GetCmdType ()
		{
			return m_CmdType;
		}

		public override void Save ()
		{
			base.Save ();
			// Runs after base.Save, so the nested model is linked last.
			SaveCondition ();
		}

		protected void SaveCondition ()
		{
			if (m_DropCondition.condition != null)
			{
				// The nested widget saves first, so its model is current before it is copied into
				// this condition.
				m_DropCondition.condition.Save ();
				this.condition.condition = m_DropCondition.condition.condition;
			}
	
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			condition = null;
		}


		public DropCondition[] GetDropComponets ()
		{
			// A locked widget exposes no drop targets, so nothing can be dropped into it.
			if (this.m_Locked)
			{
				return null;
			}
			return new DropCondition[] { m_DropCondition };
		}

		protected override void OnLocked(bool isLock)
		{
			base.OnLocked (isLock);
			if (m_DropCondition.condition != null)
			{
				// Passes the lock state on to the nested widget, so its own contents lock or
				// unlock with this one.
				m_DropCondition.condition.locked = isLock;
			}
		}
	}
	/// <summary>
	/// 或条件
	/// </summary>
	public class UIConditionOr : UICondition, IDropCondition
	{
		/// <summary>
		/// Slots for the two operands of the OR; the model is a ConditionOr with left and right
		/// parts.
		/// </summary>
		protected DropCondition m_LeftDropCondition;
		protected DropCondition m_RightDropCondition;
		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			// The operands are read from "left" and "right"; a missing key leaves that slot empty
			// and its model side unset.
			CmdSerializeData subData = Expression.DeserializeSub (jsonData, "left");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				m_LeftDropCondition.condition = cmd;
			}
			subData = Expression.DeserializeSub (jsonData, "right");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				m_RightDropCondition.condition = cmd;
			}
			base.DeserializeParam (jsonData);
		}

		public ConditionOr condition
		{
			set { 
				base.condition = value; 
			}
			get {
				return (ConditionOr)m_Expression;
			}
		}

		public DropCondition leftDropCondition
		{
			set {
				m_LeftDropCondition = value;
				// Only the left operand of the model is replaced; the right is untouched.
				condition.leftCondition = value.condition.condition;
			}
			get {
				return m_LeftDropCondition;
			}
		}

		public DropCondition rightDropCondition
		{
			set {
				m_RightDropCondition = value;
				condition.rightCondition = value.condition.condition;
			}
			get {
				return m_RightDropCondition;
			}
		}

		protected override void OnAwake ()
		{
			base.OnAwake ();
			condition = new ConditionOr ();
			// Each slot is searched under its own named child, so the left and right operands are
			// never mixed up.
			m_LeftDropCondition = this.cachedTransform.Find ("left").GetComponentInChildren <DropCondition> ();
			if (m_LeftDropCondition != null )
			{
				m_LeftDropCondition.Initialize ();
				m_LeftDropCondition.onChildrenChanged += OnWidthChanged;
			}
			m_RightDropCondition = this.cachedTransform.Find ("right").GetComponentInChildren <DropCondition> ();
			if (m_RightDropCondition != null )
			{
				m_RightDropCondition.Initialize ();
				m_RightDropCondition.onChildrenChanged += OnWidthChanged;
			}
		}

		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			// Both slots add to the width; for example, 200 + 80 + 120 gives a total width of 400.
			vec.x = m_InitSize.x + m_LeftDropCondition.addSize.x + m_RightDropCondition.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		public CmdType GetCmdType ()
		{
			return m_CmdType;
		}

		public override void Save ()
		{
			base.Save ();
			SaveCondition ();
		}

		protected void SaveCondition ()
		{
			// Each side is saved on its own; an empty slot leaves that side of the model as it
			// was.
			if (m_LeftDropCondition.condition != null)
			{
				m_LeftDropCondition.condition.Save ();
				this.condition.leftCondition = m_LeftDropCondition.condition.condition;
			}
			if (m_RightDropCondition.condition != null)
			{
				m_RightDropCondition.condition.Save ();
				this.condition.rightCondition = m_RightDropCondition.condition.condition;
			}
	
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			condition = null;
		}


		public DropCondition[] GetDropComponets ()
		{
			if (this.m_Locked)
			{
				return null;
			}
			// Returns both slots in left, right order, or null while locked.
			return new DropCondition[] { m_LeftDropCondition,m_RightDropCondition};
		}

		protected override void OnLocked(bool isLock)
		{
			base.OnLocked (isLock);
			if (m_LeftDropCondition.condition != null)
			{
				m_LeftDropCondition.condition.locked = isLock;
			}
			if (m_RightDropCondition.condition != null)
			{
				m_RightDropCondition.condition.locked = isLock;
			}
		}
	}

	/// <summary>
	/// 并条件
	/// </summary>
	public class UIConditionAnd : UICondition, IDropCondition
	{
		/// <summary>
		/// Same layout as UIConditionOr, but the model is a ConditionAnd.
		/// </summary>
		protected DropCondition m_LeftDropCondition;
		protected DropCondition m_RightDropCondition;
		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			// Operands come from "left" and "right"; each is created from its config id and
			// deserialized from its own param string.
			CmdSerializeData subData = Expression.DeserializeSub (jsonData, "left");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				m_LeftDropCondition.condition = cmd;
			}
			subData = Expression.DeserializeSub (jsonData, "right");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				m_RightDropCondition.condition = cmd;
			}
			base.DeserializeParam (jsonData);
		}

		public ConditionAnd condition 
		{
			set { 
				base.condition = value; 
			}
			get {
				return (ConditionAnd)m_Expression;
			}
		}

		public DropCondition leftDropCondition
		{
			set {
				m_LeftDropCondition = value;
				condition.leftCondition = value.condition.condition;
			}
			get {
				return m_LeftDropCondition;
			}
		}

		public DropCondition rightDropCondition
		{
			set {
				m_RightDropCondition = value;
				condition.rightCondition = value.condition.condition;
			}
			get {
				return m_RightDropCondition;
			}
		}

		protected override void OnAwake ()
		{
			base.OnAwake ();
			// Created before the slots are found, so both the setters and Save have a ConditionAnd
			// to write into.
			condition = new ConditionAnd (); 
			m_LeftDropCondition = this.cachedTransform.Find ("left").GetComponentInChildren <DropCondition> ();
			if (m_LeftDropCondition != null )
			{
				m_LeftDropCondition.Initialize ();
				m_LeftDropCondition.onChildrenChanged += OnWidthChanged;
			}
			m_RightDropCondition = this.cachedTransform.Find ("right").GetComponentInChildren <DropCondition> ();
			if (m_RightDropCondition != null )
			{
				m_RightDropCondition.Initialize ();
				m_RightDropCondition.onChildrenChanged += OnWidthChanged;
			}
		}

		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			// For example, an initial 180 plus a left of 60 and a right of 90 gives 330.
			vec.x = m_InitSize.x + m_LeftDropCondition.addSize.x + m_RightDropCondition.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		public CmdType GetCmdType ()
		{
			return m_CmdType;
		}

		public override void Save ()
		{
			base.Save ();
			SaveCondition ();
		}

		protected void SaveCondition ()
		{
			// The nested widget saves before its model is read, so the AND receives the current
			// operands.
			if (m_LeftDropCondition.condition != null)
			{
				m_LeftDropCondition.condition.Save ();
				this.condition.leftCondition = m_LeftDropCondition.condition.condition;
			}
			if (m_RightDropCondition.condition != null)
			{
				m_RightDropCondition.condition.Save ();
				this.condition.rightCondition = m_RightDropCondition.condition.condition;
			}
		}

		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			condition = null;
		}


		public DropCondition[] GetDropComponets ()
		{
			if (this.m_Locked)
			{
				return null;
			}
			return new DropCondition[] { m_LeftDropCondition,m_RightDropCondition };
		}

		protected override void OnLocked(bool isLock)
		{
			base.OnLocked (isLock);
			// Locks or unlocks each operand that is present; an empty slot is skipped.
			if (m_LeftDropCondition.condition != null)
			{
				m_LeftDropCondition.condition.locked = isLock;
			}
			if (m_RightDropCondition.condition != null)
			{
				m_RightDropCondition.condition.locked = isLock;
			}
		}
	}
	#endregion
	#region 常规语句
	/// <summary>
	/// 条件语块，根据条件逻辑决定是否执行内部代码
	/// </summary>
	public class UIBlockCondition : UICodeBlock, IDropCondition
	{
		/// <summary>
		/// Slot for the block's guard condition, plus the row layout that LockExpression acts on.
		/// </summary>
		protected DropCondition m_DropCondition;
		RectTransform m_Layout;

		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			CmdSerializeData subData = Expression.DeserializeSub (jsonData, "condition");
			if (subData != null)
			{
				UICondition cmd = CodeDeserialize.CreateCmdBase (TSingleton<CmdConfig>.Singleton.GetData (subData.id), m_CurEditFunc) as UICondition;
				cmd.DeserializeParam (LitJson.JsonMapper.ToObject (subData.param));
				m_DropCondition.condition = cmd;
			}
			// The condition is filled before base.DeserializeParam, which handles the rest of the
			// block data.
			base.DeserializeParam (jsonData);
		}

		public SentenceCondition codeState
		{
			set { 
				base.codeState = value; 
			}
			get {
				// This class never creates its model; subclasses such as UISentenceIfelse assign
				// codeState before base.OnAwake.
				return (SentenceCondition)m_Expression;
			}
		}
		protected override void OnAwake ()
		{
			base.OnAwake ();  
			m_DropCondition = cachedGameObject.GetComponentInChildren <DropCondition> ();
			if (m_DropCondition != null)
			{
				m_DropCondition.Initialize ();
				m_DropCondition.onChildrenChanged += OnWidthChanged;
			}
			// The header row; its width is used as the block's base width when locking.
			m_Layout = this.cachedTransform.Find ("layout") as RectTransform;

		}

		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			vec.x = m_InitSize.x + m_DropCondition.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		protected override void OnLocked(bool isLock)
		{
			// Locks the header row, then rebuilds its layout at once so the rect width read next
			// is already up to date.
			LockExpression.Lock (m_Layout, this, isLock);
				
			LayoutRebuilder.ForceRebuildLayoutImmediate (m_Layout);
			// The new header width becomes the base width for later OnCaleWidth calls, while the
			// current height is kept.
			m_InitSize.x = m_Layout.rect.width;
			Vector2 m_InitSize1 = m_InitSize;
			m_InitSize1.y = rectTransform.sizeDelta.y;
			rectTransform.sizeDelta = m_InitSize1;
			if (m_DropCondition.condition != null)
			{
				m_DropCondition.condition.locked = isLock;
			}
		}

		public override void Save ()
		{
			base.Save ();
			SaveCondition ();
			// Appends each child statement's model in display order; Save only appends, so Restore
			// has to clear first.
			for (int i = 0; i < cmds.Count; i ++)
			{
				codeState.AddCode (cmds [i].codeState);
			}
		}

		protected void SaveCondition ()
		{
			if (m_DropCondition.condition != null)
			{
				m_DropCondition.condition.Save ();
				this.codeState.condition = m_DropCondition.condition.condition;
			}
		}

		public override void Restore ()
		{
			// Clearing before base.Restore keeps a later Save from adding the same child models a
			// second time.
			codeState.ClearCode ();
			base.Restore ();
		}

		public DropCondition[] GetDropComponets ()
		{
			if (this.m_Locked)
			{
				return null;
			}
			return new DropCondition[] { m_DropCondition };
		}
	}

	/// <summary>
	/// 表示if-else语句
	/// </summary>
	public class UISentenceIfelse : UIBlockCondition
	{
		/// <summary>
		/// Drop area for the else branch; the inherited m_DropCodeState is used for the if branch.
		/// </summary>
		DropCodeState m_DropElseCode;

		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			base.DeserializeParam (jsonData);
			// Else statements are read after the condition and the if branch; the key "subs_else"
			// is sent to OnUnSerializeCmd below.
			this.DeserializeSubCodes (jsonData, "subs_else");
		}

		protected override UICodeState OnUnSerializeCmd (CmdData cmdData, string key)
		{
			if (key == "subs_else")
			{
				// Else children are created under the else drop area, and all other keys go to the
				// base handling.
				return CodeDeserialize.CreateCmdBase (cmdData, m_CurEditFunc, m_DropElseCode.cachedTransform) as UICodeState;
			}
			return base.OnUnSerializeCmd (cmdData, key);
		}
			
		public SentenceIfelse codeState
		{
			set { 
				base.codeState = value; 
			}
			get {
				return (SentenceIfelse)m_Expression;
			}
		}

		public override bool activeCodeLineNum
		{
			set 
			{
				base.activeCodeLineNum = value;
				// Applies the same flag to each widget in the else area; children with no
				// UICodeState are skipped.
				for (int i = 0; i < m_DropElseCode.rectTransform.childCount; i ++)
				{
					var code = m_DropElseCode.rectTransform.GetChild (i).GetComponent <UICodeState> ();
					if (code == null)
						continue;
					code.activeCodeLineNum = value;
				}
			}
		}

		protected override void OnAwake ()
		{
			// The model and both drop areas are set up before base.OnAwake runs.
			codeState = new SentenceIfelse ();
			m_DropCodeState = this.cachedTransform.Find ("ifDrop").GetComponent <DropCodeState> ();
			m_DropElseCode = this.cachedTransform.Find ("elseDrop").GetComponent <DropCodeState> ();
			if (m_DropElseCode != null)
			{
				m_DropElseCode.Initialize ();
				m_DropElseCode.onChildrenChanged += OnHeightChanged;
			}
			// Links the two areas to each other in both directions, so the if area has the else
			// area below it and the else area has the if area above it.
			m_DropCodeState.bottomSeamless = m_DropElseCode;
			m_DropElseCode.topSeamless = m_DropCodeState;
			base.OnAwake ();
		}

		public override float CaleMaxWidth ()
		{
			// The result is the largest of the block's own width and each branch's maximum; for
			// example, 300, 420 and 380 give 420.
			float width = base.width;
			float w1 = m_DropCodeState.CaleMaxWidth ();
			float w2 = m_DropElseCode.CaleMaxWidth ();
			if (width < w1)
			{
				width = w1;
			}
			if (width < w2)
			{
				width = w2;
			}
			return  width;
		}
		protected override void OnCaleWidth ()
		{
			base.OnCaleWidth ();
			// After the base sizing, the if area is stretched to the block's width while its
			// height is kept.
			Vector2 vec = m_DropCodeState.rectTransform.sizeDelta;
			vec.x = this.rectTransform.sizeDelta.x;
			m_DropCodeState.rectTransform.sizeDelta = vec;
		}

		protected override void OnLocked(bool isLock)
		{
			base.OnLocked (isLock);
			// Locking changes the block width in the base, so the if area is stretched to match
			// again.
			Vector2 vec = m_DropCodeState.rectTransform.sizeDelta;
			vec.x = this.rectTransform.sizeDelta.x;
			m_DropCodeState.rectTransform.sizeDelta = vec;
		}

		protected override void OnCaleHeight ()
		{
			// The height is the sum of both branches; for example, an if of 120 and an else of 80
			// give 200 at the current width.
			float height = m_DropCodeState.height + m_DropElseCode.height;
			rectTransform.sizeDelta = new Vector2 (width, height);
		}

		public override void UpdateCodeLines (ref int num)
		{
			// The else lines continue from where the base numbering left num; for example, at 5 an
			// else statement gets 5 and a following block gets 6, with its own lines counted on
			// from 7.
			base.UpdateCodeLines (ref num);
			for (int i = 0; i < m_DropElseCode.rectTransform.childCount; i ++)
			{
				var code = m_DropElseCode.rectTransform.GetChild (i).GetComponent <UICodeState> ();
				// Null widgets and widgets marked ignoreCodeLine take no number and do not advance
				// the counter.
				if (code == null || code.ignoreCodeLine)
					continue;
				code.UpdateCodeLineView (num++);
				UICodeBlock block = code as UICodeBlock;
				if (block != null)
				{
					// Nested blocks share the same counter by ref, so the numbering stays in one
					// sequence.
					block.UpdateCodeLines (ref num);
				}
			}
		}

		public override void Save ()
		{
			base.Save ();
			// The else area saves before its child models are read and appended to the else list.
			m_DropElseCode.Save ();
			for (int i = 0; i < m_DropElseCode.cmds.Count; i ++)
			{
				codeState.AddElseCode (m_DropElseCode.cmds [i].codeState);
			}
		}

		public override void Restore ()
		{
			base.Restore ();
			// The base clears the condition code first, then the else area is restored.
			m_DropElseCode.Restore ();
		}
	}
	/// <summary>
	/// 表示while语句
	/// </summary>
	public class UISentenceWhile : UICodeBlock, IDropNumber
	{
		/// <summary>
		/// Slot for the loop's number operand, plus the header row used when locking.
		/// </summary>
		DropNumber m_DropNumber;
		RectTransform m_Layout;
		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			// The slot's current number is passed along with the JSON when the number is
			// deserialized.
			m_DropNumber.number = this.DeserializeNumber (jsonData, m_DropNumber.number);
			base.DeserializeParam (jsonData);
		}

		public SentenceWhile codeState
		{
			set { 
				base.codeState = value; 
			}
			get {
				return (SentenceWhile)m_Expression;
			}
		}
		protected override void OnAwake ()
		{ 
			// The model exists before base.OnAwake; the slot's number defaults to one until saved
			// data replaces it.
			codeState = new SentenceWhile ();
			m_DropNumber = GetComponentInChildren<DropNumber> ();
			if (m_DropNumber != null)
			{
				m_DropNumber.Initialize ();
				// Changes inside the number slot resize the header through OnWidthChanged.
				m_DropNumber.onChildrenChanged += OnWidthChanged;
				if (m_DropNumber.number != null)
				{
					m_DropNumber.number.val = IntVal.one;
				}
			}
			m_Layout = this.cachedTransform.Find ("layout") as RectTransform;
			base.OnAwake ();
		}

		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			// The width is the base width plus the width the number slot adds; for example, 160 +
			// 40 gives 200.
			vec.x = m_InitSize.x + m_DropNumber.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		protected override void OnLocked(bool isLock)
		{
			// Same steps as UIBlockCondition: lock the row, rebuild it, take its width as the base
			// width, then pass the lock to the number.
			LockExpression.Lock (m_Layout, this, isLock);
			LayoutRebuilder.ForceRebuildLayoutImmediate (m_Layout);
			m_InitSize.x = m_Layout.rect.width;
			Vector2 m_InitSize1 = m_InitSize;
			m_InitSize1.y = rectTransform.sizeDelta.y;
			rectTransform.sizeDelta = m_InitSize1;
			if (m_DropNumber.number != null)
			{
				m_DropNumber.number.locked = isLock;
			}
		}

		public override void Save ()
		{
			base.Save ();
			if (m_DropNumber.number != null)
			{
				// The number widget saves before its value is copied; an empty slot leaves
				// codeState.number as it was.
				m_DropNumber.number.Save ();
				codeState.number = m_DropNumber.number.val;
			} 
			// Child statements are appended after the number; Restore clears them so repeated
			// saves do not add duplicates.
			for (int i = 0; i < cmds.Count; i ++)
			{
				codeState.AddCode (cmds [i].codeState);
			}
		}

		public override void Restore ()
		{
			codeState.ClearCode ();
			base.Restore ();
		}

		public DropNumber[] GetDropComponets ()
		{
			if (this.m_Locked)
			{
				return null;
			}
			return new DropNumber[] { m_DropNumber };
		}
	}

	#endregion
	#region 变量
	/// <summary>
	/// Statement widget that sets a variable to a number, using a number slot and a text label for
	/// the variable's name.
	/// </summary>
	public class UISentenceInitVar : UICodeState , IDropNumber
	{
		DropNumber m_DropNumber;
		IntValVariable m_Variable;
		Text m_VariableText;
		public override void DeserializeParam (LitJson.JsonData jsonData)
		{
			m_DropNumber.number = this.DeserializeNumber (jsonData, m_DropNumber.number);
			// The "variate" entry is cast with as, so a value that is not an IntValVariable
			// becomes null. The setter then stores null and leaves the label unchanged.
			this.variable =  Expression.DeserializeNumber (jsonData, "variate") as IntValVariable;
			base.DeserializeParam (jsonData);
		}

		public SentenceInitVar codeState
		{
			set { 
				base.codeState = value; 
			}
			get {
				return (SentenceInitVar)m_Expression;
			}
		}

		public IntValVariable variable
		{
			set 
			{
				m_Variable = value;
				if (variableText != null && value != null)
				{
					variableText.text = value.valName;
				}
			}
			get {
				return m_Variable;
			}
		}
		protected Text variableText
		{
			get {
				// Looked up lazily under the "var" child and cached once found; while it is
				// missing, each get searches again and returns null.
				if (m_VariableText == null)
				{
					var trans = cachedTransform.Find ("var");
					if (trans != null)
					{
						m_VariableText = trans.GetComponent<Text> ();
					}
				}
				return m_VariableText;
			}
		}
		protected override void OnAwake ()
		{ 
			// The model is created before base.OnAwake, and the number defaults to one.
			codeState = new SentenceInitVar ();
			m_DropNumber = GetComponentInChildren<DropNumber> ();
			if (m_DropNumber != null)
			{
				m_DropNumber.Initialize ();
				m_DropNumber.onChildrenChanged += OnWidthChanged;
				if (m_DropNumber.number != null)
				{
					m_DropNumber.number.val = IntVal.one;
				}
			}
			base.OnAwake ();
		}
		protected override void OnCaleWidth ()
		{
			Vector2 vec = rectTransform.sizeDelta;
			vec.x = m_InitSize.x + m_DropNumber.addSize.x;
			rectTransform.sizeDelta = vec;
			base.OnCaleWidth ();
		}

		protected override void OnLocked(bool isLock)
		{
			base.OnLocked (isLock);
			if (m_DropNumber.number != null)
			{
				m_DropNumber.number.locked = isLock;
			}
		}

		public override void Save ()
		{
			base.Save ();
			// A null variable does not overwrite the model, so whatever variable the model already
			// holds is kept.
			if (m_Variable != null)
			{
				this.codeState.variable = m_Variable;
			}
			if (m_DropNumber.number != null)
			{
				// Saves the number widget first, so its current value is copied into the model.
				m_DropNumber.number.Save ();
				codeState.number = m_DropNumber.number.val;
			} 
		}

		public DropNumber[] GetDropComponets ()
		{
			// Returns null while locked, so the number slot accepts no drops.
			if (this.m_Locked)
			{
				return null;
			}
			return new DropNumber[] { m_DropNumber };
		}
	}
	#endregion
}
