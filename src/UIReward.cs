/*
 * Runs the timed gold reward panel: a per-second countdown through six rising intervals, after
 * which a click grants gold and starts the next interval. OnResetTime is the entry point: it
 * reloads progress, starts a fresh day when no day is stored, and calls OnInit, which restores or
 * seeds the step and seconds left and starts TimeCtrl every second. TimeCtrl shows and saves the
 * seconds left, and on expiry makes the reward claimable and starts the WordCtrl hints.
 * OnCheckTime runs each minute; once the calendar day has changed and the update hour is reached,
 * it resets daily progress and calls OnInit again. Progress is kept in ToolsManager keys and in
 * ControlCenter.rewardNum.
 */
using DG.Tweening;
using RalrilorNet;
using System;
using System.Collections;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

//左边的定时奖励面板
public class UIReward : MonoBehaviour
{
    public Transform selfTran;
    //是否能领奖
    private bool isGetReward;
    //定时奖时间
    private int[] rewardTime = new int[] { 60, 180, 300, 600, 1200, 1800 };
    /// <summary>
    /// Gold paid per claim, indexed by ControlCenter.rewardNum rather than curTimeIndex; both
    /// arrays hold six entries and both indexes are clamped to 5.
    /// </summary>
    private int[] GoldNumArray = new int[] { 50, 100, 150, 200, 250, 300 };
    //领奖按钮
    private Button getReward;
    private Text time;
    private Transform word;
    private Text content;
    private Transform rewardGold;
    private Text rewardGoldNum;
    /// <summary>
    /// Start position of the floating gold label; each claim's tween moves it up, so it is put back
    /// here before the next rise.
    /// </summary>
    private Vector3 resetPos = new Vector3();
    //当前计时时间
    private int curTimeIndex;//当前时间索引
    /// <summary>
    /// Seconds left in the current countdown; TimeCtrl saves it every tick so OnInit can resume it
    /// after a restart.
    /// </summary>
    private int curTimeNum;//保存当前时间多少秒
    /// <summary>
    /// When the loaded value is nonzero, OnInit restarts the current step at full length instead of
    /// resuming the saved seconds.
    /// </summary>
    private int isRewardFinish;//保存领取状态
    /// <summary>
    /// Day number, counted from DateTime.MinValue, of the last daily reset; OnCheckTime compares it
    /// with today.
    /// </summary>
    private int saveDay;
    private UnityArmatureComponent uacReward;
    /// <summary>
    /// Keeps repeated clicks from stacking more than one hint coroutine.
    /// </summary>
    private bool isClickReward;

    void Awake()
    {
        getReward = selfTran.GetComponent<Button>();
        time = selfTran.Find("Time").GetComponent<Text>();
        word = selfTran.Find("Word");
        content = word.Find("Content").GetComponent<Text>();
        rewardGold = selfTran.Find("RewardGold");
        rewardGoldNum = rewardGold.Find("Num").GetComponent<Text>();
        resetPos = rewardGold.localPosition;
        uacReward = selfTran.Find("RewardAnim").GetComponent<UnityArmatureComponent>();
        rewardGold.gameObject.SetActive(false);
    }

    void Start()
    {
        getReward.onClick.AddListener(OnGetRewardClick);
    }

    //播放领取动画
    void PlayAnim(RewardAnim anim)
    {
        if (anim == RewardAnim.Idel)
        {
            uacReward.animation.Play("普通状态");
        }
        else if (anim == RewardAnim.Action)
        {
            uacReward.animation.Play("可领取状态");
        }
    }


    /// <summary>
    /// Restores the countdown or seeds a fresh one. The presence of PREFS_TIME_INDEX marks a run in
    /// progress; OnResetTime and OnCheckTime clear that key to force step 0 with rewardNum 0.
    /// Callers cancel TimeCtrl first, because InvokeRepeating would otherwise run it twice per
    /// second.
    /// </summary>
    void OnInit()
    {
        if (ToolsManager.IsHaveKey(Constant.PREFS_TIME_INDEX))
        {
            isRewardFinish = ToolsManager.LoadData<int>(Constant.PREFS_REWARD_FINISH);
            curTimeIndex = ToolsManager.LoadData<int>(Constant.PREFS_TIME_INDEX);
            if (isRewardFinish != 0)
            {
                curTimeNum = rewardTime[curTimeIndex];
            }
            else
            {
                curTimeNum = ToolsManager.LoadData<int>(Constant.PREFS_TIME_NUM);
            }
        }
        else
        {
            curTimeIndex = 0;
            curTimeNum = rewardTime[0];
            ControlCenter.GetInstance().rewardNum = 0;
            ToolsManager.SaveData(Constant.PREFS_TIME_INDEX, curTimeIndex);
            ToolsManager.SaveData(Constant.PREFS_TIME_NUM, curTimeNum);
            ToolsManager.SaveData(Constant.PREFS_REWARD_NUM, ControlCenter.GetInstance().rewardNum);
        }
        PlayAnim(RewardAnim.Idel);
        word.gameObject.SetActive(false);
        InvokeRepeating("TimeCtrl", 0f, 1f);
    }

