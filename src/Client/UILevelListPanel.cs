/*
 * Shows the level list for one map section and handles entering a level. Show sets up the title
 * bar, builds or reuses the section's map prefab through Refresh, and then loads that section's
 * audio bundle and plays its music. Refresh fixes m_CurSection, and the bundle id, the song id and
 * the booker marker all depend on it. After each build or reuse, a coroutine scrolls the map to
 * the relevant level button. A camera renders the booker model into a render texture, and a
 * RawImage shows that texture over the current level's button. Clicking a level saves the
 * selection and switches to the coding scene.
 */
using Client;
using Client.Framework;
using Client.Game;
using Client.Game.Vision;
using Client.Messaging;
using Client.Resource;
using Client.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Client
{
	public class UILevelListPanel : WWindow
	{
		public RectTransform panelParent;
		public Text lifeCount;
		public ScrollRect scroll;
		public Text lifeCountDown;

		/// <summary>
		/// 老的关卡标识
		/// </summary>
		private GameObject childObj;

		/// <summary>
		/// Renders the booker model into m_RenderTexture, which bookerImage then displays.
		/// </summary>
		public Camera mbookerCamera;
		public RawImage bookerImage;
		[SerializeField] private UITitleBarPanel UITitleBar;

		/// <summary>
		/// -1 means no section map has been built yet. The value changes only after a section
		/// prefab with a LevelPanel has loaded.
		/// </summary>
		private int m_CurSection = -1;
		private RenderTexture m_RenderTexture;
		private GameObject m_BookObject;
		private LevelPanel m_LevelPanel;

		protected override void Init()
		{
			base.Init();
			Subcribe<int>("update_lifeCount");
			Subcribe<int>("map_level_btn_click");

			// The same handler serves every key and branches on the message key. Each branch
			// returns early when its target UI is missing.
			Subcribe<int>("update_lifeCountDown").OnMessagesReceived += delegate (string key, int message) {
				if(key == "update_lifeCount")
				{
					if(lifeCount != null)
					{
						lifeCount.text = message.ToString();
					}
					else
					{
						return;
					}
				}
				else if(key == "update_lifeCountDown")
				{
					if(lifeCountDown == null)
					{
						return;
					}
					// The countdown row stays hidden while the life info panel is open.
					ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown >= 0 && (!TSingleton<UIManager>.Singleton.GetWindowActive("Prefabs/UI/Main/LifeInfoPanel")));
					lifeCountDown.text = ToolsFunctions.SecondToHour(GameData.lifeData.MylifeResData.lifeCountDown, true);
				}
				else if(key == "map_level_btn_click")
				{
					OnLevelButtonClick(message);
				}
			};

			InitRenderTexture();
		}

		public override void Show()
		{
			TitleBarParam param = new TitleBarParam();
			param.NeedType = UITITLEBARTYPE.NEED_COIN | UITITLEBARTYPE.NEED_LIFE;
			param.FromUI = UIBACKTYPE.MAINMAP;
			UITitleBar.Show(param);
			base.Show();
			// Unlike the message handler, this shows the countdown only when it is positive, so a
			// countdown of zero stays hidden on open.
			ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown > 0);
			// The window parameter is the section number. Refresh must run before the bundle
			// selection below, because that selection reads m_CurSection.
			Refresh((int)m_Param_);

			HashSet<BundleType> keySetId = new HashSet<BundleType>();
			if (GameData.mapData == null)
			{
				keySetId.Add(BundleType.levelaudio1);
			}
			else
			{
				// Both the bundle id and the song id are offsets of the section. For section 2
				// this gives BundleType 12 and song 10002.
				keySetId.Add((BundleType)(10 + m_CurSection));
			}

			SingletonMono<ResourceLoader>.Singleton.LoadDynamicBundles(keySetId, () =>
			{
				// 停止播放全部音效
				SingletonMono<AudioManager>.Singleton.StopAllBgm(false);
				int songId = 10000 + m_CurSection;
				SingletonMono<AudioManager>.Singleton.Play(songId, null);
			});

		}

		/// <summary>
		/// Registered as the level panel's show-animation callback. It places the marker only when
		/// the displayed section is the player's selected section.
		/// </summary>
		private void ShwoBooker(int levelf)
		{
			PlayerData playerData = DataManager.Singleton.playerData;

			if (playerData == null)
			{
				bookerImage.gameObject.SetActive(false);
				return;
			}

			//book图片设置
			if (m_CurSection == playerData.selectedSection)
			{
				//将booker设置到目前位置上
				bookerImage.gameObject.SetActive(true);

				int level = 0;

				// With no current level recorded, the marker goes to the last unlocked level of
				// the section. For example, a cached unlock index of 4 gives button index 3.
				if (Global.CurrentLevel == Global.INVALID_INT)
				{
					Global.CurrentLevel = 1;
					level = GameData.mapData.GetCacheUnlockIndex(DataManager.Singleton.playerData.selectedSection) - 1;
				}
				else
				{
					level = playerData.selectedLevel - 1;
				}

				// Button indices are zero-based, so a stored level of 0 or an unlock index of 0 is
				// clamped to the first button.
				level = level < 0 ? 0 : level;

				bookerImage.transform.position = m_LevelPanel.GetButtonPos(level);
				// Moving the marker to the last sibling draws it above the level buttons.
				bookerImage.transform.SetAsLastSibling();
			}
			else
			{
				bookerImage.gameObject.SetActive(false);
			}
		}

		private void Refresh(int section)
		{
			if (DataManager.Singleton.playerData == null)
			{
				return;
			}

			var ml = GameData.mapData.GetMapLevel(section);
			// If the section is already built, the panel is refreshed with new data and the prefab
			// is not instantiated again.
			if (m_LevelPanel != null && section == m_CurSection)
			{
				m_LevelPanel.Show(ml);
				ScrollTOItemPostion();
				return;
			}

			if (childObj != null)
			{
				// Only one section prefab is kept under panelParent at a time.
				Destroy(childObj);
				childObj = null;
			}

			childObj = RPrefab.Singleton.Instantiate(("Prefabs/UI/SectionMap/" + section + "/"), ("Scenes" + section), panelParent);
			if (childObj == null)
			{
				return;
			}

			RectTransform rTransform = childObj.GetComponent<RectTransform>();
			if (rTransform == null)
			{
				return;
			}

			// panelParent is sized to match the prefab, so the scroll range follows the map's
			// size.
			panelParent.sizeDelta = rTransform.sizeDelta;
			rTransform.anchoredPosition = Vector3.zero;

			m_LevelPanel = childObj.GetComponent<LevelPanel>();
			if (m_LevelPanel == null)
			{
				return;
			}
			m_CurSection = section;

			// The callback is set before Show, which lets Show's animation call back into
			// ShwoBooker.
			m_LevelPanel.OnShowAnim = ShwoBooker;
			m_LevelPanel.Show(ml);

			ScrollTOItemPostion();
		}

		private IEnumerator SyncScrollTOItemPostion()
		{
			// Resumes on a later frame, so the panel built in the same frame exists before button
			// positions are read.
			yield return 1;
			var lp = Vector3.zero;
			// On the first pass, the scroll targets the highest level from GetMaxLockLevel, or the
			// first button when every level is unlocked, and then sets the flag. Later passes
			// target the selected level.
			if (Global.IsLevelScrollFristLoad)
			{
				int lastLevel = DataManager.Singleton.playerData.selectedLevel - 1 > 0 ? DataManager.Singleton.playerData.selectedLevel - 1 : 0;
				lp = m_LevelPanel.GetButtonPos(lastLevel);

				LogManager.Log("DataManager.Singleton.playerData.selectedLevel - 1 = " + (DataManager.Singleton.playerData.selectedLevel-1));
			}
			else
			{
				Global.IsLevelScrollFristLoad = true;

				lp = m_LevelPanel.GetButtonPos(GameData.mapData.GetMaxLockLevel(DataManager.Singleton.playerData.selectedSection) - 1);
				if (GameData.mapData.AllLevelUnLock(DataManager.Singleton.playerData.selectedSection))
				{
					lp = m_LevelPanel.GetButtonPos(0);
				}

				LogManager.Log("(GameData.mapData.GetMaxLockLevel(DataManager.Singleton.playerData.selectedSection) - 1) = " + (GameData.mapData.GetMaxLockLevel(DataManager.Singleton.playerData.selectedSection) - 1));
			}


			// The button's world position is converted into the scroll content's local space.
			lp = scroll.content.InverseTransformPoint(lp);

			//当前节点的位置-2分之一个一级块
			float change = scroll.content.rect.width - scroll.viewport.rect.width;

			// Subtracting half the viewport width centres the button. Dividing by the scrollable
			// width maps the result to 0..1. For example, with content 3000, viewport 1000 and a
			// button at x 1500: (1500 - 500) / 2000 = 0.5.
			float pos = (lp.x - scroll.viewport.rect.width * 0.5f) / change;
			scroll.horizontalNormalizedPosition = Mathf.Clamp01(pos);
		}

		private void ScrollTOItemPostion()
		{
			StartCoroutine(SyncScrollTOItemPostion());
		}

		private void InitRenderTexture()
		{
			// Uses half-float ARGB when the device supports it, and 32-bit ARGB otherwise.
			if(SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
			{
				m_RenderTexture = new RenderTexture(512, 512, 2, RenderTextureFormat.ARGBHalf);
			}
			else
			{
				m_RenderTexture = new RenderTexture(512, 512, 2, RenderTextureFormat.ARGB32);
			}
			m_RenderTexture.filterMode = FilterMode.Point;
			mbookerCamera.targetTexture = m_RenderTexture;
			bookerImage.texture = m_RenderTexture;
			// The booker model is parented to this window, so it is destroyed with the window in
			// OnDestroy.
			m_BookObject = RPrefab.Singleton.Instantiate("Prefabs/CommonModel/BookerPlayer", transform);
			m_BookObject.transform.position = Vector3.zero;
			m_BookObject.transform.localScale = Vector3.one;

			m_BookObject.GetComponent<VisionPlayer>().Init(3, -1, PlayerMgr.PRIMARY_ID);
			// The Game layer is the layer the marker camera renders, so the marker appears only in
			// bookerImage.
			ToolsFunctions.SetLayer(m_BookObject, Layer.Game, true);

		}
		/// <summary>
		/// The main map hid itself when the list opened, so back shows it again.
		/// </summary>
		public override void ToBack()
		{
			base.ToBack();
			UIManager.ShowWindow("Prefabs/UI/Main/UIMainMapWindow");
		}

		public void OnLifeClick()
		{
			CommonNetRequest.Singleton.REQLifeTaskInfo(false);
		}

		/// <summary>
		/// The level number comes from the map_level_btn_click message.
		/// </summary>
		private void OnLevelButtonClick(int level)
		{
			var setting = DataManager.Singleton.GetData<PlayerSetting>();
			if(setting == null)
			{
				Toast.ShowWith(TEXT_TYPE.TEXT_INFO_UNKNOW_ERROR);
				return;
			}

			// The click is recorded as "section_level" using the section stored before this click.
			DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_LEVEL_ENTER_CLICK, (DataManager.Singleton.playerData.selectedSection + "_" + level));
			// With no lives left, the player is shown a tip and a life-task request is sent, and
			// the selection is not saved.
			if(GameData.growthNumData.LifeCount <= 0)
			{
				Toast.ShowWith(TEXT_TYPE.TEXT_INFO_NO_LIFE_TIPS);
				CommonNetRequest.Singleton.REQLifeTaskInfo(false);
				return;
			}
			// The selection is saved before entering the scene, so the list reopens on this
			// section and level.
			setting.playerData.selectedSection = m_CurSection;
			setting.playerData.selectedLevel = level;
			DataManager.Singleton.SaveData<PlayerSetting>();

			if (GameData.mapData.GetLevelData(m_CurSection, level) != null)
			{
				DataRecord.StartLevel(GameData.mapData.GetLevelData(m_CurSection, level).Mapid.ToString());
			}

			Scene.Singleton.EnterScene(SceneType.Coding, null, m_CurSection, level);
		}


		protected override void OnDestroy()
		{
			Unsubscribe<int>("update_lifeCount");
			Unsubscribe<int>("update_lifeCountDown");
			Unsubscribe<int>("map_level_btn_click");

			// The render texture and the booker model were created in Init and are released here.
			if(m_RenderTexture != null)
			{
				m_RenderTexture.Release();
			}
			if(m_BookObject != null)
			{
				Destroy(m_BookObject);
			}
			base.OnDestroy();
		}

	}
}
