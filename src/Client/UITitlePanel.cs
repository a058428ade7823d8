/*
 * Drives a shared top bar that can show coin, life, learning card and star counters plus rule and
 * back buttons. Show hides all six buttons and, given a TitleBarParam, reveals only those whose
 * bits are set in NeedType, filling their counts from GameData. FromUI later decides which
 * analytics event a coin or life click records. While visible, subscribed messages refresh the
 * counts and the life countdown, and pressing the coin, star or card button pops a shared tooltip
 * that hides on release. Hide removes the listeners Show added, so the two are meant to be called
 * in pairs.
 */
using Client;
using Client.Resource;
using Client.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Client
{
    /// <summary>
    /// Passed as the Show parameter. NeedType is a bit set of the buttons to reveal, and FromUI
    /// names the screen that opened the bar.
    /// </summary>
    public class TitleBarParam
    {
        public UITITLEBARTYPE NeedType;
        public UIBACKTYPE FromUI;
    }

    public class UITitleBarPanel : WPanel
    {
        [SerializeField] private UIButtonExtension starBtn;
        [SerializeField] private UIButtonExtension coinBtn;
        [SerializeField] private UIButtonExtension lifeBtn;
        [SerializeField] private UIButtonExtension cardBtn;
        [SerializeField] private UIButtonExtension ruleBtn;
        [SerializeField] private UIButtonExtension backBtn;

        [SerializeField] private Text lifeCountDown;

        /// <summary>
        /// The "add" child of the card button, which Init finds and hides.
        /// </summary>
        private GameObject cardBtnAdd;

        private TitleBarParam titleBarParam;

        private UITITLEBARTYPE titleType;

        /// <summary>
        /// First holds the loaded prefab, then the single instantiated tooltip that ShowTips reuses
        /// for every button.
        /// </summary>
        private GameObject tipsPrefab;
        protected override void Init()
        {

            base.Init();
            cardBtnAdd = cardBtn.transform.Find("add").gameObject;
            cardBtnAdd.gameObject.SetActive(false);
            Subcribe<int>("update_learningCard");
            Subcribe<int>("update_lifeCountDown");
            Subcribe<int>("update_goldCoin");
            // The handler switches on the message key. It writes the count into the matching
            // button text for the three counters and refreshes the countdown label for
            // update_lifeCountDown.
            Subcribe<int>("update_lifeCount").OnMessagesReceived +=
                delegate (string key, int count)
                {
                    switch (key)
                    {
                        case "update_learningCard":
                            ToolsFunctions.SetBtnText(cardBtn.gameObject, count.ToString());
                            break;

                        case "update_lifeCount":
                            ToolsFunctions.SetBtnText(lifeBtn.gameObject, count.ToString());
                            break;

                        case "update_goldCoin":
                            ToolsFunctions.SetBtnText(coinBtn.gameObject, count.ToString());
                            break;
                        case "update_lifeCountDown":
                            if (lifeCountDown == null)
                            {
                                return;
                            }
                            // The countdown row is shown only while the countdown is zero or more
                            // and the LifeInfoPanel window is not active. Its text is the seconds
                            // value formatted by SecondToHour.
                            ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown >= 0 && !TSingleton<UIManager>.Singleton.GetWindowActive("Prefabs/UI/Main/LifeInfoPanel"));
                            lifeCountDown.text = ToolsFunctions.SecondToHour(GameData.lifeData.MylifeResData.lifeCountDown, true);
                            break;
                    }
                };
        }

        public override void Show(object param)
        {
            // All six buttons start hidden so a previous Show's layout does not carry over, and
            // InitUI then turns on only the requested ones.
            ToolsFunctions.SetActive(coinBtn.gameObject, false);
            ToolsFunctions.SetActive(lifeBtn.gameObject, false);
            ToolsFunctions.SetActive(cardBtn.gameObject, false);

            ToolsFunctions.SetActive(ruleBtn.gameObject, false);
            ToolsFunctions.SetActive(backBtn.gameObject, false);
            ToolsFunctions.SetActive(starBtn.gameObject, false);

            // Moving to the last sibling draws the bar above the other children of the same
            // parent.
            cachedTransform.SetAsLastSibling();
            base.Show(param);
            AddUIClickListener(starBtn, OnStarClick);
            AddUIClickListener(coinBtn, OnCoinClick);
            AddUIClickListener(lifeBtn, OnLifeClick);
            AddUIClickListener(cardBtn, OnCardClick);
            AddUIClickListener(ruleBtn, OnRuleClick);
            AddUIClickListener(backBtn, OnBackClick);
            titleBarParam = param as TitleBarParam;
            // A press shows the tooltip at the button with its description, and a release hides
            // it. These lambdas are added on every Show and removed by RemoveAllListeners in Hide.
            coinBtn.onDown.AddListener((PointerEventData eventData) => { this.ShowTips(coinBtn.transform, "<color=#E69800FF>图灵币：</color>通过冒险闯关获得，用于购买关卡教程等。关卡教程在闯关中查看"); });
            coinBtn.onUp.AddListener((PointerEventData eventData) => { this.HidewTips(); });
            starBtn.onDown.AddListener((PointerEventData eventData) => { this.ShowTips(starBtn.transform, "<color=#E69800FF>星星：</color>通过冒险闯关获得，用于关卡解锁、能力评分等"); });
            starBtn.onUp.AddListener((PointerEventData eventData) => { this.HidewTips(); });
            cardBtn.onDown.AddListener((PointerEventData eventData) => { this.ShowTips(cardBtn.transform, "<color=#E69800FF>学习卡：</color>通过节日活动获得，用于兑换生命值与关卡教程"); });
            cardBtn.onUp.AddListener((PointerEventData eventData) => { this.HidewTips(); });


            // Without a TitleBarParam, every button stays hidden and the countdown visibility is
            // left unchanged.
            if (titleBarParam == null)
            {
                return;
            }
            
            // Here the countdown row needs a strictly positive value, while the message handler
            // also accepts zero.
            ToolsFunctions.SetActive(lifeCountDown.transform.parent.gameObject, GameData.lifeData.MylifeResData.lifeCountDown > 0);
            titleType = titleBarParam.NeedType;
            InitUI();
        }

        /// <summary>
        /// Walks the single bits from 0x20 down to 0x01, six steps in all, masking each with
        /// titleType. The masked value is either 0 or that bit, and the switch matches it against
        /// the enum members. For example, titleType 0x05 yields 0, 0, 0, 4, 0, 1, so only the
        /// members equal to 4 and 1 are shown.
        /// </summary>
        private void InitUI()
        {
            // Because the value is shifted before the first test, 0x40 itself is never checked.
            uint count = 0x40;
            for (count = count >> 1; count > 0; count = count >> 1)
            {
                switch ((UITITLEBARTYPE)(count & (uint)titleType))
                {
                    case UITITLEBARTYPE.COIN:
                        ToolsFunctions.SetBtnText(coinBtn.gameObject, GameData.growthNumData.GoldCoins.ToString());
                        ToolsFunctions.SetActive(coinBtn.gameObject, true);
                        break;
                    case UITITLEBARTYPE.LIFECOUNT:
                        ToolsFunctions.SetBtnText(lifeBtn.gameObject, GameData.growthNumData.LifeCount.ToString());
                        ToolsFunctions.SetActive(lifeBtn.gameObject, true);
                        break;
                    case UITITLEBARTYPE.LEARNINGCARD:
                        ToolsFunctions.SetBtnText(cardBtn.gameObject, GameData.growthNumData.LearningCard.ToString());
                        ToolsFunctions.SetActive(cardBtn.gameObject, true);
                        break;
                    case UITITLEBARTYPE.RULE:
                        ToolsFunctions.SetActive(ruleBtn.gameObject, true);
                        break;
                    case UITITLEBARTYPE.BACK:
                        ToolsFunctions.SetActive(backBtn.gameObject, true);
                        break;
                    case UITITLEBARTYPE.STAR:
                        ToolsFunctions.SetBtnText(starBtn.gameObject, GameData.mapData.GetAllStarScenceCount().ToString());
                        ToolsFunctions.SetActive(starBtn.gameObject, true);
                        break;
                }

            }

        }

        /// <summary>
        /// Clears the countdown text whenever the component is disabled, so an old time is not
        /// shown on the next enable.
        /// </summary>
        public void OnDisable()
        {
            lifeCountDown.text = "";
        }

        /// <summary>
        /// Mirrors the listener setup in Show. RemoveAllListeners also drops any other press or
        /// release listeners on those three buttons.
        /// </summary>
        public override void Hide()
        {
            RemoveUIClickListener(starBtn, OnStarClick);
            RemoveUIClickListener(coinBtn, OnCoinClick);
            RemoveUIClickListener(lifeBtn, OnLifeClick);
            RemoveUIClickListener(cardBtn, OnCardClick);
            RemoveUIClickListener(ruleBtn, OnRuleClick);
            RemoveUIClickListener(backBtn, OnBackClick);
            coinBtn.onDown.RemoveAllListeners();
            coinBtn.onUp.RemoveAllListeners();
            starBtn.onDown.RemoveAllListeners();
            starBtn.onUp.RemoveAllListeners();
            cardBtn.onDown.RemoveAllListeners();
            cardBtn.onUp.RemoveAllListeners();
            base.Hide();
        }

        public void OnCoinClick()
        {
            // Uses the titleBarParam stored by Show. Only MAINHUD and MAINMAP record an event; any
            // other origin records nothing.
            switch (titleBarParam.FromUI)
            {
                case UIBACKTYPE.MAINHUD:
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_GOLD_CLICK);
                    break;
                case UIBACKTYPE.MAINMAP:
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_GOLD_CLICK);
                    break;
            }
        }

        public void OnLifeClick()
        {
            switch (titleBarParam.FromUI)
            {
                case UIBACKTYPE.MAINHUD:
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_LIFE_CLICK);
                    break;
                case UIBACKTYPE.MAINMAP:
                    DataRecord.RecordToUmeng(DATA_RECORD_TYPE.CODE_ADVENTURE_LIFE_CLICK);
                    break;
            }


            // The life task request is sent whatever the origin.
            TSingleton<CommonNetRequest>.Singleton.REQLifeTaskInfo();
        }

        public void OnCardClick()
        {
        }

        public void OnStarClick()
        {
        }

        public void OnRuleClick()
        {
            UIManager.ShowWindow("Prefabs/UI/Main/RuleTipsPanel");
        }

        /// <summary>
        /// Sends back the nearest WWindow up the hierarchy from this bar.
        /// </summary>
        public void OnBackClick()
        {
            var back = base.GetComponentInParent<WWindow>();
            if (back != null)
            {
                back.ToBack();
            }
        }

        /// <summary>
        /// The tooltip is created on first use, then moved under whichever button was pressed.
        /// </summary>
        public void ShowTips(Transform RootTrans, string des)
        {
            if (tipsPrefab==null)
            {
                tipsPrefab = TSingleton<RPrefab>.Singleton.Load("Prefabs/UI/Main/PlayerInfo/UITitleBarTipsPanel");
                tipsPrefab = TSingleton<RPrefab>.Singleton.Instantiate(tipsPrefab, RootTrans);
            }
            tipsPrefab.transform.parent = RootTrans;
            // The tooltip is placed at a fixed world-space offset from the button's position.
            tipsPrefab.transform.position = new Vector3(-1.53f, -1.10f, 0)+ RootTrans.position;
            ToolsFunctions.SetActive(tipsPrefab,true);
            // The description is written into the first Text found under the tooltip.
            tipsPrefab.GetComponentInChildren<Text>().text = des;
        }

        public void HidewTips()
        {
            ToolsFunctions.SetActive(tipsPrefab, false);
        }
    }
}