    //重置时间，在梦境页面显示时候调用
    public void OnResetTime()
    {
        // Reloads the claim count so gold amounts continue from the saved step.
        ControlCenter.GetInstance().rewardNum = ToolsManager.LoadData<int>(Constant.PREFS_REWARD_NUM);
        saveDay = ToolsManager.LoadData<int>(Constant.PREFS_DAY_TIME);
        // A stored day of 0 means no day has been saved yet: today's number is recorded and the
        // time index cleared, so OnInit begins from step 0.
        if (saveDay == 0)//删除时间数据
        {
            ToolsManager.ClearData(Constant.PREFS_TIME_INDEX);
            // Whole days elapsed since DateTime.MinValue give a day number that changes at local
            // midnight.
            saveDay = (DateTime.Now - DateTime.MinValue).Days;
            ToolsManager.SaveData(Constant.PREFS_DAY_TIME, saveDay);//保存今日
            ControlCenter.GetInstance().uiAchievement.GetItemList()[0].gameObject.SetActive(true);
            ToolsManager.SaveData(Constant.PREFS_DAY_LOGIN, 0);//重置天数登录奖励数量，重新计算
            ToolsManager.SaveData(Constant.PREFS_DAY_TOTAL_TIME, 1);//重置天数
        }
        // Both repeating calls are cancelled first, so repeated OnResetTime calls do not stack
        // extra timers.
        CancelInvoke("TimeCtrl");
        CancelInvoke("OnCheckTime");
        OnInit();
        //检测当天时间是否发生了改变
        this.InvokeRepeating("OnCheckTime", 0f, 60f);
    }


