/*
 * Runs the step-by-step tutorial overlay for a mission. ShowGuide opens the window with the
 * mission number, Show subscribes to the drag and press messages, and InitGuide loads a queue of
 * GuideConfig.GuideInfo steps. ShowNext takes one step a frame after it is requested, finds the
 * step's target under the current window root and builds a highlight chosen by gtype: a clickable
 * copy with a finger, a drag arrow, a non-interactive copy, a shader circle, an animated route, or
 * a turn or face pointer. Completing a step goes through HandleClickTargetCommon, which clears the
 * visuals and shows the next step or closes the window; a wrong drag or press clears the step and
 * offers to restart the queue.
 */
namespace Client
{
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Client.Framework;
	using Client.UI;
    using Client.Game;
	using Client.Resource;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Overlay window holding one active step at a time; the serialized references below are the
	/// reusable visuals that each step scales in or out.
	/// </summary>
	public class UIGuideWindow : WWindow
	{
		/// <summary>
		/// Full-screen overlay image, dimmed to 70% black for click and explain steps and fully
		/// transparent for the others.
		/// </summary>
		public Image bg;
		/// <summary>
		/// Parent for cloned targets, and the rectangle that Turn90 and Turn180 use to convert the
		/// booker's screen point into local coordinates.
		/// </summary>
		public Transform targetParent;
		/// <summary>
		/// Drag arrow. CreateArrow starts it at the right edge of tmpDrag and tweens it toward the
		/// drop target.
		/// </summary>
		public RectTransform arrow;
		/// <summary>
		/// Plain finger, bobbed by CreateFinger for click steps whose isStartBtn is false.
		/// </summary>
		public RectTransform finger;
		/// <summary>
		/// Rotated finger, used instead of finger when IsNeedRotateFinger returns true.
		/// </summary>
		public Transform finger_rotate;
		/// <summary>
		/// Highlight frame sized to the target plus padding. Hidden by zero scale whenever a step
		/// has isFramed false.
		/// </summary>
		public RectTransform selectFrame;
		public RectTransform dialog;
		public RectTransform tmpDrag;
		/// <summary>
		/// Fallback drop target for DelCmd arrows when dragtarget is empty or cannot be found.
		/// </summary>
		public Transform trash;
		/// <summary>
		/// Image whose material receives the _Center and _Radius values for circle, turn and face
		/// steps.
		/// </summary>
		public GameObject circle;
		public Transform circlePos;
		/// <summary>
		/// Ring and line images; their fillAmount grows from 0 to 1 over the circle animation.
		/// </summary>
		public Image circle_ring;
		public Image circle_line;
		public Text debugText;
		/// <summary>
		/// Prompt text that is reset to full alpha with each dialog, and blinks after clicks away
		/// from the overlay on steps with isBlinkText.
		/// </summary>
		public Text blinkText;
		/// <summary>
		/// Pointer effects, turnEff for 90-degree turns and faceEff for 180-degree turns,
		/// positioned over the booker.
		/// </summary>
		public GameObject turnEff;
		public GameObject faceEff;
		public Transform explainArrow;

		/// <summary>
		/// Step currently shown. Most handlers dereference it without a null check, so they assume
		/// ShowNext has already dequeued a step.
		/// </summary>
		private GuideConfig.GuideInfo m_Info;
		/// <summary>
		/// Real UI object for the step, found by path under WindowRoot.s_Current. ToBack
		/// reactivates it.
		/// </summary>
		private Transform m_Target;
		/// <summary>
		/// Either a clone under targetParent (click and explain steps) or tmpDrag (drag steps).
		/// Only a clone is destroyed when the step ends.
		/// </summary>
		private Transform m_TmpTarget;
		/// <summary>
		/// Click event of the real button, saved by AssignAction and invoked once when the clone is
		/// clicked, so the game still gets the click.
		/// </summary>
		private UIButtonExtension.ButtonClickedEvent m_BtnAction;
		private DragItemButton.ButtonClickedEvent m_DragBtnAction;
		/// <summary>
		/// Remaining steps. Each ShowNext call removes one step from the front.
		/// </summary>
		private Queue<GuideConfig.GuideInfo> m_Guidequeue;

		private bool m_IsSkip;
		/// <summary>
		/// Bob distance in local units. The plain finger moves by (-10, -10) and back.
		/// </summary>
		private const int FINGER_JUMP = 10;
		private const int ROTATE_FGINER_GUIDE_ID = 5;
		/// <summary>
		/// Circle animation state, advanced by Update: Anim_Ring, then Anim_Line, then
		/// Anim_Complete, which sets it back to Anim_None.
		/// </summary>
		private GuideConfig.GuideCircleAnimEnum m_CAStaus;
		/// <summary>
		/// Durations in seconds. The animators write elapsed seconds straight into fillAmount, so
		/// any value other than 1 would also need a division there.
		/// </summary>
		private const int CIRCLE_CIRCLE_TIME = 1;
		private const int CIRCLE_LINE_TIME = 1;
		private float m_CircleRingTime;
		private float m_CircleLineTime;
		/// <summary>
		/// Ring diameter is circleR / 0.7647 * 2. For example, circleR 100 gives about 261.5 units.
		/// </summary>
		private const float CIRCLE_INNER_RATIO = 0.7647f;
		private const float CIRCLE_OUTER_RATIO = 0.90196f;

		/// <summary>
		/// Tween ids. HandleClickTargetCommon and ClearCurrentGuide stop a step's looping tweens by
		/// killing these ids; Turn90 and Turn180 both tag their sequences with TURN_TWEEN.
		/// </summary>
		private const string GUIDE_TWEEN = "guide_tween";
		private const string BLINK_TWEEN = "blink_tween";
		private const string TURN_TWEEN = "turn_tween";
		private const string FACE_TWEEN = "face_tween";
		private const string ROUTE_TWEEN = "route_tween";

		/// <summary>
		/// Set false when CreateCircle or CreateTmpTarget_Explain computes the dialog position from
		/// layout, and reset to true when a step is cleared.
		/// </summary>
		private bool m_bDiaPosUseConfig;
		/// <summary>
		/// Route sprites filled by GuideConfig.GetGuideRoute. Created in InitGuide because
		/// HideRouteSp iterates it on every step clear.
		/// </summary>
		private List<SpriteRenderer> m_RouteSpList;

		/// <summary>
		/// False while a circle or route intro is playing. OnPointerClick then finishes the
		/// animation instead of advancing.
		/// </summary>
		private bool m_bCanClick;

		/// <summary>
		/// Static entry point. The mission number is passed as the window parameter and read back
		/// as m_Param_ in InitGuide and Restore.
		/// </summary>
		public static void ShowGuide()
		{
			int mission = TSingleton<GuideConfig>.Singleton.GetMission();
			// No window is opened when the mission has no guide steps, so a level without a guide
			// never shows the overlay, nor when the saved progress says it has ended before.
			if (!TSingleton<GuideConfig>.Singleton.IsInGuide())
			{
				return;
			}
			UIManager.ShowWindow("Prefabs/UI/Game/UIGuideWindow", mission);
		}

