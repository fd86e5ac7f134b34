/*
 * Drives a DragonBones-animated monster that slides from a start point to where it was placed in
 * the scene. Awake saves that placed position and subscribes to pause messages. Start hides the
 * monster at the start point, MonsterActive shows it and tweens it in over two seconds, and
 * OnInitMsg resets it.
 */
using DragonBones;
using DG.Tweening;
using RalrilorNet;
using UnityEngine;

public class MonsterCtrl : MonoBehaviour
{
    private UnityArmatureComponent uac;
    //停留位置坐标
    private Vector3 endPos;
    //起始位置坐标
    public Transform startPos;

    private void Awake()
    {
        uac = GetComponent<UnityArmatureComponent>();
        // This must be read before Start moves the object to startPos, or the resting position is
        // lost.
        endPos = transform.position;
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void Start()
    {
        transform.position = startPos.position;
        gameObject.SetActive(false);
    }
    //动画
    public void PlayAnim(MonsterAnim anim)
    {
        switch (anim)
        {
            case MonsterAnim.Run:
                uac.animation.Play("A_Boss001_Run");
                break;
            case MonsterAnim.Attack:
                uac.animation.Play("A_Boss001_Attack");
                break;
        }
    }
    //启用
    public void MonsterActive()
    {
        gameObject.SetActive(true);
        transform.DOMove(endPos, 2.0f);
    }

    //游戏结束
    public void OnInitMsg()
    {
        transform.position = startPos.position;
        gameObject.SetActive(false);
    }
    //暂停游戏 收到暂停信息
    private void OnPauseMsg(NotifyEvent evt)
    {
        // A true first argument pauses the animation and false resumes it.
        var arg = (bool) evt.arguments[0];
        if (arg)
        {
            uac.animation.Stop(null);
        }
        else
        {
            uac.animation.Play(null);
        }
    }
}
