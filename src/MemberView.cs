/*
 * Shows the membership panel. Create queues it through QueueActionManager, and the prefab is
 * loaded under TopCanvas only when that queue action runs. Setup turns on the screen mask, finds
 * the buttons by child path, wires their listeners, and calls RefreshPanel. RefreshPanel shows the
 * subscribe node or the subscribed node depending on Main.Instance.IsMember, and fills in the
 * reward texts from vipConfig. Every exit goes through OnCloseBtnClick, which turns the mask off,
 * destroys the panel and advances the queue.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;


public class MemberView : MonoBehaviour {

    private Button buyBtn;
    private Button closeBtn;
    private Button linkBtn;

    private Transform notObtain;
    private Transform obtained;

    public static void Create() {
        QueueActionManager.AddAction("MemberView", () => {
            Framework.ResourcesLoadBridge.LoadPrefab("UIPrefabs/MemberUI/MemberView", (prefab, objs) => {
                if (prefab) {
                    prefab.transform.SetParent(Main.Instance.TopCanvas.transform, false);
                    MemberView instance = prefab.GetComponent<MemberView>();
                    if (!instance) {
                        instance = prefab.gameObject.AddComponent<MemberView>();
                    }
                    instance.Setup();
                }
            });
        });
    }

    public void Setup() {
        MaskUIManager.Instance.EnableMask(0.5f);
        // These child paths must match the prefab hierarchy; Find returns null for any path that
        // is not present.
        buyBtn = transform.Find("SubscribeNode/BuyBtn").GetComponent<Button>();
        closeBtn = transform.Find("CloseBtn").GetComponent<Button>();
        linkBtn = transform.Find("SubscribeNode/ScrollView/Viewport/BottomText/Link").GetComponent<Button>();
        buyBtn.onClick.AddListener(BuyMember);
        closeBtn.onClick.AddListener(OnCloseBtnClick);
        linkBtn.onClick.AddListener(OnLinkClick);
        RefreshPanel();
        // Paired with SetTopPartToMainParent in OnCloseBtnClick.
        Main.Instance.GamingUIView.SetTopPartToTopParent();
    }

    private void RefreshPanel() {
        Player.VipConfig config = Main.Instance.GamePlayer.vipConfig;
        Transform buyPanel = transform.Find("SubscribeNode");
        Transform successPanel = transform.Find("HadSubscribeNode");
        if (Main.Instance.IsMember) {
            buyPanel.gameObject.SetActive(false);
            successPanel.gameObject.SetActive(true);
            // The speed bonus is stored as a fraction, so 0.25 is shown as "+25%".
            successPanel.Find("ShowRewardGroup/Reward1/Text").GetComponent<Text>().text = "+" + (config.addSpeedPercent * 100).ToString() + "%";
            successPanel.Find("ShowRewardGroup/Reward2/Text").GetComponent<Text>().text = "+" + config.addParkingNum;
            successPanel.Find("ShowRewardGroup/Reward3/Text").GetComponent<Text>().text = "+" + config.addDriveNum;
            successPanel.Find("notObtain/GetRuby/txt").GetComponent<Text>().text = "+" + config.dailyRubyAward;
            notObtain = successPanel.Find("notObtain");
            obtained = successPanel.Find("obtained");
            successPanel.Find("notObtain/GetBtn").GetComponent<Button>().onClick.AddListener(OnGetBtnClick);
            // 领奖
            if (Main.Instance.isObtainMemberDailyAward) {
                notObtain.gameObject.SetActive(false);
                obtained.gameObject.SetActive(true);              
            }
            else {
                notObtain.gameObject.SetActive(true);
                obtained.gameObject.SetActive(false);
            }
        }
        else {
            buyPanel.gameObject.SetActive(true);
            successPanel.gameObject.SetActive(false);
            buyPanel.Find("Reward1/Text2").GetComponent<Text>().text = "+" + (config.addSpeedPercent * 100).ToString() + "%";
            buyPanel.Find("Reward2/Text2").GetComponent<Text>().text = "+" + config.addParkingNum;
            buyPanel.Find("Reward3/Text2").GetComponent<Text>().text = "+" + config.addDriveNum;
            buyPanel.Find("MiddleNode/GetRuby/txt3").GetComponent<Text>().text = "+" + config.dailyRubyAward;
        }
    }
    
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    private void BuyMember() {
        if (SDKManager.HasInstance) {
            // The second callback is empty, so a failed or cancelled purchase leaves the panel
            // open.
            SDKManager.Instance.RequestBuyMember(() => {
                BuyMemberSuccess();
            }, () => {
            });
        }
        else {
            // With no SDK instance the purchase counts as successful straight away.
            BuyMemberSuccess();
        }
    }

    private void OnGetBtnClick() {
        // Guards against claiming the daily award a second time.
        if (!Main.Instance.isObtainMemberDailyAward) {
            GetRubySucces();
        }
    }
    // 领取钻石
    private void GetRubySucces() {
        Main.Instance.isObtainMemberDailyAward = true;
        // Stores the UTC day of the year together with the claim flag.
        Main.Instance.GamePlayer.obtainMemberDailyAwardDay = DateTime.UtcNow.DayOfYear;
        GetView.Create(QueueType.Normal, GetShowType.Ruby, Main.Instance.GamePlayer.vipConfig.dailyRubyAward);
        notObtain.gameObject.SetActive(false);
        obtained.gameObject.SetActive(true);
        // Closing here hands control to the next queued action, which can be the reward view
        // created just above.
        OnCloseBtnClick();
    }

    private void BuyMemberSuccess() {
        OnCloseBtnClick();
        // GetView is queued with the Vip type and an amount of 1 after the panel starts closing.
        GetView.Create(QueueType.Normal, GetShowType.Vip, 1);

        Main.Instance.GamingUIView.CarGrid.gridAddBtn.transform.Find("GridAddimage").GetComponent<Button>().enabled = false;
    }

    private void OnCloseBtnClick() {
        MaskUIManager.Instance.DisableMask(0.5f);
        // Destroy takes effect at the end of the frame, so the lines after it still run on this
        // panel.
        Destroy(gameObject);
        // Starts the next queued UI action, such as the next popup.
        QueueActionManager.Next();
        Main.Instance.GamingUIView.SetTopPartToMainParent();
    }

    private void OnLinkClick() {
        Application.OpenURL("https://www.studio.example/appprivacypolicy.html");
    }

}