		/// <summary>
		/// Subscriptions are made before InitGuide, so messages raised while the first step is
		/// shown are handled.
		/// </summary>
		public override void Show()
		{
			base.Show();

            // A drag message completes the step only when both its drag type and command id match
            // the step. Completion goes through OnClickTarget_NoForce, so no saved button action
            // is replayed. Any mismatch clears the step and shows the restore dialog.
            this.Subcribe<GuideConfig.GuideDragMessage>(MessageKey.GUIDE_DRAGCMD, (messageKey, message) =>
            {
                // The type is checked first. For example, a DelCmd message arriving while the step
                // expects AddCmd goes to the restore dialog without any cmdId comparison.
                if (message.dragType != m_Info.dragtype)
                {
                    LogManager.LogWarning("MessageKey.GUIDE_DRAGCMD uncorrect dragtype!");
                    ClearCurrentGuide();
                    DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
                    return;
                }
				// The four branches act the same: a matching cmdId completes the step, any other
				// cmdId restores. A type that passes the check above but is none of the four is
				// ignored.
				if (message.dragType == (int)GuideConfig.GuideDragEnum.AddCmd)
				{
					if (m_Info.cmdid == message.cmdId)
					{
						OnClickTarget_NoForce();
						LogManager.Log("GuideDragEnum.AddCmd --- Y");
					}
					else
					{
                        LogManager.Log("GuideDragEnum.AddCmd --- N = " + message.cmdId);
                        ClearCurrentGuide();
						DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
					}
				}
				else if (message.dragType == (int)GuideConfig.GuideDragEnum.DelCmd)
				{
					if (m_Info.cmdid == message.cmdId)
					{
						OnClickTarget_NoForce();
						LogManager.Log("GuideDragEnum.DelCmd --- Y");
					}
					else
					{
						LogManager.Log("GuideDragEnum.AddCmd --- N = " + message.cmdId);
						ClearCurrentGuide();
						DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
					}
				}
				else if (message.dragType == (int)GuideConfig.GuideDragEnum.OrderCmd)
				{
					if (m_Info.cmdid == message.cmdId)
					{
						OnClickTarget_NoForce();
						LogManager.Log("GuideDragEnum.OrderCmd --- Y");
					}
					else
					{
						LogManager.Log("GuideDragEnum.AddCmd --- N = " + message.cmdId);
						ClearCurrentGuide();
						DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
					}
				}
				else if (message.dragType == (int)GuideConfig.GuideDragEnum.DelCmdby3)
				{
					if (m_Info.cmdid == message.cmdId)
					{
						OnClickTarget_NoForce();
						LogManager.Log("GuideDragEnum.OrderCmd --- Y");
					}
					else
					{
						LogManager.Log("GuideDragEnum.AddCmd --- N = " + message.cmdId);
						ClearCurrentGuide();
                        DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
                    }
                }
            });

            // A matching press only hides the arrow and frame; the step stays current until the
            // matching drag message arrives.
            this.Subcribe<int>(MessageKey.GUIDE_PRESSCMD, (messageKey, message) =>
            {
                if (m_Info.cmdid == message)
                {
                    HideArrow();
                }
                else
                {
                    LogManager.Log("GuideDragEnum.AddCmd --- N = " + message + "/" + m_Info.cmdid);
                    ClearCurrentGuide();
                    DialogBox.ShowWith(DIALOG_TYPE.GUIDE_RESTORE, (button, parameters) => { Restore(); });
                }
            });

			InitGuide();
		}

		/// <summary>
		/// An empty or missing queue closes at once through ToBack, which also resumes the coding
		/// timer and calls FinishGuide.
		/// </summary>
		private void InitGuide()
		{
            int mission = (int)m_Param_;
			m_Guidequeue = TSingleton<GuideConfig>.Singleton.GetGuideQueue(mission);
            if (m_Guidequeue == null || m_Guidequeue.Count <= 0)
            {
                ToBack();
                return;
            }

            this.m_IsSkip = false;
			m_bCanClick = true;
			m_RouteSpList = new List<SpriteRenderer>();
			m_CAStaus = GuideConfig.GuideCircleAnimEnum.Anim_None;

			m_bDiaPosUseConfig = true;
			// Visuals are hidden by zero scale; ShowNext scales back only the ones the step's type
			// uses.
			this.selectFrame.localScale = Vector3.zero;
			this.arrow.localScale = Vector3.zero;
            this.dialog.localScale = Vector3.zero;
			this.explainArrow.localScale = Vector3.zero;
			this.circle.SetActive(false);
			AddMessage (MessageKey.CodingTimerPause, 0); // 为方便加入这句话，暂停后续引导时第一时间暂停编程。
			// The first step is shown a frame later through SyncShowNext.
			OnShowNext();

			this.debugText.gameObject.SetActive(false);
		}

		/// <summary>
		/// Drives the circle animation one frame at a time, and only while the current step is a
		/// circle step.
		/// </summary>
		private void Update()
		{
			if (m_Info != null && m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeCircle)
			{
				if (m_CAStaus == GuideConfig.GuideCircleAnimEnum.Anim_Ring)
				{
					CircleAnim_Ring();
				}
				else if (m_CAStaus == GuideConfig.GuideCircleAnimEnum.Anim_Line)
				{
					CircleAnim_Line();
				}
				else if (m_CAStaus == GuideConfig.GuideCircleAnimEnum.Anim_Complete)
				{
					CircleAnim_Complete();
				}
			}
		}

		/// <summary>
		/// Listener on the cloned button. It detaches itself, replays the real button's click once,
		/// then finishes the step.
		/// </summary>
		public void OnClickTarget()
		{
			if (m_TmpTarget != null)
			{
				UIButtonExtension btn = null;
				if (!m_Info.isUseChild)
				{
					btn = m_TmpTarget.GetComponent<UIButtonExtension>();
				}
				else
				{
					btn = m_TmpTarget.GetComponentInChildren<UIButtonExtension>();
				}
				if (btn != null)
				{
					btn.onClick.RemoveListener(OnClickTarget);
				}
			}
			if (m_BtnAction != null)
			{
				// Cleared after invoking, so a second click before the next step cannot replay the
				// real action again.
				m_BtnAction.Invoke();
				m_BtnAction = null;
			}
			HandleClickTargetCommon();
		}

        /// <summary>
        /// Same flow as OnClickTarget, for a clone whose clickable component is a DragItemButton.
        /// </summary>
        public void OnClickTarget_DragItemBtn()
        {
            if (m_TmpTarget != null)
            {
                DragItemButton btn = null;
                if (!m_Info.isUseChild)
                {
                    btn = m_TmpTarget.GetComponent<DragItemButton>();
                }
                else
                {
                    btn = m_TmpTarget.GetComponentInChildren<DragItemButton>();
                }
                if (btn != null)
                {
                    btn.onClick.RemoveListener(OnClickTarget_DragItemBtn);
                }
            }
            if (m_DragBtnAction != null)
            {
                m_DragBtnAction.Invoke();
                m_DragBtnAction = null;
            }
            HandleClickTargetCommon();
        }

        /// <summary>
        /// Listener on the cloned Toggle. The value passed in is ignored: the real toggle is always
        /// set on, and the step finishes. m_Target must still be set here.
        /// </summary>
        public void OnClickTarget_Toggle(bool value)
        {
            if (m_TmpTarget != null)
            {
                Toggle btn = null;
                if (!m_Info.isUseChild)
                {
                    btn = m_TmpTarget.GetComponent<Toggle>();
                }
                else
                {
                    btn = m_TmpTarget.GetComponentInChildren<Toggle>();
                }
                if (btn != null)
                {
                    btn.onValueChanged.RemoveListener(OnClickTarget_Toggle);
                }
            }

            if (m_Target.GetComponent<Toggle>() != null)
            {
                m_Target.GetComponent<Toggle>().isOn = true;
            }
            HandleClickTargetCommon();
        }

        /// <summary>
        /// Used by drag messages. The real UI has already handled the drag, so the saved actions
        /// are dropped rather than invoked.
        /// </summary>
        private void OnClickTarget_NoForce()
        {
            m_BtnAction = null;
            m_DragBtnAction = null;
            HandleClickTargetCommon();
        }

