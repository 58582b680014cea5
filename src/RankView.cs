/*
 * Builds a leaderboard popup that places the player among generated rivals. CreateRankView loads
 * the prefab and calls Setup at once. Setup finds the child nodes, wires the buttons, rolls a
 * random rank near playerRank and turns the mask on. Start runs later and picks one of three
 * screens: offline, a first-entry prompt, or the filled board, which JoinRank also builds from the
 * prompt. InitRank may replace myRank before InitSelf and InitAchievement show it, so that order
 * matters. Update keeps the pinned self bar in step with the scrolled self row, and OnClose turns
 * the mask off.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One rival entry in GamePlayer.rankDatas; gold is a base value that InitRank scales by elapsed
/// time before comparing or showing it.
/// </summary>
[System.Serializable]
public class RankData
{
    /// <summary>
    /// 昵称
    /// </summary>
    public string name;
    /// <summary>
    /// 金钱总数
    /// </summary>
    public double gold;
}

public class RankView : MonoBehaviour
{
    #region member
    private GameObject infoNode = null;
    private GameObject outLineNode = null;
    private GameObject firstEnterNode = null;
    private Transform rankContent = null;
    private Transform rankSelfItem = null;//从上往下滑动遇到的自己节点
    private Transform rankBottomSelfItem = null;//底部随滚动出现的自己节点
    private Button closeBtn = null;
    private Text topMyRankText = null;
    private Text selfRank = null;
    private Text selfDNA = null;
    /// <summary>
    /// 奖杯图片路径
    /// </summary>
    private string[] trophyPaths = new string[]
    {
        "Textures/public1@goldcup",
        "Textures/paihangbang@silver_cup",
        "Textures/paihangbang@coppe_cup"
    };
    /// <summary>
    /// 我的排名
    /// </summary>
    private int myRank = 0;
    #endregion

    /// <summary>
    /// Loads the rank prefab from the path in GameInfo, parents it under parent with its local
    /// layout kept, adds RankView if the prefab lacks one, and sets rankViewOpen, which OnClose
    /// clears again. If the load gives nothing, no view appears and the flag is left as it was.
    /// </summary>
    public static void CreateRankView(Transform parent)
    {
        ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().RankViewAssetPath, (prefab, objs) =>
        {
            if (prefab)
            {
                prefab.transform.SetParent(parent, false);
                RankView rankView = prefab.GetComponent<RankView>();
                Main.Instance.GamingUIView.rankViewOpen = true;
                if (!rankView)
                {
                    rankView = prefab.gameObject.AddComponent<RankView>();
                }
                // Setup runs here, before Unity calls Start on the new component, so the node
                // fields Start uses are already filled.
                rankView.Setup();
            }
        });
    }

    #region Unity lifecycle
    private void Awake()
    {

    }

    private void Start()
    {
        // Both connected kinds show the board; NotReachable and any other value fall through to
        // the offline node.
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // A player who has not joined yet sees the join prompt, whose button calls
                // JoinRank.
                if (!Main.Instance.GamePlayer.joinRank)
                {
                    infoNode.SetActive(false);
                    firstEnterNode.SetActive(true);
                }
                else
                {
                    // InitRank goes first because it may replace myRank with the place the player
                    // earns among the rivals.
                    InitRank();
                    InitSelf();
                    InitAchievement();
                }
                break;
            case NetworkReachability.NotReachable:
            default:
                infoNode.SetActive(false);
                outLineNode.SetActive(true);
                break;
        }
    }

    private void Update()
    {
        // Checked every frame so the bottom self bar follows scrolling.
        CheckSelfNodeShow();
    }
    #endregion

    #region member method
    public void Setup()
    {
        infoNode = transform.Find("InfoNode").gameObject;
        outLineNode = transform.Find("OutlineNode").gameObject;
        firstEnterNode = transform.Find("FirstEnterNode").gameObject;
        // Stays hidden until Start decides the player still needs to join.
        firstEnterNode.SetActive(false);
        rankContent = infoNode.transform.Find("ScrollView/Viewport/Content");
        rankBottomSelfItem = infoNode.transform.Find("SelfRank");
        topMyRankText = infoNode.transform.Find("AchievementNode/MyRankText").GetComponent<Text>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        selfRank = transform.Find("InfoNode/SelfRank/RankText").GetComponent<Text>();
        selfDNA = transform.Find("InfoNode/SelfRank/DNANode/CountText").GetComponent<Text>();
        closeBtn.onClick.AddListener(OnClose);
        firstEnterNode.transform.Find("Button").GetComponent<Button>().onClick.AddListener(JoinRank);
        // Random.Range with ints excludes the upper bound, so the offset is -55 to 47; with
        // playerRank 200 the rank starts between 145 and 247, and it is kept only if InitRank
        // never places the player among the rivals.
        myRank = Main.Instance.GamePlayer.playerRank + Random.Range(-55, 48);
        // Paired with DisableMask in OnClose.
        MaskUIManager.Instance.EnableMask(0.5f);
    }

    /// <summary>
    /// 更新最高排名
    /// </summary>
    private void InitAchievement()
    {
        topMyRankText.text = myRank.ToString();
    }

    /// <summary>
    /// 初始化自己的信息
    /// </summary>
    private void InitSelf()
    {
        selfRank.text = myRank.ToString();
        selfDNA.text = MoneyUnit.MoneyToStr((Main.Instance.GamePlayer.totalMoney));
    }

    /// <summary>
    /// 读取排行榜信息
    /// </summary>
    private void InitRank()
    {
        // 100 rows in all: when the player is inserted, one rival is dropped so the row count
        // stays 100.
        int rankNum = 100;
        //自己的排名显示和机器人的排名显示互相影响
        int isSelfShow = 0;
        bool isAddSelf = false;
        //填充排行榜数据，
        for (int i = 1; i <= rankNum; i++)
        {
            if (!isAddSelf)
            {
                // A rival's score is its base gold times the seconds since unlockRankTime times
                // 1.005; the player goes in at the first rival whose score totalMoney meets or
                // passes. Example: gold 1000 and 10 seconds give 10050, so totalMoney 12000 lands
                // at that row.
                if (Main.Instance.GamePlayer.totalMoney >= Main.Instance.GamePlayer.rankDatas[i - 1].gold * (System.DateTime.UtcNow - Main.Instance.GamePlayer.unlockRankTime).TotalSeconds * 1.005f)
                {
                    isAddSelf = true;
                    rankNum--;
                    // From here on isSelfShow moves every rival's shown rank down by one and
                    // lowers the trophy cut-off from 3 to 2.
                    isSelfShow = 1;
                    myRank = i;
                    ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().RankItemAssetPath, (prefab, objs) =>
                    {
                        if (prefab)
                        {
                            prefab.transform.SetParent(rankContent);
                            prefab.transform.localScale = Vector3.one;
                            prefab.transform.localPosition = Vector3.zero;
                            rankSelfItem = prefab.transform;
                            // The top three places get a cup sprite from trophyPaths instead of a
                            // number.
                            if (i <= 3)
                            {
                                //显示奖杯
                                prefab.transform.Find("RankText").gameObject.SetActive(false);
                                ResourcesLoadBridge.LoadSprite(trophyPaths[i - 1], (sp, obj) =>
                                {
                                    if (sp)
                                    {
                                        prefab.transform.Find("TrophyNode/Icon").GetComponent<Image>().sprite = sp;
                                    }
                                });
                            }
                            else
                            {
                                //显示排名数字
                                prefab.transform.Find("TrophyNode").gameObject.SetActive(false);
                                prefab.transform.Find("RankText").GetComponent<Text>().text = i.ToString();
                            }
                            //显示昵称
                            prefab.transform.Find("Name").GetComponent<Text>().text = Main.Instance.GamePlayer.playerName;
                            // White text marks the player's own row; the two background sprites
                            // loaded below do the same.
                            prefab.transform.Find("Name").GetComponent<Text>().color = Color.white;
                            prefab.transform.Find("DNANode/CountText").GetComponent<Text>().text = MoneyUnit.MoneyToStr(Main.Instance.GamePlayer.totalMoney);
                            ResourcesLoadBridge.LoadSprite("Textures/paihangbang@me_bg", (sp, obj) =>
                            {
                                if (sp)
                                {
                                    prefab.transform.Find("BG").GetComponent<Image>().sprite = sp;
                                }
                            });
                            ResourcesLoadBridge.LoadSprite("Textures/paihangbang@me_goldcoin_bg", (sp, obj) =>
                            {
                                if (sp)
                                {
                                    prefab.transform.Find("DNANode").GetComponent<Image>().sprite = sp;
                                }
                            });
                        }
                    });
                    // Stepping back means that, after the loop's i++, the next pass handles the
                    // same rival index as an ordinary row, one place lower. Example: with the
                    // player at i=5, rankDatas[4] shows as rank 6.
                    i--;
                    continue;
                }
            }
            ResourcesLoadBridge.LoadPrefab(Main.Instance.ConfigMgr.GetConfig<GameInfo>().RankItemAssetPath, (prefab, objs) =>
            {

                if (prefab)
                {
                    prefab.transform.SetParent(rankContent);
                    prefab.transform.localScale = Vector3.one;
                    prefab.transform.localPosition = Vector3.zero;
                    // Rivals before the player use i as their rank; rivals after it use i + 1.
                    // With the player at place 2, rival index 2 becomes place 3 and still gets the
                    // third cup, trophyPaths[2].
                    if (i <= 3 - isSelfShow)
                    {
                        //显示奖杯
                        prefab.transform.Find("RankText").gameObject.SetActive(false);
                        ResourcesLoadBridge.LoadSprite(trophyPaths[i + isSelfShow - 1], (sp, obj) =>
                        {
                            if (sp)
                            {
                                prefab.transform.Find("TrophyNode/Icon").GetComponent<Image>().sprite = sp;
                            }
                        });
                    }
                    else
                    {
                        //显示排名数字
                        prefab.transform.Find("TrophyNode").gameObject.SetActive(false);
                        prefab.transform.Find("RankText").GetComponent<Text>().text = (i + isSelfShow).ToString();
                    }
                    //显示昵称
                    prefab.transform.Find("Name").GetComponent<Text>().text = "Captain " + Main.Instance.GamePlayer.rankDatas[i - 1].name;
                    // Uses the same scaled score as the placement check, so the gold shown matches
                    // where the player was put.
                    prefab.transform.Find("DNANode/CountText").GetComponent<Text>().text = MoneyUnit.MoneyToStr(Main.Instance.GamePlayer.rankDatas[i - 1].gold * (System.DateTime.UtcNow - Main.Instance.GamePlayer.unlockRankTime).TotalSeconds * 1.005f);
                }
            });
        }
    }

    private void JoinRank()
    {
        // With the flag set, later opens go straight to the board in Start.
        Main.Instance.GamePlayer.joinRank = true;
        InitRank();
        InitSelf();
        InitAchievement();
        // infoNode may have been turned off by Start's join branch, so it is shown again here.
        infoNode.SetActive(true);
        firstEnterNode.SetActive(false);
    }

    /// <summary>
    /// 底部自己所在的节点显示判断
    /// </summary>
    private void CheckSelfNodeShow()
    {
        // When the player was not placed among the rivals there is no self row, and the bar keeps
        // whatever state it has.
        if (rankSelfItem != null)
        {
            // The bar hides once the self row is above the bar or less than 0.5 world units below
            // it. It shows while the row is scrolled further down.
            if (rankSelfItem.position.y + 0.5f > rankBottomSelfItem.position.y)
            {
                rankBottomSelfItem.gameObject.SetActive(false);
            }
            else
            {
                rankBottomSelfItem.gameObject.SetActive(true);
            }
        }
    }
    #endregion

    #region Signal Handle
    /// <summary>
    /// 关闭排行榜窗口
    /// </summary>
    public void OnClose()
    {
        // Turns off the mask that Setup enabled before the view is destroyed.
        MaskUIManager.Instance.DisableMask(0.5f);
        Destroy(gameObject);
        Main.Instance.GamingUIView.rankViewOpen = false;
    }
    #endregion
}
