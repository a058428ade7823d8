/*
 * Builds the works collection home screen from four server requests: a banner list, a recommended
 * list, a most-liked rank list and a newest list. Show sends the banner and recommended requests
 * at once and defers the rank and newest requests by one coroutine step. Each request's callback
 * reads its result from GameData.DIYClassData. For every entry it starts another deferred step
 * that activates a fixed prefab slot and binds it to a WCNewWorksBaseItem. Title buttons refresh
 * the recommended list or open DIYWorksCollectionWindowMore with a TypeData that picks which list
 * to show.
 */
using System.Collections.Generic;
using Client.UI;
using UnityEngine;

namespace Client
{
/// <summary>
/// Parameter handed to DIYWorksCollectionWindowMore: the list type to show and its display title.
/// </summary>
public class TypeData {
    public string name;
    public DIYWCTYPE dIYWCTYPE;
}
public class DIYWorksCollectionWindow : WWindow
{
    private GameObject m_WCBannerPanel;
    List<Client.Framework.WorkInfoData> m_RecommendedListData = new List<Client.Framework.WorkInfoData>();
    List<Client.Framework.WorkInfoData> m_RankListData = new List<Client.Framework.WorkInfoData>();
    List<Client.Framework.WorkInfoData> m_NewProListData = new List<Client.Framework.WorkInfoData>();
    private WCBannerPanel _wCBannerPanel;
    private Transform m_WCRecommendedPanel;
    private Transform m_WCNewProPanel;
    private Transform m_WCRankPanel;
    private UIButtonExtension m_UpdateRecommendedPanel;
    private UIButtonExtension m_UpdateNewProPanel;
    private UIButtonExtension m_UpdateRankPanel;
    private UIButtonExtension returnBtn;
    List<GameObject> m_WCRecommendedGos = new List<GameObject>();
    /// <summary>
    /// Creates the banner wrapper on first access from the object found in Init, so it must not be
    /// read before Init has run.
    /// </summary>
    public WCBannerPanel wCBannerPanel {
        get {
            if (_wCBannerPanel == null) {
                _wCBannerPanel = WObject.Create<WCBannerPanel>(m_WCBannerPanel);
            }
            return _wCBannerPanel;
        }
    }
    protected override void Init()
    {
        base.Init();
        m_WCBannerPanel =  transform.Find("parents/Scroll View/Viewport/Content/WCBannerPanel").gameObject;
        m_UpdateRecommendedPanel = transform.Find("parents/Scroll View/Viewport/Content/WCRecommendedPanel/Title/Image").gameObject.GetComponent<UIButtonExtension>();
        // Clearing listeners before adding one keeps a single handler per button even if Init runs
        // more than once.
        m_UpdateRecommendedPanel.onClick.RemoveAllListeners();
        m_UpdateRecommendedPanel.onClick.AddListener(OnUpdateRecommandClick);
        m_UpdateNewProPanel = transform.Find("parents/Scroll View/Viewport/Content/WCNewProPanel/Title/Image").gameObject.GetComponent<UIButtonExtension>();
        m_UpdateNewProPanel.onClick.RemoveAllListeners();
        m_UpdateNewProPanel.onClick.AddListener(OnUpdateNewProClick);
        m_UpdateRankPanel = transform.Find("parents/Scroll View/Viewport/Content/WCRankPanel/Title/Image").gameObject.GetComponent<UIButtonExtension>();
        m_UpdateRankPanel.onClick.RemoveAllListeners();
        m_UpdateRankPanel.onClick.AddListener(OnUpdateRankClick);
        m_WCRecommendedPanel = transform.Find("parents/Scroll View/Viewport/Content/WCRecommendedPanel/Recommend");
        m_WCRankPanel = transform.Find("parents/Scroll View/Viewport/Content/WCRankPanel/Rank");
        m_WCNewProPanel = transform.Find("parents/Scroll View/Viewport/Content/WCNewProPanel/NewPro");
        returnBtn = transform.Find("parents/closeBtn").GetComponent<UIButtonExtension>();
        returnBtn.onClick.RemoveAllListeners();
        returnBtn.onClick.AddListener(OnCloseClick);
        // The recommended section has three slots, ItemPrefab0 to ItemPrefab2, looked up by
        // position in this list. They start hidden so unused slots stay invisible until data
        // arrives.
        m_WCRecommendedGos.Add(m_WCRecommendedPanel.Find("ItemPrefab0").gameObject);
        m_WCRecommendedGos.Add(m_WCRecommendedPanel.Find("ItemPrefab1").gameObject);
        m_WCRecommendedGos.Add(m_WCRecommendedPanel.Find("ItemPrefab2").gameObject);
        foreach (var item in m_WCRecommendedGos)
        {
            item.SetActive(false);
        }
    }
    public override void Show()
    {
        base.Show();
        ReqConfigData();
        // Asks for up to three recommended works with random selection on. After a one-step delay,
        // the rank and newest lists each ask for four works starting from row 0.
        ReqPopularList(3, 1);
        StartCoroutine(SetSubstepLoad(() => {
            ReqRankList(4, 0);
            ReqTopNewList(4, 0);
        }));
    }

