/*
 * Runs the boss attack during a game. After a start message, it repeatedly warns at the lane of
 * the equipped role and then sweeps the ChaZi object up that lane. Warnings are scheduled with
 * InvokeRepeating, and each one runs its own timed coroutine. Pause and end messages cancel the
 * schedule, and the end message also puts warn and ChaZi back at their start.
 */
using UnityEngine;
using RalrilorNet;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;

public class UIMonsterAttack : MonoBehaviour
{
    public Transform selfTran;
    private Transform chaZi, warn;
    private Vector3 chaZiStartPos;
    public Transform chaZiEndTrans;
    private bool isStartAttack;
    /// <summary>
    /// Lane anchors, taken from the first three children of selfTran and indexed by the role's
    /// curPosIndex.
    /// </summary>
    private Transform[] trackPosArray = new Transform[3];

    void Awake()
    {
        chaZi = selfTran.Find("Left/ChaZi");
        warn = selfTran.Find("Left/Warn");
        for (int i = 0; i < trackPosArray.Length; i++)
        {
            trackPosArray[i] = selfTran.GetChild(i);
        }
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ENDGAME_MSG, OnEndGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ENDGAME_MSG, OnEndGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }


    // Use this for initialization
    void Start()
    {
        // Captured before anything moves ChaZi, so later resets return it to this spot.
        chaZiStartPos = chaZi.localPosition;
        chaZi.gameObject.SetActive(false);
        warn.gameObject.SetActive(false);
    }

    private void OnStartMsg(NotifyEvent evt)
    {
        isStartAttack = true;
        // The first warning comes after warnWaitTime seconds, then one every warnTime seconds
        // until cancelled.
        InvokeRepeating("MonsterStartAttack", ControlCenter.GetInstance().valueVariable.warnWaitTime, ControlCenter.GetInstance().valueVariable.warnTime);
    }

    private void OnEndGameMsg(NotifyEvent evt)
    {
        //取消游戏开始后，警告复数执行,音频开启复数执行
        CancelInvoke("MonsterStartAttack");
        // Clearing isStartAttack stops any warning coroutine still running from launching its
        // attack.
        isStartAttack = false;
        warn.gameObject.SetActive(false);
        chaZi.localPosition = chaZiStartPos;
        chaZi.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始攻击之前用来提示的
    /// </summary>
    void MonsterStartAttack()
    {
        int posIndex = ControlCenter.GetInstance().uiRoleCtrl[ControlCenter.GetInstance().usedRole].curPosIndex;
        ShowWarn(posIndex);
    }

    void ShowWarn(int posIndex)
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Warning);
        // SetParent keeps the world position, so only x and z are zeroed; this centres the object
        // on the lane and keeps its height.
        warn.SetParent(trackPosArray[posIndex]);
        warn.localPosition = new Vector3(0, warn.localPosition.y, 0);
        warn.gameObject.SetActive(true);
        chaZi.GetComponent<Image>().enabled = true;
        chaZi.SetParent(trackPosArray[posIndex]);
        chaZi.localPosition = new Vector3(0, chaZi.localPosition.y, 0);
        StartCoroutine(WaitTimeShowChaZi());
    }

    IEnumerator WaitTimeShowChaZi()
    {
        // Timeline from the warning: sounds at 0, 1 and 2 s, warning hidden at 2.5 s and attack at
        // 3 s.
        yield return new WaitForSeconds(1f);
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Warning);
        yield return new WaitForSeconds(1f);
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Warning);
        yield return new WaitForSeconds(0.5f);
        warn.gameObject.SetActive(false);
        //等待0.5秒后怪物攻击
        yield return new WaitForSeconds(0.5f);
        //从下往上出现,要判断当前游戏是否结束，当游戏开始后才去执行，否则待机
        if (isStartAttack)
        {
            SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.BossAttack);
            chaZi.gameObject.SetActive(true);
            // Moves in world Y to chaZiEndTrans's height over chaZiTime seconds at constant speed;
            // when done, it hides and returns to its local start.
            var tween = chaZi.DOMoveY(chaZiEndTrans.position.y, ControlCenter.GetInstance().valueVariable.chaZiTime).SetEase(Ease.Linear);
            tween.OnComplete(() =>
            {
                chaZi.gameObject.SetActive(false);
                chaZi.localPosition = chaZiStartPos;
            });
        }
    }

    private void OnPauseMsg(NotifyEvent evt)
    {
        // Only the schedule is cancelled. isStartAttack stays true, so a warning already in
        // progress still attacks.
        CancelInvoke("MonsterStartAttack");
    }
}
