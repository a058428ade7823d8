/*
 * Shows the failure screen after a coding level is lost. Show fades the window in with its content
 * hidden and reports the attempt to the server. A successful reply reveals the error message,
 * plays the fail music, plays the heart animation and then applies the server's life count. Other
 * replies lead to a retry dialog or back to the level list. The buttons then either restart the
 * level, which needs at least one life, or leave it, and OnHide applies any pending count.
 */
using Client;
using Client.Framework;
using Client.Game;
using Client.Game.Code;
using Client.UI;
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UICodingFailWindow : WWindow
{
    /// <summary>
    /// Content root, hidden in Show and made visible only by ReqShow once the server has replied
    /// successfully.
    /// </summary>
    public GameObject viewGameObject;

    public Text message;

    public SkeletonGraphic lifeSkeletonGraphic;

    public Text textLifeCount;

    /// <summary>
    /// Life count returned by the server. It is only meaningful while hasEndLifeCount is true.
    /// </summary>
    private int endLifeCount;

    /// <summary>
    /// Cleared at the start of each Show and set only in the success callback. OnHide uses it to
    /// tell whether endLifeCount holds a fresh value.
    /// </summary>
    private bool hasEndLifeCount;

    protected override void Init()
    {
        base.Init();
        Subcribe<int>("update_lifeCount");
        // The handler writes the label only when the incoming key equals "update_lifeCount"; any
        // other key leaves the label unchanged.
        Subcribe<int>("update_lifeCountDown").OnMessagesReceived += delegate (string key, int message)
        {
            if (key == "update_lifeCount" && textLifeCount != null)
            {
                textLifeCount.text = message.ToString();
            }
        };
    }

    public override void Show()
    {
        base.Show();
        // Hidden until the reply arrives, so the player never sees the message or buttons before
        // the attempt is recorded.
        viewGameObject.SetActive(value: false);
        CanvasGroup component = GetComponent<CanvasGroup>();
        component.alpha = 0f;
        ShortcutExtensions46.DOFade(component, 1f, 0.3f);
        try
        {
            // Shows the locally cached count first. The server's value replaces it one second
            // after a successful reply.
            textLifeCount.text = GameData.growthNumData.LifeCount.ToString();
            hasEndLifeCount = false;
            // The request carries the section and level, the serialized program, its line count
            // and the time spent; the two zero arguments are sent as given.
            AddThroughReq req = new AddThroughReq(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level, TSingleton<ExecutionMgr>.Singleton.Serialize(), 0, TSingleton<ExecutionMgr>.Singleton.lineCount, 0, TSingleton<ExecutionMgr>.Singleton.spendTime);
            // Errors are handled in the callback below. Code -1 gets a retry dialog; any other
            // failure (its message toasted) goes back to the level list.
            req.onErrorShowMessageBox = false;
            req.callback = delegate (NHSender sender)
            {
                if (sender.recevieSuccess)
                {
                    endLifeCount = req.receiver.lifeCount;
                    hasEndLifeCount = true;
                    GameData.lifeData.MylifeResData.lifeCountDown = req.receiver.lifeCountDown;
                    GameData.lifeData.StartLifeCountDown();
                    ReqShow();
                    // The two coroutines are timed so the heart animation starts at 0.5 s and the
                    // number changes at 1 s.
                    StartCoroutine(UpdateLifeCountText());
                    StartCoroutine(UpdateLifeCount());
                    if (GameData.mapData.GetLevelData(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level) != null)
                    {
                        DataRecord.FailLevel(GameData.mapData.GetLevelData(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level).Mapid.ToString());
                    }
                }
                else if (sender.receiver.code == -1)
                {
                    DialogBox.ShowWith(DIALOG_TYPE.ADDTHROUGH_ERROR, delegate (DIALOG_BOTTON_TYPE buttonType, object[] param)
                    {
                        if (buttonType == DIALOG_BOTTON_TYPE.CONFIRM)
                        {
                            // Resends the same request object, so this same callback handles the
                            // retried reply.
                            NLoader.Send(req);
                        }
                        else
                        {
                            ToBack();
                            AddMessage("coding_levelscene", false);
                        }
                    });
                }
                else
                {
                    ToBack();
                    AddMessage("coding_levelscene", false);
                }
            };
            NLoader.Send(req);
        }
        catch (global::System.Exception e)
        {
            // If building or sending the request throws, the exception is only logged and the
            // content stays hidden.
            LogManager.LogException(e);
        }
    }

    private void ReqShow()
    {
        viewGameObject.SetActive(value: true);
        // The window parameter must be an ErrorCode value; it selects the message shown.
        ErrorCode errorCode = (ErrorCode)m_Param_;
        ShwoMessage(errorCode);
        SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_FAIL_BG, null);
        // The level is recorded as section-level, for example section 2 and level 5 give "2-5".
        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LOAD, TSingleton<MapMgr>.Singleton.section + "-" + TSingleton<MapMgr>.Singleton.level);
    }

    private IEnumerator UpdateLifeCountText()
    {
        yield return new WaitForSeconds(1f);
        textLifeCount.text = endLifeCount.ToString();
        // Writes the server's count back to shared game data, so later checks such as OnRepair's
        // see it.
        GameData.growthNumData.LifeCount = endLifeCount;
    }

    private IEnumerator UpdateLifeCount()
    {
        yield return new WaitForSeconds(0.5f);
        lifeSkeletonGraphic.AnimationState.ClearTracks();
        // Clearing the tracks first makes the non-looping "xin" animation replay from the start on
        // track 0.
        lifeSkeletonGraphic.AnimationState.SetAnimation(0, "xin", loop: false);
    }

    private void ShwoMessage(ErrorCode errorCode)
    {
        string text = string.Empty;
        switch (errorCode)
        {
            case ErrorCode.Break:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_BREAK);
                break;
            case ErrorCode.Error:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_ERROR);
                break;
            case ErrorCode.OutOfRange:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_OUTOFRANGE);
                break;
            case ErrorCode.Obstacles:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_OBSTACLES);
                break;
            case ErrorCode.PushError:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_PUSHERROR);
                break;
            case ErrorCode.AttackError:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_ATTACKERROR);
                break;
            case ErrorCode.NotArriveTarget:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_NOTARRIVETARGET);
                break;
            case ErrorCode.UndefineVar:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_UNDEFINE_VAR);
                break;
            // Any code without its own case, including values outside the enum, gets the generic
            // unknown-error text.
            default:
                text = TextConfig.GetString(TEXT_TYPE.CODING_EXECUTE_UNKNOW);
                break;
        }

        message.text = text;
    }

    public void OnSelectLevel()
    {
        ToBack();
        AddMessage("coding_levelscene", false);
        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_CHOSELEVEL_CLICK);
    }

    public void OnRepair()
    {
        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_RECTIFY_CLICK);
        // With zero or fewer lives the window stays open and a life-task request is sent instead
        // of restarting.
        if (GameData.growthNumData.LifeCount <= 0)
        {
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_RECTIFY_FAIL_CALLBACK);
            TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo(false);
        }
        else
        {
            ToBack();
            // The level data is looked up twice; the record is skipped when no data exists for the
            // current section and level.
            if (GameData.mapData.GetLevelData(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level) != null)
            {
                DataRecord.StartLevel(GameData.mapData.GetLevelData(TSingleton<MapMgr>.Singleton.section, TSingleton<MapMgr>.Singleton.level).Mapid.ToString());
            }
            AddMessage<int>("coding_restore", 0);
            DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_RECTIFY_LOAD, TSingleton<MapMgr>.Singleton.section + "-" + TSingleton<MapMgr>.Singleton.level);
        }
    }

    public void OnTutorailClick()
    {
        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_CLICK);
        // The mini program is opened only from the callback, after the config request completes.
        TSingleton<CommonNetRequest>.Singleton.ReqConfigData(delegate
        {
            ShareManeger.OpenMiniProgram(ShareManeger.MiniProgram.OLD);
        });
    }

    protected override void OnHide()
    {
        // This applies the server's count, once it has arrived, even if the window closes before
        // the one-second coroutine has run.
        if (hasEndLifeCount)
        {
            textLifeCount.text = endLifeCount.ToString();
            GameData.growthNumData.LifeCount = endLifeCount;
        }
        base.OnHide();
        // Stops every sound, including the fail music started in ReqShow.
        SingletonMono<AudioManager>.Singleton.StopAll(false);
    }

    public override bool OnEscPress()
    {
        return false;
    }

    protected override void OnDestroy()
    {
        // Only the "update_lifeCount" subscription is released here.
        Unsubscribe<int>("update_lifeCount");
        base.OnDestroy();
    }
}