		/// <summary>
		/// Shared finish for every step. It records the step id, stops all step tweens, hides every
		/// visual, disposes the copy, then shows the next step or closes.
		/// </summary>
		private void HandleClickTargetCommon()
		{
			// Uses m_Info, so m_Info must be non-null when a step finishes.
			DataRecord.RecordToUmeng (DATA_RECORD_TYPE.CODE_GUIDE_ID, m_Info.id.ToString ());
			DOTween.Kill(GUIDE_TWEEN);
			DOTween.Kill(BLINK_TWEEN);
            DOTween.Kill(TURN_TWEEN);
            DOTween.Kill(FACE_TWEEN);
            DOTween.Kill(ROUTE_TWEEN);

			m_bDiaPosUseConfig = true;
			this.selectFrame.localScale = Vector3.zero;
			this.arrow.localScale = Vector3.zero;
			this.dialog.localScale = Vector3.zero;
			this.explainArrow.localScale = Vector3.zero;
			this.circle.SetActive(false);
			this.turnEff.SetActive(false);
			this.faceEff.SetActive(false);
			this.HideRouteSp();

			// Only steps with dragtype -1 destroy m_TmpTarget. For other steps the reference is
			// simply dropped, which keeps tmpDrag, reused by every drag step, alive.
			if(m_Info.dragtype == -1)
			{
				if(m_TmpTarget != null && m_TmpTarget.gameObject != null)
				{
					GameObject.Destroy(m_TmpTarget.gameObject);
					m_TmpTarget = null;
				}
			}
			else
			{
				m_TmpTarget = null;
			}

			// The current step was already dequeued, so an empty queue here means it was the last
			// step.
			if(m_Guidequeue == null || m_Guidequeue.Count <= 0)
			{
				ToBack();
			}
			else
			{
				// ShowNext dequeues a step with an empty targetname and returns without showing
				// it. The timer schedules a second OnShowNext so the step after it still appears,
				// or ends the guide when that step was the last.
				GuideConfig.GuideInfo info = m_Guidequeue.Peek();
				if(info != null && info.targetname == string.Empty)
				{
					TimerManager.Register(1, (timeline) =>
						{
							if(timeline.IsEnd())
							{
								if(m_Guidequeue.Count > 0)
								{
									OnShowNext();
								}
								else
								{
									ToBack();
								}
								TimerManager.UnRegister(timeline);
							}
						});
				}
				OnShowNext();
			}
		}

		/// <summary>
		/// Defers ShowNext by one frame through a coroutine.
		/// </summary>
		private void OnShowNext()
		{
			StartCoroutine(SyncShowNext());
		}

		private IEnumerator SyncShowNext()
		{
			// By the next frame, objects passed to GameObject.Destroy this frame have been
			// removed, so the previous clone is gone before the new step looks up targets.
			yield return null;
			ShowNext();
		}

		private void ShowNext(bool isRestore = false)
		{
			// Stops any other SyncShowNext or SyncDialog still waiting for its frame, so an
			// earlier request cannot run against this step.
			this.StopAllCoroutines();

			m_Info = null;
			m_Target = null;
			m_TmpTarget = null;
			m_BtnAction = null;
            m_DragBtnAction = null;
			m_CircleRingTime = 0;
			m_CircleLineTime = 0;
			// Dequeue throws on an empty queue, so every caller checks Count first, as
			// HandleClickTargetCommon, InitGuide and Restore do.
			m_Info = m_Guidequeue.Dequeue();
			m_bCanClick = true;
			if (m_Info == null)
			{
				LogManager.LogWarning("Error: m_Info is null, there is a problem in m_Guidequeue!!!");
				return;
			}
			LogManager.Log ("info.targetname ===>" + m_Info.targetname);
			// A step with an empty target stays current with nothing built;
			// HandleClickTargetCommon schedules the step after it.
			if(m_Info.targetname == string.Empty)
			{
				LogManager.LogWarning("Error: info.targetname is empty");
				return;
			}
			// targetname is a slash-separated child path under the current window root.
			m_Target = WindowRoot.s_Current.transform.Find(m_Info.targetname);
			// When the path is not found, the step stays current with nothing built for it.
			if (m_Target == null)
			{
				LogManager.LogWarning("Error: Can't find the m_Target!!!");
				return;
			}

            // Moves the overlay to the end of its parent's children so it draws over the rest of
            // the window.
            transform.SetAsLastSibling();

			// Order matters: AssignAction reads the real button before cloning, AddTmpListener
			// needs the clone, and CreateFinger reads the clone's rectangle.
			if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeOnlyClick)
			{
                m_ClickToBack = false;
				// 255 * 0.7f is 178.5, which the byte cast truncates to 178.
				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0.7f));
				this.circle.SetActive(false);
				this.turnEff.SetActive(false);
				this.faceEff.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;

