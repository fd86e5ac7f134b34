/*
 * Drives one row of the achievement list. InitDataPanel fills the row from an AchievementData
 * record and, depending on the content type, subscribes to the message that updates its progress.
 * Progress messages carry a bool: false counts one more event and saves the counter, while true
 * redraws the bar, the claim button and the reward amount. Clicking the claim button marks this
 * row and opens the ad tips panel. Every row receives each ACHIEVEMENT_GET_REWARD message, but
 * only the marked row pays out, raises its target or saves itself as done. Counters and targets
 * live on ControlCenter and are saved through ToolsManager.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour {
    private Text content;
    private Image rewardIcon;
    private Text rewardNum;
    private Button getReward;
    private Transform progressBg;
    private Image progress;
    private Text curProgress;
    private Text tolProgress;

    private string id;
    public string Id {
        get {
            return id;
        }
        set {
            id = value;
        }
    }

    /// <summary>
    /// Applied by InitDataPanel through SetSiblingIndex, so a lower depth places the row earlier
    /// among its siblings.
    /// </summary>
    private int depth;
    public int Depth {
        get {
            return depth;
        }
        set {
            depth = value;
        }
    }

    /// <summary>
    /// Only the high-metres check reads tolNum; the counter types take their targets from
    /// ControlCenter instead.
    /// </summary>
    private int tolNum;
    /// <summary>
    /// Reward type and amount go to the ad tips panel as strings when the row is claimed; the
    /// counter types recompute num on every redraw.
    /// </summary>
    private int rewardType;
    private int num;
    /// <summary>
    /// Stays -1 until InitDataPanel runs, so OnDestroy on a row that was never initialised matches
    /// no case and removes only the reward listener.
    /// </summary>
    private int contentType = -1;
    /// <summary>
    /// Set by a claim click and cleared after the next ACHIEVEMENT_GET_REWARD message, so only the
    /// clicked row reacts to that shared message.
    /// </summary>
    private bool isGetReward;

    private void Awake() {
        content = transform.Find("Content").GetComponent<Text>();
        rewardIcon = transform.Find("RewardIcon").GetComponent<Image>();
        rewardNum = transform.Find("RewardNum").GetComponent<Text>();
        getReward = transform.Find("GetReward").GetComponent<Button>();
        progressBg = transform.Find("ProgressBg");
        progress = progressBg.Find("Progress").GetComponent<Image>();
        curProgress = progressBg.Find("Rate/Cur").GetComponent<Text>();
        tolProgress = progressBg.Find("Rate/Total").GetComponent<Text>();

        // Every row subscribes to the reward message here, before its type is known; isGetReward
        // decides which row acts on it.
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_GET_REWARD, OnGetRewardMsg);
    }

    private void Start() {
        getReward.onClick.AddListener(OnGetRewardClick);
    }

    private void OnDestroy() {
        // Removes the reward listener that Awake added and the progress listener that
        // InitDataPanel added for this content type.
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_GET_REWARD, OnGetRewardMsg);
        switch (contentType) {
            case (int)AchievementContentType.HIGH_METRES:
                MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_HIGH_METRES, OnFlushHighMetresMsg);
                break;
            case (int)AchievementContentType.REWARD_NUM:
                MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_REWARD_NUM, OnFlushRewardNumMsg);
                break;
            case (int)AchievementContentType.AD:
                MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_AD_NUM, OnFlushADNumMsg);
                break;
            case (int)AchievementContentType.GAME_NUM:
                MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_GAME_NUM, OnFlushGameNumMsg);
                break;
            case (int)AchievementContentType.GET_CUCUMBER:
                MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_CUCUMENT, OnGetCucumentMsg);
                break;
        }
    }

    public void InitDataPanel(AchievementData data) {
        id = data.id;
        depth = data.depth;
        rewardType = data.rewardIcon;
        rewardIcon.sprite = ControlCenter.GetInstance().assetMananger.GetRewardIcon(data.rewardIcon);
        num = data.rewardNum;
        rewardNum.text = data.rewardNum.ToString();
        content.text = data.content;
        // Hidden by default; types that are claimable from the start switch it back on below.
        getReward.gameObject.SetActive(false);
        tolNum = data.totalProgress;
        contentType = data.contentType;

        // Counter types only subscribe here; their bar and button stay as laid out until a refresh
        // message with true arrives.
        switch (contentType) {
            case (int)AchievementContentType.AD:
                MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_AD_NUM, OnFlushADNumMsg);
                break;
            case (int)AchievementContentType.GAME_NUM:
                MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_GAME_NUM, OnFlushGameNumMsg);
                break;
            case (int)AchievementContentType.REWARD_NUM:
                MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_REWARD_NUM, OnFlushRewardNumMsg);
                break;
            // High-metres rows show no bar and only wait for a record above tolNum.
            case (int)AchievementContentType.HIGH_METRES:
                progressBg.gameObject.SetActive(false);
                MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_HIGH_METRES, OnFlushHighMetresMsg);
                break;
            // Login rows are claimable at once.
            case (int)AchievementContentType.LOGIN_DAY:
                progressBg.gameObject.SetActive(false);
                getReward.gameObject.SetActive(true);
                break;
            case (int)AchievementContentType.GET_CUCUMBER:
                MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.ACHIEVEMENT_CUCUMENT, OnGetCucumentMsg);
                // The row is already claimable when the saved DayTotalTime is 2 or more. For
                // example, 3 shows the button, while 1 leaves it hidden until the
                // ACHIEVEMENT_CUCUMENT message arrives.
                int dayTotalTime = ToolsManager.LoadData<int>(Constant.PREFS_DAY_TOTAL_TIME);
                if (dayTotalTime >= 2) {
                    getReward.gameObject.SetActive(true);
                }
                progressBg.gameObject.SetActive(false);
                break;
        }

        transform.SetSiblingIndex(depth);
        // The row with id "0" stays hidden once DayLogin has been saved as 1, which is what
        // claiming a login row does.
        if (id == "0") {
            int login = ToolsManager.LoadData<int>(Constant.PREFS_DAY_LOGIN);
            if (login == 1) {
                gameObject.SetActive(false);
            }
        }
    }

    private void OnGetCucumentMsg(NotifyEvent evt) {
        getReward.gameObject.SetActive(true);
    }

    private void OnGetRewardClick() {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        // Reward type and amount are passed to the panel as two strings.
        string[] str = new string[2];
        str[0] = rewardType.ToString();
        str[1] = num.ToString();
        isGetReward = true;
        ControlCenter.GetInstance().uiAD.OnShowType(EnumADTipsType.Achievement, str);
    }

    private void OnGetRewardMsg(NotifyEvent evt) {
        if (isGetReward) {
            switch (contentType) {
                case (int)AchievementContentType.AD:
                    // Raising the target by 5 starts the next tier. The ad target is saved under
                    // the DisTotalNum key, and the refresh posted with true then redraws the bar
                    // against the new target and recomputes the reward.
                    ControlCenter.GetInstance().adTotalNum += Constant.AdStepNum;
                    ToolsManager.SaveData<int>(Constant.PREFS_AdTotalNum, ControlCenter.GetInstance().adTotalNum);
                    getReward.gameObject.SetActive(false);
                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_AD_NUM, this, true));
                    break;
                case (int)AchievementContentType.GAME_NUM:
                    // Raises the game target by one tier of 4, then refreshes with true so the bar
                    // and reward follow the new target.
                    ControlCenter.GetInstance().gameTotalNum += Constant.gameStepNum;
                    ToolsManager.SaveData<int>(Constant.PREFS_GAMETotal_NUM, ControlCenter.GetInstance().gameTotalNum);
                    getReward.gameObject.SetActive(false);
                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_GAME_NUM, this, true));
                    break;
                case (int)AchievementContentType.REWARD_NUM:
                    // Raises the reward-count target by one tier of 5, then refreshes with true so
                    // the bar and reward follow the new target.
                    ControlCenter.GetInstance().rewardTotalNum += Constant.rewardStepNum;
                    ToolsManager.SaveData<int>(Constant.PREFS_REWARD_Total_NUM, ControlCenter.GetInstance().rewardTotalNum);
                    getReward.gameObject.SetActive(false);
                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_REWARD_NUM, this, true));
                    break;
                case (int)AchievementContentType.HIGH_METRES:
                    OnSaveComplete();
                    break;
                case (int)AchievementContentType.LOGIN_DAY:
                    // Saving DayLogin as 1 also keeps the id "0" row hidden on later InitDataPanel
                    // calls.
                    ToolsManager.SaveData<int>(Constant.PREFS_DAY_LOGIN, 1);
                    gameObject.SetActive(false);
                    break;
                case (int)AchievementContentType.GET_CUCUMBER:
                    ControlCenter.GetInstance().uiFood.OnGetCucument();
                    OnSaveComplete();
                    break;
            }

            isGetReward = false;
        }
    }

    /// <summary>
    /// Appends this id to the saved Achievement string and then hides the row. For example, a
    /// stored "35" plus id "7" becomes "357".
    /// </summary>
    private void OnSaveComplete() {
        string str = ToolsManager.LoadData<string>(Constant.PREFS_ACHIEVEMENT);
        // A missing key is treated as an empty string.
        if (str == null) {
            str = string.Empty;
        }
        ToolsManager.SaveData<string>(Constant.PREFS_ACHIEVEMENT, str + id);
        gameObject.SetActive(false);
    }

    private void OnFlushADNumMsg(NotifyEvent evt) {
        // Argument 0 is the bool: true redraws the row, false counts one more watched ad.
        bool b = (bool)evt.arguments[0];
        int totalAd = ControlCenter.GetInstance().adTotalNum;
        int ad = ControlCenter.GetInstance().adNum;
        // With no ads counted, the target resets to the first tier of 5 and is saved.
        if (ad == 0) {
            totalAd = Constant.AdStepNum;
            ControlCenter.GetInstance().adTotalNum = Constant.AdStepNum;
            ToolsManager.SaveData<int>(Constant.PREFS_AdTotalNum, ControlCenter.GetInstance().adTotalNum);
        }
        if (b) {
            // Below the target the bar shows the fraction, e.g. 3 of 5 fills 0.6. At or above the
            // target the bar hides and the claim button appears.
            if (ad < totalAd) {
                OnProgressCtrl(true, ad, totalAd);
            } else {
                OnProgressCtrl(false);
                getReward.gameObject.SetActive(true);
            }
            // The reward grows by 20 for each tier above the first, capped at ten steps. A target
            // of 15 gives n = 2 and a reward of 140; a target of 55 or more gives 300.
            int n = totalAd / Constant.AdStepNum - 1;
            if (n >= Constant.AdMaxStep) {
                n = Constant.AdMaxStep;
            }
            num = Constant.AdStartGold + Constant.AdStepGold * n;
            rewardNum.text = num.ToString();
        } else {
            ControlCenter.GetInstance().adNum++;
            ToolsManager.SaveData<int>(Constant.PREFS_AD_NUM, ControlCenter.GetInstance().adNum);
        }
    }

    private void OnFlushGameNumMsg(NotifyEvent evt) {
        bool b = (bool)evt.arguments[0];
        int totalAd = ControlCenter.GetInstance().gameTotalNum;
        int ad = ControlCenter.GetInstance().gameNum;
        // Same flow as the ad counter, but with tiers of 4; no games counted resets the target to
        // 4.
        if (ad == 0) {
            totalAd = Constant.gameStepNum;
            ControlCenter.GetInstance().gameTotalNum = Constant.gameStepNum;
            ToolsManager.SaveData<int>(Constant.PREFS_GAMETotal_NUM, ControlCenter.GetInstance().gameTotalNum);
        }
        if (b) {
            if (ad < totalAd) {
                OnProgressCtrl(true, ad, totalAd);
            } else {
                OnProgressCtrl(false);
                getReward.gameObject.SetActive(true);
            }
            // A target of 8 gives n = 1 and a reward of 50. The cap of six steps is reached at
            // target 28, topping out at 150.
            int n = totalAd / Constant.gameStepNum - 1;
            if (n >= Constant.gameMaxStep) {
                n = Constant.gameMaxStep;
            }
            num = Constant.gameStartGold + Constant.gameStepGold * n;
            rewardNum.text = num.ToString();
        } else {
            ControlCenter.GetInstance().gameNum++;
            ToolsManager.SaveData<int>(Constant.PREFS_GAME_NUM, ControlCenter.GetInstance().gameNum);
        }
    }

    private void OnFlushRewardNumMsg(NotifyEvent evt) {
        bool b = (bool)evt.arguments[0];
        int total = ControlCenter.GetInstance().rewardTotalNum;
        int count = ControlCenter.GetInstance().rewardCount;
        // With no rewards counted, the target restarts at 5 and is saved.
        if (count == 0) {
            total = Constant.rewardStepNum;
            ControlCenter.GetInstance().rewardTotalNum = Constant.rewardStepNum;
            ToolsManager.SaveData<int>(Constant.PREFS_REWARD_Total_NUM, ControlCenter.GetInstance().rewardTotalNum);
        }
        if (b) {           
            if (count < total) {
                OnProgressCtrl(true, count, total);
            } else {
                OnProgressCtrl(false);
                getReward.gameObject.SetActive(true);
            }
            // A target of 10 gives n = 1 and a reward of 70. From target 55 upward the reward
            // stays at 250.
            int n = total / Constant.rewardStepNum - 1;
            if (n >= Constant.rewardMaxStep) {
                n = Constant.rewardMaxStep;
            }
            num = Constant.rewardStartGold + Constant.rewardStepGold * n;
            rewardNum.text = num.ToString();
        } else {
            ControlCenter.GetInstance().rewardCount++;
            ToolsManager.SaveData<int>("RewardCount", ControlCenter.GetInstance().rewardCount);
        }
    }

    private void OnFlushHighMetresMsg(NotifyEvent evt) {
        int highMetres = ControlCenter.GetInstance().higtMetres;
        // The comparison is strict, so a record equal to tolNum does not qualify. Once the record
        // qualifies the listener is dropped, and the button stays shown with no further checks.
        if (highMetres > tolNum) {
            getReward.gameObject.SetActive(true);
            MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.ACHIEVEMENT_HIGH_METRES, OnFlushHighMetresMsg);
        }
    }

    /// <summary>
    /// The hide call never reads count or total, so the defaults are only placeholders. When shown,
    /// the fill is count over total as a float, e.g. 2 of 4 gives 0.5.
    /// </summary>
    private void OnProgressCtrl(bool isShow, int count = 0, int total = 1) {
        progressBg.gameObject.SetActive(isShow);
        if (isShow) {
            progress.fillAmount = count / (float)total;
            curProgress.text = count.ToString();
            tolProgress.text = total.ToString();
        }
    }
}