    //领取当天对应奖励，保证每天只能领取一次奖励，如果当前时间是24点 00:00,那么就根基时间，判断是否跨天，是从第二天开始刷新。
    void OnCheckTime()
    {
        int nowHour = DateTime.Now.Hour;
        int nowDay = (DateTime.Now - DateTime.MinValue).Days;
        // A new day is acted on only once the hour reaches valueVariable.updateTime. With an
        // update hour of 5, at 03:00 on the new day nothing changes, and the check repeats each
        // minute until 05:00.
        if (nowDay != saveDay)
        {
            if (nowHour >= ControlCenter.GetInstance().valueVariable.updateTime)//如果>=今日更新时间，如果刚刚更新当天就取消任务
            {
                // Every timer stops, pending hints included, so OnInit below restarts cleanly; an
                // unclaimed reward is dropped because isGetReward is cleared.
                CancelInvoke("TimeCtrl");
                CancelInvoke("OnCheckTime");
                CancelInvoke("WordCtrl");
                isGetReward = false;

                int dayTotalTime = ToolsManager.LoadData<int>(Constant.PREFS_DAY_TOTAL_TIME) + 1;//登录时间，天数累加1
                ToolsManager.SaveData(Constant.PREFS_DAY_TOTAL_TIME, dayTotalTime);
                // The message fires only when the count is exactly 2, the first day change after
                // OnResetTime has set it to 1.
                if (dayTotalTime == 2)
                {
                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_CUCUMENT, this));
                }
                saveDay = nowDay;
                ToolsManager.SaveData(Constant.PREFS_DAY_TIME, saveDay);//保存今日
                // Clearing the index makes OnInit take its seeding branch, which also resets
                // rewardNum to 0.
                ToolsManager.ClearData(Constant.PREFS_TIME_INDEX);
                ControlCenter.GetInstance().uiAchievement.GetItemList()[0].gameObject.SetActive(true);
                ToolsManager.SaveData(Constant.PREFS_DAY_LOGIN, 0);//重置天数登录奖励数量，重新计算

                OnInit();
            }
        }
    }
    void OnGetRewardClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        //领取奖励
        if (isGetReward)
        {
            isGetReward = false;
            CancelInvoke("WordCtrl");
            PlayAnim(RewardAnim.Idel);
            word.gameObject.SetActive(false);
            rewardGold.gameObject.SetActive(true);
            rewardGold.localPosition = resetPos;
            // After six claims rewardNum is 6; it is pulled back to 5, so the lookup stays in
            // range and every later claim pays 300.
            if (ControlCenter.GetInstance().rewardNum >= rewardTime.Length)
            {
                ControlCenter.GetInstance().rewardNum = rewardTime.Length - 1;
            }
            // For example, rewardNum 2 pays 150 gold.
            int numValue = GoldNumArray[ControlCenter.GetInstance().rewardNum];
            rewardGoldNum.text = numValue.ToString();
            ControlCenter.GetInstance().goldTotal += numValue;

            ToolsManager.SaveData(Constant.PREFS_GOLD, ControlCenter.GetInstance().goldTotal);

            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_GOLD_MSG, this));
            //解锁新完成的成就-只判断了定时奖属于的成就
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_REWARD_NUM, this, false));
            //保存领取的定时奖进度，下次恢复进度
            ToolsManager.SaveData(Constant.PREFS_REWARD_NUM, ++ControlCenter.GetInstance().rewardNum);
            // Advances to the next interval and stays on the last one (1800 s) once the end is
            // reached; the index is saved so a restart resumes at this step.
            curTimeIndex++;
            if (curTimeIndex >= rewardTime.Length)
            {
                curTimeIndex = rewardTime.Length - 1;
            }
            curTimeNum = rewardTime[curTimeIndex];
            ToolsManager.SaveData(Constant.PREFS_TIME_INDEX, curTimeIndex);
            //动画位置恢复
            rewardGold.DOLocalMoveY(rewardGold.localPosition.y + ControlCenter.GetInstance().valueVariable.goldAnimPos, 1.5f).OnComplete(() =>
             {
                 rewardGold.gameObject.SetActive(false);
                 // The next countdown begins only after the 1.5 s rise has finished and the label
                 // is hidden again.
                 InvokeRepeating("TimeCtrl", 0f, 1f);
             });
        }
        else
        {
            // isClickReward stays true for the hint's 2 s, so clicks in that window start no
            // further coroutine.
            if (!isClickReward)
            {
                isClickReward = true;
                StartCoroutine(WaitTimeHideContent());
            }
        }
    }
    IEnumerator WaitTimeHideContent()
    {
        word.gameObject.SetActive(true);
        content.text = Constant.CON_TIME_NULL;
        yield return new WaitForSeconds(2f);
        word.gameObject.SetActive(false);
        isClickReward = false;
    }
    //时间计时控制
    void TimeCtrl()
    {
        // Formats curTimeNum as mm:ss, or hh:mm:ss from an hour up, with zero padding, saves it
        // and counts down one second. For example, 180 gives minute 3 and second 0, shown as
        // 03:00. The value 0 is still displayed; the tick after it, at -1, ends the countdown.
        string timeStr = string.Empty;
        int hour;
        int minute = 0;
        int second = curTimeNum;
        if (second >= 0)
        {
            ToolsManager.SaveData(Constant.PREFS_TIME_NUM, curTimeNum);
            if (second >= 60 * 60)
            {
                // Hours take out whole hours, so the minute branch below sees only 0 to 3599
                // seconds.
                hour = curTimeNum / 3600;
                second %= 3600;
                if (hour < 10)
                {
                    timeStr += 0;
                }
                timeStr += hour + ":";
            }
            if (second >= 60 && second < 60 * 60)
            {
                minute = second / 60;
                second %= 60;
                if (minute < 10)
                {
                    timeStr += 0;
                }
                timeStr += minute + ":";
            }
            else
            {
                // With under a minute left, the minutes are written as 00.
                timeStr += "00:";
            }
            if (second < 10)
            {
                timeStr += 0;
            }
            timeStr += second;
            time.text = timeStr;
            curTimeNum -= 1;
        }
        else
        {
            // On expiry the timer stops and the claimable animation plays. Hint bubbles start
            // after 2 s and repeat every 10 s until a claim or a day reset cancels WordCtrl.
            CancelInvoke("TimeCtrl");
            PlayAnim(RewardAnim.Action);
            time.text = string.Empty;
            isGetReward = true;
            word.gameObject.SetActive(false);
            InvokeRepeating("WordCtrl", 2f, 10f);
        }
    }
    void WordCtrl()
    {
        StartCoroutine(WaitTimeShowContent());
    }

    IEnumerator WaitTimeShowContent()
    {
        // Shows the claim hint for 5 s of each 10 s WordCtrl cycle.
        word.gameObject.SetActive(true);
        content.text = Constant.CON_GET_REWARD;
        yield return new WaitForSeconds(5f);
        word.gameObject.SetActive(false);
    }
}