    public override void Hide()
    {
        base.Hide();
    }
    /// <summary>
    /// 请求推荐作品列表
    /// </summary>
    /// <param name="number">最大数量</param>
    /// <param name="isRandom">1:开启随机加载</param>
    private void ReqPopularList(int number, int isRandom)
    {
        // The callback reads the result from GameData.DIYClassData and replaces the field's list;
        // an empty or missing result returns early and leaves the slots as they were.
        TSingleton<CommonNetRequest>.Singleton.ReqPopularListData(number, isRandom, ()=> {
            m_RecommendedListData = GameData.DIYClassData.PopularListData;
            if (m_RecommendedListData == null || m_RecommendedListData.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_RecommendedListData.Count; i++)
            {
                // Copying i into index gives each deferred lambda its own value; capturing i
                // directly would make every lambda see the loop's final count.
                var index = i;
                StartCoroutine(SetSubstepLoad(()=> {
                    m_WCRecommendedGos[index].SetActive(true);
                    var m_WCNewWorksBaseItem = WObject.Create<WCNewWorksBaseItem>(m_WCRecommendedGos[index]);
                    m_WCNewWorksBaseItem.SetItemData(m_RecommendedListData[index]);
                }));
            }
        });
    }
    /// <summary>
    /// 逻辑分步处理，不然不同浏览器的代码卡问题
    /// </summary>
    System.Collections.IEnumerator SetSubstepLoad(System.Action action)
    {
        // Yielding a plain value suspends the coroutine until a later frame, so the action runs
        // outside the current frame and heavy UI setup is spread across frames.
        yield return 2;
        action?.Invoke();
    }
    /// <summary>
    /// 请求NewPro作品列表
    /// </summary>
    private void ReqTopNewList(int num, int lastRow)
    {
        TSingleton<CommonNetRequest>.Singleton.ReqTopNewListData(num, lastRow, () => {
            m_NewProListData = GameData.DIYClassData.TopNewListData;
            if (m_NewProListData == null || m_NewProListData.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_NewProListData.Count; i++)
            {
                var index = i;
                StartCoroutine(SetSubstepLoad(() =>
                {
                    // Slots are found by name from the position, e.g. index 2 finds ItemPrefab2,
                    // so the NewPro panel needs a child for each returned entry.
                    var item = m_WCNewProPanel.Find("ItemPrefab" + index).gameObject;
                    item.SetActive(true);
                    var m_WCNewWorksBaseItem = WObject.Create<WCNewWorksBaseItem>(item);
                    m_WCNewWorksBaseItem.SetItemData(m_NewProListData[index]);
                }));
            }
        });
    }
    /// <summary>
    /// 请求点赞作品列表
    /// </summary>
    private void ReqRankList(int num, int lastRow)
    {
        TSingleton<CommonNetRequest>.Singleton.ReqTopPraiseRankListData(num, lastRow, () => {
            // Same flow as the newest list, but it fills the rank panel's slots from the
            // most-liked data.
            m_RankListData = GameData.DIYClassData.TopPraiseRankListData;
            if (m_RankListData == null || m_RankListData.Count == 0)
            {
                return;
            }
            for (int i = 0; i < m_RankListData.Count; i++)
            {
                var index = i;
                StartCoroutine(SetSubstepLoad(() =>
                {
                    var item = m_WCRankPanel.Find("ItemPrefab" + index).gameObject;
                    item.SetActive(true);
                    var m_WCNewWorksBaseItem = WObject.Create<WCNewWorksBaseItem>(item);
                    m_WCNewWorksBaseItem.SetItemData(m_RankListData[index]);
                }));
            }
        });
    }
    private void ReqConfigData()
    {
        TSingleton<CommonNetRequest>.Singleton.ReqWCBannerListData(() => {
            // Runs once the banner data arrives; the lazy property creates the panel wrapper on
            // first use.
            wCBannerPanel.SetData(GameData.DIYClassData.BannerData);
            wCBannerPanel.Show();
        });
    }
    /// <summary>
    /// 退出界面，回到首页
    /// </summary>
    public void OnCloseClick()
    {
        // Returns to the previous window, then replaces all background music with the main
        // background track.
        ToBack();
        SingletonMono<AudioManager>.Singleton.StopAllBgm();
        SingletonMono<AudioManager>.Singleton.Play(AUDIO_TYPE.GAME_START_MAIN_BG);
    }
    /// <summary>
    /// 刷新推荐数据
    /// </summary>
    public void OnUpdateRecommandClick()
    {
        ReqPopularList(3, 1);
    }
    /// <summary>
    /// 查看点赞作品排行榜
    /// </summary>
    public void OnUpdateRankClick()
    {
        var data = new TypeData();
        data.dIYWCTYPE = DIYWCTYPE.Rank;
        data.name = "点赞";
        // Stores the TypeData in this window's own parameter field before passing it on, replacing
        // the parameter this window was opened with.
        m_Param_ = data;
        TSingleton<Client.UI.UIManager>.Singleton.ShowWindow<DIYWorksCollectionWindowMore>("Prefabs/UI/Main/DIYClass/DIYWorksCollectionWindowMore", m_Param_);
    }
    /// <summary>
    /// 查看新品作品排行榜
    /// </summary>
    public void OnUpdateNewProClick()
    {
        var data = new TypeData();
        data.dIYWCTYPE = DIYWCTYPE.NewPro;
        // Same as the rank click, but with the newest list type and its title.
        data.name = "新品";
        m_Param_ = data;
        TSingleton<Client.UI.UIManager>.Singleton.ShowWindow<DIYWorksCollectionWindowMore>("Prefabs/UI/Main/DIYClass/DIYWorksCollectionWindowMore", m_Param_);
    }
    /// <summary>
    /// 返回键同关闭
    /// </summary>
    public override bool OnEscPress()
    {
        // The Esc key takes the same path as the close button, including the music change.
        OnCloseClick();
        return false;
    }
}
}
