/*
 * Shows a dialog that unlocks a level's tutorial for gold coins or learning cards. Show sends
 * MapBuyProductReq, whose reply fills m_oneMapData, and fills the labels from the MapListData
 * passed in. Each buy button records an event chosen by the caller's From path, checks the balance
 * with UITools.CheckEnough and calls OnExchangeClick. That sends ExchangeProductReq; a reply with
 * a video URL updates the player's counts, marks the level bought, broadcasts "buy_tutorial_succ",
 * closes the panel and opens the loading window, which is given a callback that opens the video
 * player. An exchange needs m_oneMapData, so it cannot start until the first reply has arrived.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Client.Framework;
using Client.UI;
using TD_PlatformSDK;

namespace Client
{
    /// <summary>
    /// From is compared with two window prefab paths to pick the event to record; any other value
    /// records nothing, and a null From throws in Show.
    /// </summary>
    public class TutorialExchangeParam
    {
        public MapListData mapListData;
        public string From;
    }
    public class UITutorialExchangePanel : WWindow
    {
        [SerializeField]
        private Text title;
        [SerializeField]
        private Text cardCountText;
        [SerializeField]
        private Text coinCountText;
        private MapListData m_mapListData;
        /// <summary>
        /// Null until the MapBuyProductReq reply arrives; its productId is needed by the exchange
        /// request.
        /// </summary>
        private OneMapData m_oneMapData;
        private TutorialExchangeParam m_tutorialExchangeParam;

        protected override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// param must be a TutorialExchangeParam; otherwise `as` gives null and reading mapListData
        /// throws.
        /// </summary>
        public override void Show(object param)
        {
            base.Show(param);
            // Sent before param is read; the reply arrives later through the callback, so a buy
            // click can come before m_oneMapData is set.
            ExchangeMapREQ();
            m_tutorialExchangeParam = param as TutorialExchangeParam;
            this.m_mapListData = m_tutorialExchangeParam.mapListData;
            this.InitUI();
            if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingWindow"))
            {
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_BUY_LOAD);
            }
            else if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingFailWindow"))
            {
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_BUY_LOAD);

            }
        }

        public void InitUI()
        {
            // The title pieces are the prefix text, the scene id, "-", the map number and the "教程"
            // suffix.
            title.text = StringUtils.LinkText(new string[] {
                "永久获取关卡 ", this.m_mapListData.Scenesid.ToString(), "-",
                this.m_mapListData.Mapno.ToString(), "教程"});

            // The card label shows Videoprice and the coin label shows Coinprice; the two buy
            // handlers check the same fields.
            this.cardCountText.text = StringUtils.GetJointAndXText(m_mapListData.Videoprice);
            this.coinCountText.text = StringUtils.GetJointAndXText(m_mapListData.Coinprice);
        }

        /// <summary>
        /// The click event is recorded before the balance check, so it counts even when the player
        /// cannot pay.
        /// </summary>
        public void OnCoinBuyClick()
        {
            if(m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingWindow"))
            {
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_BUY_GOLD_CLICK);
            }
            else if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingFailWindow"))
            {
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_BUY_GOLD_CLICK);

            }
            // Any result other than RESULT.OK means the balance is short, so no request is
            // sent.
            if (UITools.CheckEnough(GROWTHTYPE.GOLDCOINS,
                this.m_mapListData.Coinprice) != UITools.RESULT.OK)
            {
                return;
            }
            OnExchangeClick(EXCHANGTUTORIALTYPE.COIN);
        }



        public void OnCardBuyClick()
        {
            if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingWindow"))
            {
                //【操作窗口】学习卡购买
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_BUY_CARD_CLICK);
            }
            else if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingFailWindow"))
            {
                //【操作失败-教程购买】点击-购买学习卡
                DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_BUY_CARD_CLICK);

            }    
            // The same gate as the coin button, using the learning card count and Videoprice.
            if (UITools.CheckEnough(GROWTHTYPE.LEARNINGCARD,
                this.m_mapListData.Videoprice) != UITools.RESULT.OK)
            {
                return;
            }
            OnExchangeClick(EXCHANGTUTORIALTYPE.LEARDCARD);
        }
        private void OnExchangeClick(EXCHANGTUTORIALTYPE eXCHANGETYPE)
        {
            // If product data has not arrived, the product request is sent again and this click is
            // dropped; the player has to click again.
            if (this.m_oneMapData == null)
            {
                this.ExchangeMapREQ();
                return;
            }

            // The enum value is sent as an int to tell the server which currency to use.
            ExchangeProductReq req = new ExchangeProductReq(this.m_oneMapData.productId, this.m_mapListData.Mapid, (int)eXCHANGETYPE);
            req.callback = (sender) =>
            {
                // On a failed request only the failure event is recorded; local counts and the
                // unlock state stay as they were.
                if (!sender.recevieSuccess)
                {
                    if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingWindow"))
                    {
                        //【操作窗口】兑换请求失败
                        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_BUY_FAIL_CALLBACK);
                    }
                    else if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingFailWindow"))
                    {
                        //【操作失败-教程购买】兑换请求失败
                        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_BUY_FAIL_CALLBACK);
                    }
                    return;
                }
                //更新实例
                if (req.receiver.lifeCount > 0)
                {
                    GameData.growthNumData.LifeCount = req.receiver.lifeCount;
                }
                if (req.receiver.learningCard > 0)
                {
                    GameData.growthNumData.LearningCard = req.receiver.learningCard;
                }
                if (req.receiver.coin > 0)
                {
                    GameData.growthNumData.GoldCoins = req.receiver.coin;
                }
                // Success is decided by a non-empty videoUrl; without one, counts may still change
                // but there is no unlock, toast or navigation.
                if (!string.IsNullOrEmpty(req.receiver.videoUrl))
                {
                    this.m_mapListData.Videourl = req.receiver.videoUrl;
                    //已经购买的关卡都存起来, 以此来判断
                    GameData.mapData.UpdateLevelBuy(TSingleton<DataManager>.Singleton.playerData.selectedSection,
                                                    this.m_mapListData.Mapid, 1);
                    // Tells other windows that the tutorial was bought, with payload 1.
                    this.AddMessage<int>("buy_tutorial_succ", 1);
                    Toast.Show("教程兑换成功");

                    if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingWindow"))
                    {
                        //【操作窗口】教程兑换成功
                        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LEARN_BUY_SUCCESS_CALLBACK);
                    }
                    else if (m_tutorialExchangeParam.From.Equals("Prefabs/UI/Game/UICodingFailWindow"))
                    {
                        //【操作失败-教程购买】兑换成功
                        DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LEVEL_LOSE_LEARN_BUY_SUCCESS_CALLBACK);
                    }

                    if(eXCHANGETYPE == EXCHANGTUTORIALTYPE.COIN)
                    {
                        DataRecord.Buy(REWARDITEMTYPE.TUTORIAL, 1, this.m_mapListData.Videoprice);
                    }
                    else if (eXCHANGETYPE == EXCHANGTUTORIALTYPE.LEARDCARD)
                    {
                        DataRecord.Use(REWARDITEMTYPE.COIN, m_mapListData.Coinprice, 0d);
                    }
                    
                    // The panel closes first; the closure below reads m_mapListData.Videourl only
                    // when it runs, after the loading window calls it.
                    ToBack();
                    System.Action callback = () =>
                    {
                        UIManager.ShowWindow("Prefabs/UI/Main/UIPlayVideoPanel", new VideoData { Url = this.m_mapListData.Videourl });
                    };
                    // The callback is passed as the loading window's show parameter, cast to
                    // object to match ShowWindow.
                    UIManager.ShowWindow("Prefabs/UI/Common/UILoadingWindow", (object)callback);

                }
            };
            // Returns at once; the callback above runs when the reply arrives.
            NLoader.Send(req);
        }
        /// <summary>
        /// Any failure is ignored without notice, so m_oneMapData keeps its old value, possibly
        /// null.
        /// </summary>
        private void ExchangeMapREQ()
        {
            MapBuyProductReq req = new MapBuyProductReq();
            req.callback = (sender) =>
            {
                if (!sender.recevieSuccess)
                {
                    return;
                }
                m_oneMapData = req.receiver.oneMap;
            };
            NLoader.Send(req);
        }
    }
}