				this.GetComponent<Image>().raycastTarget = true;
				AssignAction();
				CreateTmpTarget_Click();
				AddTmpListener();
				CreateFinger();
				OnDialog();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeDraging)
			{
                m_ClickToBack = false;
				this.bg.color = new Color32(0, 0, 0, 0);
				this.circle.SetActive(false);
				this.turnEff.SetActive(false);
				this.faceEff.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;
				this.GetComponent<Image>().raycastTarget = false;
				CreateTmpTarget_Drag();
				CreateArrow();
				OnDialog();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeExplain)
			{
                m_ClickToBack = true;
				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0.7f));
				this.circle.SetActive(false);
				this.turnEff.SetActive(false);
				this.faceEff.SetActive(false);
				this.explainArrow.localScale = Vector3.one;
				this.GetComponent<Image>().raycastTarget = true;
				CreateTmpTarget_Explain();
				OnDialog();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeCircle)
			{
                m_ClickToBack = true;
				m_bCanClick = false;
				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0f));
				this.circle.SetActive(true);
				this.circle_ring.gameObject.SetActive(false);
				this.circle_line.gameObject.SetActive(false);
				this.turnEff.SetActive(false);
				this.faceEff.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;
                this.GetComponent<Image>().raycastTarget = true;

				CreateCircle();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeReadme)
			{
				// 未实现
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeRouting)
			{
                m_ClickToBack = true;
				m_bCanClick = false;
				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0f));
				this.circle.SetActive(false);
				this.turnEff.SetActive(false);
				this.faceEff.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;
				this.GetComponent<Image>().raycastTarget = true;

				CreateRoute();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeTurn)
			{
                m_ClickToBack = true;

				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0f));
				this.circle.SetActive(true);
				this.circle_ring.gameObject.SetActive(false);
				this.circle_line.gameObject.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;
                this.GetComponent<Image>().raycastTarget = true;

				CreateTurn();
                OnDialog();
			}
			else if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeFace)
			{
                m_ClickToBack = true;
                
				this.bg.color = new Color32(0, 0, 0, (byte)(255 * 0f));
				this.circle.SetActive(true);
				this.circle_ring.gameObject.SetActive(false);
				this.circle_line.gameObject.SetActive(false);
				this.explainArrow.localScale = Vector3.zero;
                this.GetComponent<Image>().raycastTarget = true;

				CreateFace();
                OnDialog();
			}
        }

        /// <summary>
        /// Fills and places the dialog one frame later through SyncDialog.
        /// </summary>
        private void OnDialog()
        {
            StartCoroutine(SyncDialog());
        }
        
        private IEnumerator SyncDialog()
        {
            yield return null;

			// The dialog appears only when the step has content; otherwise it is hidden by zero
			// scale.
			if(m_Info.content != string.Empty && !m_Info.content.Equals(""))
			{
				this.dialog.localScale = Vector3.one;
				Text dialogText = dialog.Find("TipText").GetComponent<Text>();
				if (dialogText != null)
				{
					dialogText.text = m_Info.content;
				}
				// These fields may have been overwritten from layout by CreateCircle or
				// CreateTmpTarget_Explain.
				float dialogX = m_Info.dialogX;
				float dialogY = m_Info.dialogY;
				if(!m_bDiaPosUseConfig)
				{
					dialogX = m_Info.dialogX;
					dialogY = m_Info.dialogY;
				}
				dialog.localPosition = new Vector3(dialogX, dialogY, 0);
			}
			else
			{
				this.dialog.localScale = Vector3.zero;
			}
			// Click-only steps get the GUIDE_BLINK_2 prompt, and every other type gets
			// GUIDE_BLINK_1.
			if (m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeOnlyClick)
			{
				blinkText.text = TextConfig.GetString(TEXT_TYPE.GUIDE_BLINK_2);
			}
			else
			{
				blinkText.text = TextConfig.GetString(TEXT_TYPE.GUIDE_BLINK_1);
			}
			// Alpha is restored to 1 because a blink tween killed mid-fade can leave the text
			// transparent.
			Color old = this.blinkText.color;
			old.a = 1;
			this.blinkText.color = old;
        }

        /// <summary>
        /// Every close path ends here: the empty queue, the last step, skip and restore with
        /// nothing left. Each one resumes the coding timer, reactivates the real target and calls
        /// FinishGuide.
        /// </summary>
        public override void ToBack()
        {
			AddMessage (MessageKey.CodingTimerResume, 0);

			if(m_TmpTarget != null)
			{
				m_TmpTarget = null;
			}
			if(m_Target != null)
			{
				m_Target.gameObject.SetActive(true);
			}

			StopAllCoroutines ();

			TSingleton<GuideConfig>.Singleton.FinishGuide ();
            base.ToBack();
        }

		/// <summary>
		/// Saves the real control's click event: a UIButtonExtension first, otherwise a
		/// DragItemButton. Toggles are not saved; OnClickTarget_Toggle sets the real toggle
		/// directly.
		/// </summary>
		private void AssignAction() 
		{
			UIButtonExtension btn = null;
			if (!m_Info.isUseChild)
			{
				btn = m_Target.GetComponent<UIButtonExtension>();
			}
			else
			{
				btn = m_Target.GetComponentInChildren<UIButtonExtension>();
			}
			if (btn != null)
			{
				m_BtnAction = btn.onClick;
				return;
			}
            else
            {
                DragItemButton drabtn = null;
                if (!m_Info.isUseChild)
                {
                    drabtn = m_Target.GetComponent<DragItemButton>();
                }
                else
                {
                    drabtn = m_Target.GetComponentInChildren<DragItemButton>();
                }
                if (drabtn != null)
                {
                    m_DragBtnAction = drabtn.onClick;
                    return;
                }
            }
		}

		//创建重复Template
		private void CreateTmpTarget_Click()
		{
			// Clones the real target under targetParent, inside the overlay.
			m_TmpTarget = TSingleton<RPrefab>.Singleton.Instantiate(m_Target.gameObject, this.targetParent).transform;
			if (m_TmpTarget == null)
			{
				LogManager.Log("Error: Can't instantiate m_TmpTarget !!!");
				return;
			}


			m_TmpTarget.name = m_Target.name;

			RectTransform targetRect = m_Target.GetComponent<RectTransform>();
			RectTransform tmpTargetRect = m_TmpTarget.GetComponent<RectTransform>();
			// Matching size and world position makes the clone cover the original exactly.
			tmpTargetRect.sizeDelta = targetRect.sizeDelta;
			m_TmpTarget.position = m_Target.position;
            // As the first child it draws beneath the overlay's other children, such as the finger
            // and the dialog.
            m_TmpTarget.SetAsFirstSibling();
			
			this.finger.localScale = Vector3.zero;
			this.finger_rotate.localScale = Vector3.zero;
			
			if (m_Info.isFramed)
			{
                this.selectFrame.localScale = Vector3.one;
                // The frame adds 80 units each way. For example, a 200x60 target gets a 280x140
                // frame.
                selectFrame.sizeDelta = new Vector2(tmpTargetRect.sizeDelta.x + 80, tmpTargetRect.sizeDelta.y + 80);
				// Moves from the pivot to the rectangle's centre. For example, size 200x60 with
				// pivot (0, 1) adds (100, -30).
				selectFrame.localPosition = tmpTargetRect.localPosition + new Vector3(
					tmpTargetRect.sizeDelta.x * (0.5f - tmpTargetRect.pivot.x),
					tmpTargetRect.sizeDelta.y * (0.5f - tmpTargetRect.pivot.y),
					0);
			}
			else
			{
				this.selectFrame.localScale = Vector3.zero;
			}
		}

        /// <summary>
        /// Drag steps reuse tmpDrag instead of cloning. The final world position assignment
        /// overrides the anchoredPosition copy.
        /// </summary>
        private void CreateTmpTarget_Drag()
        {
            RectTransform targetRect = m_Target.GetComponent<RectTransform>();
            tmpDrag.sizeDelta = targetRect.sizeDelta;
			tmpDrag.pivot = targetRect.pivot;
            tmpDrag.anchoredPosition = targetRect.anchoredPosition;
            tmpDrag.position = m_Target.position;
            m_TmpTarget = tmpDrag;

            RectTransform tmpTargetRect = m_TmpTarget.GetComponent<RectTransform>();

            if (m_Info.isFramed)
            {
                this.selectFrame.localScale = Vector3.one;
                selectFrame.sizeDelta = new Vector2(tmpTargetRect.sizeDelta.x + 80, tmpTargetRect.sizeDelta.y + 80);
                selectFrame.localPosition = tmpTargetRect.localPosition + new Vector3(
                    tmpTargetRect.sizeDelta.x * (0.5f - tmpTargetRect.pivot.x),
                    tmpTargetRect.sizeDelta.y * (0.5f - tmpTargetRect.pivot.y),
                    0);
                this.finger.localScale = Vector3.zero;
                this.finger_rotate.localScale = Vector3.zero;
            }
            else
            {
                this.selectFrame.localScale = Vector3.zero;
            }
        }

        /// <summary>
        /// Clones the target and strips its drag, drop, button and selectable components, so the
        /// copy looks the same but does not react to input.
        /// </summary>
        private void CreateTmpTarget_Explain()
		{
			m_TmpTarget = TSingleton<RPrefab>.Singleton.Instantiate(m_Target.gameObject, this.targetParent).transform;
			if (m_TmpTarget == null)
			{
				LogManager.Log("Error: Can't instantiate m_TmpTarget !!!");
				return;
			}

			var dragObjs = m_TmpTarget.GetComponentsInChildren<DragObject> ();
			// DestroyImmediate removes the components at once, so later lookups in this frame no
			// longer find them. Iterating backwards keeps the array indexes valid.
			for (int i = dragObjs.Length - 1; i >= 0; i--) {
				GameObject.DestroyImmediate (dragObjs [i]);
			}

			var dropObjs = m_TmpTarget.GetComponentsInChildren<DropObject> ();
			for (int i = dropObjs.Length - 1; i >= 0; i--) {
				GameObject.DestroyImmediate (dropObjs [i]);
			}

			var dragBtns = m_TmpTarget.GetComponentsInChildren<DragItemButton> ();
			for (int i = dragBtns.Length - 1; i >= 0; i--) {
				GameObject.DestroyImmediate (dragBtns [i]);
			}

			var selectables = m_TmpTarget.GetComponentsInChildren<Selectable> ();
			for (int i = selectables.Length - 1; i >= 0; i--) {
				GameObject.DestroyImmediate (selectables [i]);
			}

			m_TmpTarget.name = m_Target.name;

			RectTransform targetRect = m_Target.GetComponent<RectTransform>();
			RectTransform tmpTargetRect = m_TmpTarget.GetComponent<RectTransform>();
			tmpTargetRect.sizeDelta = targetRect.sizeDelta;
			m_TmpTarget.position = m_Target.position;
            m_TmpTarget.SetAsFirstSibling();

			this.finger.localScale = Vector3.zero;
			this.finger_rotate.localScale = Vector3.zero;

			// Canvas size is used to size stretched targets, whose sizeDelta can be zero or
			// negative.
			float canvasX = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.x;
			float canvasY = GetComponentInParent<Canvas>().GetComponent<RectTransform>().sizeDelta.y;

			if (m_Info.isFramed)
			{
				float offset = 80f;
                Vector2 size = tmpTargetRect.sizeDelta;
                if (size.x <= 0)
                {
                    // For example, canvas width 1920 with offsetMin.x 20 and offsetMax.x -20 gives
                    // 1920 - 20 - 20 = 1880.
                    size.x = canvasX + tmpTargetRect.offsetMax.x - tmpTargetRect.offsetMin.x;
                }
                if (size.y <= 0)
                {
                    size.y = canvasY + tmpTargetRect.offsetMax.y - tmpTargetRect.offsetMin.y;
                }

                if (m_TmpTarget.gameObject.name == "EditFuncPanel(Clone)")
                {
                    offset = 30f;
                }

                this.selectFrame.localScale = Vector3.one;
				selectFrame.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x + offset);
				selectFrame.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y + offset);
				selectFrame.localPosition = tmpTargetRect.localPosition + new Vector3(
					tmpTargetRect.sizeDelta.x * (0.5f - tmpTargetRect.pivot.x),
					tmpTargetRect.sizeDelta.y * (0.5f - tmpTargetRect.pivot.y),
					0);

                // For other framed targets, the dialog and the explain arrow take the frame's
                // centre Y, written into the step itself, and the config position is no longer
                // used.
                if (m_TmpTarget.gameObject.name != "EditFuncPanel(Clone)")
                {
                    m_Info.dialogY = selectFrame.localPosition.y;
                    m_Info.explainArrowY = m_Info.dialogY;
                    m_bDiaPosUseConfig = false;
                }
            }
			else
			{
				this.selectFrame.localScale = Vector3.zero;
			}

			float explainArrowX = m_Info.explainArrowX;
			float explainArrowY = m_Info.explainArrowY;
			
			if(!m_bDiaPosUseConfig)
			{
				explainArrowX = m_Info.explainArrowX;
				explainArrowY = m_Info.explainArrowY;
			}

			explainArrow.localPosition = new Vector3(explainArrowX, explainArrowY, 0f);
		}

		private IEnumerator SycnExplainSelectFrame()
		{
			yield return 1;
			this.ExplainSelectFrame();
		}
		
		public void ExplainSelectFrame()
		{
        }

		/// <summary>
		/// circleX and circleY are projected with the main camera to screen space, then into the
		/// circle's local space. The result centres the shader hole, the ring and the line, and
		/// decides where the dialog goes.
		/// </summary>
		private void CreateCircle()
		{
			Canvas rootCanvas = WindowRoot.s_Current.canvas;

			float circleX = m_Info.circleX;
			float circleY = m_Info.circleY;
			float circleR = m_Info.circleR;

			Vector2 circlePos = new Vector2(circleX, circleY);
			Vector2 circlePosLocal = Vector2.zero;
			Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, circlePos);
			RectTransformUtility.ScreenPointToLocalPointInRectangle(circle.GetComponent<RectTransform>(), screenPoint, rootCanvas.worldCamera, out circlePosLocal);

			Image circleImg = circle.GetComponent<Image>();
			if (circleImg != null)
			{
				Material mat = circleImg.material;
				if (mat != null)
				{
					mat.SetVector("_Center", new Vector4(circlePosLocal.x, circlePosLocal.y, 0, 0));
					mat.SetFloat("_Radius", circleR);
				}
			}

			this.circle_ring.gameObject.SetActive(true);
			this.circle_line.gameObject.SetActive(true);
			
			RectTransform ringRect = circle_ring.GetComponent<RectTransform>();
			// The ring is sized from the radius and centred on the hole, with an empty fill to
			// start the animation.
			ringRect.sizeDelta = Vector2.one * (circleR / CIRCLE_INNER_RATIO) * 2;
			ringRect.localPosition = circlePosLocal;
			circle_ring.fillAmount = 0;

			RectTransform lineRect = circle_line.GetComponent<RectTransform>();
			// For example, circleR 100 places the line about 117.9 units right of the ring centre.
			float lineX = circleR * 1.1794951656118285f;
			Vector3 linePos = ringRect.localPosition;
			linePos.x += lineX;
			lineRect.localPosition = linePos;
			circle_line.fillAmount = 0;

			Vector2 dialogSize = dialog.sizeDelta;
            // For example, line x 118, line width 200 and dialog width 400 give 118 + 200 + 200 -
            // 13 = 505. Dialog Y is the line's Y minus 47.
            m_Info.dialogX = lineRect.localPosition.x + lineRect.sizeDelta.x + dialogSize.x * 0.5f - 13;
            m_Info.dialogY = lineRect.localPosition.y - 47;
            m_bDiaPosUseConfig = false;

            // Starts the state machine that Update drives.
            m_CAStaus = GuideConfig.GuideCircleAnimEnum.Anim_Ring;
			m_CircleRingTime = 0f;
			m_CircleLineTime = 0f;
		}

        /// <summary>
        /// Fill equals elapsed seconds. At 60 fps the ring fills in about 60 frames, then the line
        /// starts.
        /// </summary>
        private void CircleAnim_Ring()
        {
			m_CircleRingTime += Time.deltaTime;
			if (m_CircleRingTime < CIRCLE_CIRCLE_TIME)
			{
				circle_ring.fillAmount = m_CircleRingTime;
			}
			else
			{
				circle_ring.fillAmount = 1;
				m_CircleRingTime = 0f;
				m_CAStaus = GuideConfig.GuideCircleAnimEnum.Anim_Line;
			}
        }

        private void CircleAnim_Line()
        {
			m_CircleLineTime += Time.deltaTime;
			if (m_CircleLineTime < CIRCLE_LINE_TIME)
			{
				circle_line.fillAmount = m_CircleLineTime;
			}
			else
			{
				circle_line.fillAmount = 1;
				m_CircleLineTime = 0f;
                m_CAStaus = GuideConfig.GuideCircleAnimEnum.Anim_Complete;
			}
        }

        /// <summary>
        /// Runs once: it shows the dialog, enables clicks, and leaves Update with nothing to drive.
        /// </summary>
        private void CircleAnim_Complete()
        {
            OnDialog();
			m_bCanClick = true;
			m_CAStaus = GuideConfig.GuideCircleAnimEnum.Anim_None;
        }

		/// <summary>
		/// Jumps both fills to full. The completion step then sets the state to Anim_None, so
		/// Update stops animating.
		/// </summary>
		private void ForceComplete_CircleAnim()
		{
            circle_ring.fillAmount = 1;
            circle_line.fillAmount = 1;
            CircleAnim_Complete();
        }

		/// <summary>
		/// Gets the route sprites from GuideConfig, hides them, and fades them in one after another
		/// at 0.25 s each. A delay sequence joined alongside enables clicks and the dialog 0.125 s
		/// before the last fade ends. For example, 4 sprites end at 1.0 s and the callback runs at
		/// 0.875 s.
		/// </summary>
		public void CreateRoute()
		{
			// Cleared because GetGuideRoute fills the list by reference.
			m_RouteSpList.Clear();

			Vector2 startPos = new Vector2(m_Info.routeStartX, m_Info.routeStartY);
			List<Vector4> points = new List<Vector4> ();
			TSingleton<GuideConfig>.Singleton.GetGuideRoute (startPos, ref points, ref m_RouteSpList);
			HideRouteSp ();

			Sequence allSeq = DOTween.Sequence ();
			Sequence spSeq = DOTween.Sequence ();
			int spCount = m_RouteSpList.Count;
			for (int i = 0; i < spCount; i++) 
			{
				SpriteRenderer sp = m_RouteSpList [i];
				spSeq.Append (sp.DOFade (1f, 0.25f));
			}

			Sequence delaySeq = DOTween.Sequence ();
			delaySeq.AppendInterval (m_RouteSpList.Count * 0.25f - 0.125f);
			delaySeq.AppendCallback (() => {
				m_bCanClick = true;
				OnDialog ();
			});

			allSeq.Append (spSeq);
			allSeq.Join (delaySeq);
			// The id lets ForceComplete_Route and the step cleanup stop both the fades and the
			// pending callback.
			allSeq.SetId (ROUTE_TWEEN);
		}

		/// <summary>
		/// Sets every route sprite's alpha to 0. Runs on every step clear, even for steps without a
		/// route.
		/// </summary>
		private void HideRouteSp()
		{
			int spCount = m_RouteSpList.Count;
			for (int i = 0; i < spCount; i++) 
			{
				SpriteRenderer sp = m_RouteSpList [i];
				Color col = sp.color;
				col.a = 0f;
				sp.color = col;
			}
		}

		/// <summary>
		/// Killing the sequence also drops its delayed callback, so here the dialog is shown only
		/// by this method.
		/// </summary>
		private void ForceComplete_Route()
		{
			DOTween.Kill(ROUTE_TWEEN);

			int spCount = m_RouteSpList.Count;
			for (int i = 0; i < spCount; i++) 
			{
				SpriteRenderer sp = m_RouteSpList [i];
				Color col = sp.color;
				col.a = 255f;
				sp.color = col;
			}
			m_bCanClick = true;
			OnDialog ();
		}

		/// <summary>
		/// Start angle is (booker direction - 1) * -90. For example, direction 1 gives 0 and
		/// direction 2 gives -90.
		/// </summary>
		private void CreateTurn()
		{
			RectTransform effRect = turnEff.GetComponent<RectTransform>();
			float startAngleZ = (TSingleton<GuideConfig>.Singleton.GetBookerDirect() - 1) * -90;
			bool isLeft = (m_Info.direct == (int)Client.Game.DirectionType.Left);
			Turn90 (startAngleZ, isLeft);
		}

		/// <summary>
		/// Places turnEff over the booker, loops a pointer sweep, mirrors the effect for left
		/// turns, rotates it to the start angle, and centres the circle mask on the booker.
		/// </summary>
		private void Turn90(float angleZ, bool isLeft = false)
		{
			this.turnEff.SetActive(true);
			this.faceEff.SetActive(false);
			Canvas rootCanvas = WindowRoot.s_Current.canvas;
			
			RectTransform rect = turnEff.GetComponent<RectTransform>();
			Transform pointer = rect.Find("Mask/Pointer");

			Vector3 pos = TSingleton<GuideConfig>.Singleton.GetBookerPos();
			Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
			Vector2 localPoint = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.targetParent.GetComponent<RectTransform>(), screenPoint, rootCanvas.worldCamera, out localPoint);
			rect.anchoredPosition = localPoint;

			Sequence seq = DOTween.Sequence();
			// Each loop rotates the pointer to -110 in 1 s, pauses 0.2 s, snaps it to 20, and
			// pauses 0.2 s again.
			Tweener rot = pointer.DOLocalRotate(new Vector3(0, 0, -110), 1f, RotateMode.Fast);
			rot.SetEase(Ease.Linear);
			seq.Append(rot);
			seq.AppendInterval(0.2f);
			seq.AppendCallback(() =>
			{
				pointer.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
			});
			seq.AppendInterval(0.2f);
			// A loop count of -1 repeats until the TURN_TWEEN id is killed.
			seq.SetLoops(-1);
			seq.SetId(TURN_TWEEN);

			if (isLeft)
			{
				Vector3 effScale = rect.localScale;
				effScale.x = -1;
				rect.localScale = effScale;
			}
			else
			{
				Vector3 effScale = rect.localScale;
				effScale.x = 1;
				rect.localScale = effScale;
			}
			Vector3 curEuler = rect.localRotation.eulerAngles;
			curEuler.z = angleZ;
			rect.localRotation = Quaternion.Euler(curEuler);
			
			float circleR = m_Info.circleR;
			
			Image circleImg = circle.GetComponent<Image>();
			if (circleImg != null)
			{
				Material mat = circleImg.material;
				if (mat != null)
				{
					mat.SetVector("_Center", new Vector4(localPoint.x, localPoint.y, 0, 0));
					mat.SetFloat("_Radius", circleR);
				}
			}
		}

		/// <summary>
		/// Same layout as Turn90, but on faceEff with a 2-second sweep to -200, oriented by the
		/// booker's current facing.
		/// </summary>
		private void Turn180()
		{
			this.turnEff.SetActive(false);
			this.faceEff.SetActive(true);
			
			Canvas rootCanvas = WindowRoot.s_Current.canvas;
			
			RectTransform rect = faceEff.GetComponent<RectTransform>();
			Transform pointer = rect.Find("Mask/Pointer");

			Vector3 pos = TSingleton<GuideConfig>.Singleton.GetBookerPos();
			Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(Camera.main, pos);
			Vector2 localPoint = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(this.targetParent.GetComponent<RectTransform>(), screenPoint, rootCanvas.worldCamera, out localPoint);
			rect.anchoredPosition = localPoint;
			
			Sequence seq = DOTween.Sequence();
			Tweener rot = pointer.DOLocalRotate(new Vector3(0, 0, -200), 2f, RotateMode.FastBeyond360);
			rot.SetEase(Ease.Linear);
			seq.Append(rot);
			seq.AppendInterval(0.2f);
			seq.AppendCallback(() =>
			{
				pointer.localRotation = Quaternion.Euler(new Vector3(0, 0, 20));
			});
			seq.AppendInterval(0.2f);
			seq.SetLoops(-1);
			seq.SetId(TURN_TWEEN);
			
			Client.Game.DirectionType mapFace = (Client.Game.DirectionType)TSingleton<GuideConfig>.Singleton.GetBookerDirect();
			// Up keeps the default orientation, Right rotates by -90, Down flips Y, and Left
			// rotates by -90 and flips Y.
			if (mapFace == Client.Game.DirectionType.Up)
			{
			}
			else if (mapFace == Client.Game.DirectionType.Right)
			{
				Vector3 curEuler = rect.localRotation.eulerAngles;
				curEuler.z = -90;
				rect.localRotation = Quaternion.Euler(curEuler);
			}
			else if (mapFace == Client.Game.DirectionType.Down)
			{
				Vector3 effScale = rect.localScale;
				effScale.y = -1;
				rect.localScale = effScale;
			}
			else if (mapFace == Client.Game.DirectionType.Left)
			{
				Vector3 curEuler = rect.localRotation.eulerAngles;
				curEuler.z = -90;
				rect.localRotation = Quaternion.Euler(curEuler);
				rect.localScale = new Vector3(1, -1, 1);
			}
			
			float circleR = m_Info.circleR;
			
			Image circleImg = circle.GetComponent<Image>();
			if (circleImg != null)
			{
				Material mat = circleImg.material;
				if (mat != null)
				{
					mat.SetVector("_Center", new Vector4(localPoint.x, localPoint.y, 0, 0));
					mat.SetFloat("_Radius", circleR);
				}
			}
		}

        /// <summary>
        /// 面向引导 1为新方块开口的面向至件要面向的面向的顺时针夹角
        /// </summary>
        private void CreateFace()
        {
			RectTransform effRect = turnEff.GetComponent<RectTransform>();
			// The direction difference is wrapped into -2..2. For example, direct 4 with booker 1
			// gives 3, then -1, a left Turn90. Direct 1 with booker 3 gives -2, a Turn180. A
			// difference of 0 is only logged.
			int index = m_Info.direct - TSingleton<GuideConfig>.Singleton.GetBookerDirect();
			if (index > 2)
			{
				index -= 4;
			}
			if (index < -2)
			{
				index = 4 + index;
			}
			if (Math.Abs(index) == 1)
			{
				float startAngleZ = (TSingleton<GuideConfig>.Singleton.GetBookerDirect() - 1) * -90;
				bool isLeft = index < 0;
				Turn90(startAngleZ, isLeft);
			}
			else if (Math.Abs(index) == 2)
			{
				Turn180();
			}
			else
			{
				LogManager.Log("面向引导出错！！！");
			}
        }

		/// <summary>
		/// Takes the first of UIButtonExtension, DragItemButton or Toggle found on the clone and
		/// replaces its listeners with the guide's handler. The clone then no longer runs the game
		/// action itself; the saved action is replayed instead.
		/// </summary>
		private void AddTmpListener()
		{
			UIButtonExtension btn = null;
			if (!m_Info.isUseChild)
			{
				btn = m_TmpTarget.GetComponent<UIButtonExtension>();
			}
			else
			{
				btn = m_TmpTarget.GetComponentInChildren<UIButtonExtension>();
			}
			if (btn != null)
			{
				btn.onClick.RemoveAllListeners();
				btn.onClick.AddListener(OnClickTarget);
                return;
            }
            else
            {
                DragItemButton drabtn = null;
                if (!m_Info.isUseChild)
                {
                    drabtn = m_TmpTarget.GetComponent<DragItemButton>();
                }
                else
                {
                    drabtn = m_TmpTarget.GetComponentInChildren<DragItemButton>();
                }
                if (drabtn != null)
                {
                    drabtn.onClick.RemoveAllListeners();
                    drabtn.onClick.AddListener(OnClickTarget_DragItemBtn);
                    return;
                }
                else
                {
                    Toggle togBtn = null;
                    if (!m_Info.isUseChild)
                    {
                        togBtn = m_TmpTarget.GetComponent<Toggle>();
                    }
                    else
                    {
                        togBtn = m_TmpTarget.GetComponentInChildren<Toggle>();
                    }
                    if (togBtn != null)
                    {
                        //Must set the original Toggle to false, or you will find the Temp Toggle is still clicked...
                        togBtn.isOn = false;

                        togBtn.onValueChanged.RemoveAllListeners();
                        togBtn.onValueChanged.AddListener(OnClickTarget_Toggle);
                        return;
                    }
                    else
                    {
                        // A clone with none of these controls gets a UIButtonExtension added, so
                        // any target can be clicked.
                        btn = m_TmpTarget.gameObject.AddComponent<UIButtonExtension>();
						btn.onClick.RemoveAllListeners();
						btn.onClick.AddListener(OnClickTarget);
                    }
                }
            }

		}

		/// <summary>
		/// Frames the clone when the step asks for it, then shows one of the two fingers with a
		/// looping bob tagged GUIDE_TWEEN.
		/// </summary>
		private void CreateFinger()
		{
			RectTransform targetRect = m_TmpTarget.GetComponent<RectTransform>();
			if (m_Info.isFramed)
			{
				this.selectFrame.localScale = Vector3.one;
				selectFrame.sizeDelta = new Vector2(targetRect.sizeDelta.x + 80, targetRect.sizeDelta.y + 80);
				selectFrame.localPosition = targetRect.localPosition + new Vector3(
					targetRect.sizeDelta.x * (0.5f - targetRect.pivot.x),
					targetRect.sizeDelta.y * (0.5f - targetRect.pivot.y),
					0);
			}
			else
			{
				this.selectFrame.localScale = Vector3.zero;
			}

			if (IsNeedRotateFinger())
			{
				this.finger.localScale = Vector3.zero;
				this.finger_rotate.localScale = Vector3.one;
				Vector3 fingerLocalPos = this.finger_rotate.localPosition;
				Vector3 dir = new Vector3(FINGER_JUMP, FINGER_JUMP, 0);
				// For example, local angles (0, 0, 45) normalise to (0, 0, 1), and the cross
				// product with (10, 10, 0) is (10, -10, 0). The finger then bobs toward local
				// (-10, +10).
				Vector3 jumpDis = Vector3.Cross(dir, finger_rotate.localEulerAngles.normalized);
				Sequence mySequence = DOTween.Sequence();
                mySequence.Append(finger_rotate.DOLocalMove(fingerLocalPos - jumpDis, 0.5f, false));
                mySequence.Append(finger_rotate.DOLocalMove(fingerLocalPos, 0.5f, false));
				mySequence.SetLoops(-1);
				mySequence.SetId(GUIDE_TWEEN);
			}
			else
			{
				this.finger.localScale = Vector3.one;
				this.finger_rotate.localScale = Vector3.zero;
				Vector3 fingerLocalPos = this.finger.localPosition;
				Vector3 dir = new Vector3(FINGER_JUMP, FINGER_JUMP, 0);
				Sequence mySequence = DOTween.Sequence();
				mySequence.Append(finger.DOLocalMove(fingerLocalPos - dir, 0.5f, false));
				mySequence.Append(finger.DOLocalMove(fingerLocalPos, 0.5f, false));
				mySequence.SetLoops(-1);
				mySequence.SetId(GUIDE_TWEEN);
			}

		}

		// 创建拖拽箭头
		private void CreateArrow()
		{
            arrow.localScale = Vector3.one;
            arrow.localPosition = new Vector3(tmpDrag.sizeDelta.x * 0.5f, 0, 0);

            if (m_Info.dragtype == (int)GuideConfig.GuideDragEnum.AddCmd || m_Info.dragtype == (int)GuideConfig.GuideDragEnum.OrderCmd)
            {
                // World positions use canvas units, so the target's size is divided by
                // referencePixelsPerUnit.
                float ratio = WindowRoot.s_Current.canvas.referencePixelsPerUnit;
                Transform target = null;
                Vector3 offset = Vector3.zero;
                if (m_Info.dragtarget != string.Empty)
				{
                    target = WindowRoot.s_Current.transform.Find(m_Info.dragtarget);
				}
				else
				{
					target = WindowRoot.s_Current.transform.Find("UICodingWindow/CodingPanel/CanvasGroup/EditFuncPanel(Clone)/ScrollView/ExecuteScrollContentView/CmdEmpty");
                    offset = new Vector3(0, 1.5f, 0f);
                }

				RectTransform targetRect = target.GetComponent<RectTransform>();
				Vector2 targetSize = targetRect.sizeDelta;
                // Aims at the target's right-bottom corner. For example, size 200x100, pivot (0.5,
                // 0.5) and ratio 100 give (+1, -0.5), plus 1.5 up when the default path was used.
                Vector3 finalPos = target.position + offset + new Vector3(targetSize.x * (1 - targetRect.pivot.x) / ratio, -targetSize.y * targetRect.pivot.y / ratio, 0);
				
				Vector3 orgPos = arrow.position;
				Sequence arowSeq = DOTween.Sequence();
				// Reset at the start of each loop, so every pass starts from the arrow's original
				// position.
				arowSeq.AppendCallback(()=>{arrow.position = orgPos;});
				arowSeq.Append(arrow.DOMove(finalPos, 2f));
				arowSeq.AppendInterval(1f);
				arowSeq.SetLoops(-1);
                arowSeq.SetId(GUIDE_TWEEN);
				return;
			}
			else if (m_Info.dragtype == (int)GuideConfig.GuideDragEnum.DelCmd)
			{
                // DelCmd falls back to the trash when dragtarget is empty or not found. This loop
                // resets the arrow after the move instead of before it.
                Transform target = null;
                if (m_Info.dragtarget != string.Empty)
                {
                    target = WindowRoot.s_Current.transform.Find(m_Info.dragtarget);
					if(target == null)
					{
                		target = this.trash;
					}
                }
                else
				{
					target = this.trash;
				}

				Vector3 orgPos = arrow.position;
				Vector3 finalPos = target.position;
				Sequence arowSeq = DOTween.Sequence();
				arowSeq.Append(arrow.DOMove(finalPos, 2f));
				arowSeq.AppendCallback(()=>{arrow.position = orgPos;});
				arowSeq.AppendInterval(0.2f);
				arowSeq.SetLoops(-1);
				arowSeq.SetId(GUIDE_TWEEN);
			}
			else if (m_Info.dragtype == (int)GuideConfig.GuideDragEnum.DelCmdby3)
			{
                Transform target = null;
                if (m_Info.dragtarget != string.Empty)
                {
                    target = WindowRoot.s_Current.transform.Find(m_Info.dragtarget);
                }
                else
                {
					target = WindowRoot.s_Current.transform.Find("UICodingWindow/CodingPanel/CanvasGroup/EditFuncPanel(Clone)/ScrollView/ExecuteScrollContentView/CmdEmpty");
                }

                Vector3 targetSize = target.GetComponent<RectTransform>().sizeDelta;
                Vector3 finalPos = target.position;

				Vector3 orgPos = arrow.position;
				Sequence arowSeq = DOTween.Sequence();
				arowSeq.AppendCallback(()=>{arrow.position = orgPos;});
				arowSeq.Append(arrow.DOMove(finalPos, 2f));
				arowSeq.AppendInterval(1f);
				arowSeq.SetLoops(-1);
				arowSeq.SetId(GUIDE_TWEEN);
			}
		}

		/// <summary>
		/// Killing GUIDE_TWEEN also stops a finger bob if one is running.
		/// </summary>
		private void HideArrow()
		{
            DOTween.Kill(GUIDE_TWEEN);
            this.arrow.localScale = Vector3.zero;
            this.selectFrame.localScale = Vector3.zero;
		}

		private bool IsNeedRotateFinger()
		{
			return (m_Info != null && m_Info.isStartBtn == true);
		}

		/// <summary>
		/// Clears the current step and closes the whole guide, whatever steps remain.
		/// </summary>
		public void Callback_Skip()
		{
			this.m_IsSkip = true;
            ClearCurrentGuide();
			ToBack();
		}

		/// <summary>
		/// Same cleanup as HandleClickTargetCommon, but it removes the guide's listeners from the
		/// clone, records nothing, and does not advance. m_Info must be non-null.
		/// </summary>
		private void ClearCurrentGuide()
		{
            if (m_TmpTarget != null)
			{
				UIButtonExtension btn = null;
				if (!m_Info.isUseChild)
				{
					btn = m_TmpTarget.GetComponent<UIButtonExtension>();
				}
				else
				{
					btn = m_TmpTarget.GetComponentInChildren<UIButtonExtension>();
				}
				if (btn != null)
				{
					btn.onClick.RemoveListener(OnClickTarget);
				}

                DragItemButton drabtn = null;
                if (!m_Info.isUseChild)
                {
                    drabtn = m_TmpTarget.GetComponent<DragItemButton>();
                }
                else
                {
                    drabtn = m_TmpTarget.GetComponentInChildren<DragItemButton>();
                }
                if (drabtn != null)
                {
                    drabtn.onClick.RemoveListener(OnClickTarget_DragItemBtn);
                }

                Toggle togBtn = null;
                if (!m_Info.isUseChild)
                {
                    togBtn = m_TmpTarget.GetComponent<Toggle>();
                }
                else
                {
                    togBtn = m_TmpTarget.GetComponentInChildren<Toggle>();
                }
                if (togBtn != null)
                {
                    togBtn.onValueChanged.RemoveListener(OnClickTarget_Toggle);
                }
			}
            m_BtnAction = null;
            m_DragBtnAction = null;
            DOTween.Kill(GUIDE_TWEEN);
            DOTween.Kill(BLINK_TWEEN);
            DOTween.Kill(TURN_TWEEN);
            DOTween.Kill(FACE_TWEEN);
            DOTween.Kill(ROUTE_TWEEN);

            this.selectFrame.localScale = Vector3.zero;
            this.arrow.localScale = Vector3.zero;
            this.dialog.localScale = Vector3.zero;
            this.explainArrow.localScale = Vector3.zero;
            this.circle.SetActive(false);
            this.turnEff.SetActive(false);
            this.faceEff.SetActive(false);
            this.HideRouteSp();

            if(m_Info.dragtype == -1)
			{
				if(m_TmpTarget != null && m_TmpTarget.gameObject != null)
				{
					GameObject.Destroy(m_TmpTarget.gameObject);
					m_TmpTarget = null;
				}
			}
			else
			{
				m_TmpTarget = null;
			}
        }

        /// <summary>
        /// Reloads the mission's queue from GuideConfig and shows its first step immediately,
        /// without the one-frame delay of OnShowNext.
        /// </summary>
        private void Restore()
        {
            int mission = (int)m_Param_;
            m_Guidequeue.Clear();
            m_Guidequeue = TSingleton<GuideConfig>.Singleton.GetGuideQueue(mission);
            if (m_Guidequeue == null || m_Guidequeue.Count <= 0)
            {
                ToBack();
                return;
            }

            ShowNext();
        }

        protected override void OnDestroy()
		{
            this.Unsubscribe<GuideConfig.GuideDragMessage>(MessageKey.GUIDE_DRAGCMD);

            base.OnDestroy();
		}

        /// <summary>
        /// While an intro animation is playing, a click finishes it. Afterwards, on steps with
        /// m_ClickToBack set, a click that lands on the overlay itself finishes the step. Clicks
        /// elsewhere only start the prompt blink when isBlinkText is set.
        /// </summary>
        public override void OnPointerClick(UnityEngine.EventSystems.BaseEventData eventData)
        {
			//不能点击时点击屏幕强制完成动画
			if (m_bCanClick == false)
			{
				if(m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeCircle)
				{
					ForceComplete_CircleAnim();
				}
				//路线引导
				else if(m_Info.gtype == (int)GuideConfig.GuideTypeEnum.GuideTypeRouting)
				{
					ForceComplete_Route();
				}
				return;
			}

            if(m_ClickToBack)
			{
				// pointerEnter is the object under the pointer. Only a hit on the overlay's own
				// GameObject counts as advancing.
				if(this.cachedGameObject.Equals(((UnityEngine.EventSystems.PointerEventData)eventData).pointerEnter))
				{
					HandleClickTargetCommon();
				}
				else
				{
					if(m_Info.isBlinkText)
					{
                        // An existing blink tween is left running, so repeated clicks do not stack
                        // blink sequences.
                        List<DG.Tweening.Tween> tweens = DOTween.TweensById(BLINK_TWEEN);
						if(tweens != null && tweens.Count > 0)
						{
							return;
						}

						Sequence mySequence = DOTween.Sequence();
						mySequence.Append(this.blinkText.DOFade(0, 0.5f));
						mySequence.Append(this.blinkText.DOFade(1, 0.5f));
						mySequence.SetLoops(-1);
						mySequence.SetId(BLINK_TWEEN);
					}
				}
			}
        }
    }
}
