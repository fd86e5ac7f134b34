/*
 * Shows the end-of-level result panel. From Awake until OnDestroy it listens for UI_END_SETTLE and
 * fills either the current-distance row or the record row. OnShow opens the panel, shows the gold
 * earned this run, saves the gold total and posts the game-count achievement message. The return
 * button hides the panel and posts UI_INITGAME_MSG.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class UISettlement : MonoBehaviour
{
    public Transform selfTran;
    private Button returnBtn;
    private Button ad;

    private Text curNum;//当前距离
    private Text higNum;//历史最高距离
    private Text rewardNum;//奖励数值
    private Image reward;
    void Awake()
    {
        Transform bg = selfTran.Find("Bg");
        returnBtn = bg.Find("Return").GetComponent<Button>();
        ad = bg.Find("AD").GetComponent<Button>();
        curNum = bg.Find("CurNum/Num").GetComponent<Text>();
        higNum = bg.Find("HigNum/Num").GetComponent<Text>();
        rewardNum = bg.Find("RewardNum/Num").GetComponent<Text>();
        reward = bg.Find("Reward").GetComponent<Image>();
        //关卡结算
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_END_SETTLE, OnEndSettleMsg);
    }
    void OnDestroy()
    {
        //关卡结算
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_END_SETTLE, OnEndSettleMsg);
    }
    void Start()
    {
        returnBtn.onClick.AddListener(OnReturnClick);
        // The panel stays hidden until OnShow.
        this.selfTran.gameObject.SetActive(false);
    }

    //返回梦境界面
    void OnReturnClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        this.selfTran.gameObject.SetActive(false);
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_INITGAME_MSG, this));
    }
    public void OnShow()
    {
        this.selfTran.gameObject.SetActive(true);
        //播放结束动画
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.GameEnd);
        // The label shows goldTemp, the gold from this run, while goldTotal is what gets saved.
        rewardNum.text = ControlCenter.GetInstance().goldTemp.ToString();
        ToolsManager.SaveData(Constant.PREFS_GOLD, ControlCenter.GetInstance().goldTotal);
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_GAME_NUM, this, false));
    }
    //关卡结算计算当前得分和历史最高得分
    void OnEndSettleMsg(NotifyEvent evt)
    {
        // arguments must hold two boxed ints, current distance first and best distance second; any
        // other type fails the cast.
        int curDis = (int)evt.arguments[0];//当前距离
        int higDis = (int)evt.arguments[1];//历史最高距离
        // Equal values mean this run set the record, so only the best-distance row is shown. For
        // example, 120 and 150 show only the current row, with 120.
        if (curDis == higDis)
        {
            higNum.transform.parent.gameObject.SetActive(true);
            curNum.transform.parent.gameObject.SetActive(false);
            higNum.text = higDis.ToString();
        }
        else
        {
            curNum.transform.parent.gameObject.SetActive(true);
            higNum.transform.parent.gameObject.SetActive(false);
            curNum.text = curDis.ToString();
        }

    }
}
