/*
 * Moves the player between three lanes from touch swipes and switches the role's animation
 * controller through the phases of a run, in response to dispatched messages. Update reads touches
 * only while isGameAction is true. Each released swipe changes curPosIndex by one, and the
 * position eases toward that lane's stored world position every frame. An oil message takes
 * control away, picks another lane and eases there more slowly before handing control back. When
 * ControlCenter.isGuide is 0, each swipe direction allows one step and reports it with
 * UI_GUIDE_CONTINUE. Otherwise, movement begins one second after the start message. A game end
 * shows the settlement view one second later.
 */
using UnityEngine;
using System.Collections;
using RalrilorNet;

public class UIRoleCtrl : MonoBehaviour
{
    private Vector3 startPos;
    /// <summary>
    /// Passed to RoleCtrl.OnSetAnim: index 0 on start and after oil recovery, 1 on oil, and 2 at
    /// the end when isGuideView is 1. The array must therefore hold three entries.
    /// </summary>
    public RuntimeAnimatorController[] animCtrl = new RuntimeAnimatorController[3]; //0-正常状态 1-踩了黄油   2-到终点了
    private RoleCtrl roleCtrl;
    private Transform invinclible; //无敌状态

    /// <summary>
    /// Gates both swipe input and normal lane easing. It is false before the start delay, during an
    /// oil slip, after the game ends, or whenever UI_ROLE_MOVE sets it so.
    /// </summary>
    private bool isGameAction;
    private bool isOil;

    /// <summary>
    /// Permit each swipe direction. Both start false and become true after the start delay or at
    /// game end; UI_ROLE_MOVE can also set them.
    /// </summary>
    private bool isLeftMove;
    private bool isRightMove;
    private bool isContinue;

    #region 鼠标输入控制

    private bool isMouseAction = true; //是否为鼠标
    private float startMouseX;
    private float endMouseX;

    #endregion

    #region 触屏输入控制

    // 触摸滑动的最小距离  
    private float minDis = 1;
    // 触摸滑动的方向  
    private TouchMoveDir moveDir;

    #endregion

    #region 行走的轨道

    /// <summary>
    /// Lanes under the sibling Track object, ordered left, centre, right, so each index matches
    /// curPosIndex.
    /// </summary>
    private Transform[] trackTran = new Transform[3];
    /// <summary>
    /// Positions are copied once in Awake, so moving the lane objects later does not change where
    /// the role eases to.
    /// </summary>
    private Vector3[] trackVec = new Vector3[3]; //轨道的向量

    /// <summary>
    /// Always kept in 0..2 by the bounds checks before every change, since it indexes trackVec
    /// directly.
    /// </summary>
    public int curPosIndex = 1; //当前滑动的下标

    #endregion

    void Awake()
    {
        Transform track = transform.parent.Find("Track"); //轨道

        roleCtrl = transform.Find("Role").GetComponent<RoleCtrl>(); //角色的控制

        invinclible = transform.Find("Invinclible"); //无敌状态

        // Taken before the snap to the centre lane below, so OnSaveMsg can return to the
        // scene-placed position.
        startPos = transform.position;

        #region 行走轨道 左中右的值

        trackTran[0] = track.Find("Left");
        trackTran[1] = track.Find("Center");
        trackTran[2] = track.Find("Right");

        trackVec[0] = trackTran[0].position;

        trackVec[1] = trackTran[1].position;

        trackVec[2] = trackTran[2].position;

        transform.position = trackVec[1];

        #endregion

        // Each listener is removed in OnDestroy with the same delegate. Handlers check
        // activeInHierarchy because messages also arrive while the object is inactive.
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_SAVE, OnSaveMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.PROP_OIL_EVENT, PropOilMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ROLE_MOVE, OnRoleMoveMsg);
    }

    private void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_SAVE, OnSaveMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.PROP_OIL_EVENT, PropOilMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ROLE_MOVE, OnRoleMoveMsg);
    }

    // Use this for initialization
    void Start()
    {
        InvinCtrl(false);

        // Touch input is what FingerCtrl reads; simulated mouse events let touches also drive
        // mouse-style input.
        Input.multiTouchEnabled = true;
        Input.simulateMouseWithTouches = true;
    }

    /// <summary>
    /// 存储消息
    /// </summary>
    /// <param name="evt"></param>
    void OnSaveMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // arguments[0] must be a boxed int. 0 returns to the Awake position and any other value
        // goes to the centre lane. curPosIndex is not changed, so once easing runs it pulls toward
        // the lane that index names.
        int tempId = (int)evt.arguments[0];

        if (tempId == 0)
        {
            transform.position = startPos;
        }
        else
        {
            transform.position = trackVec[1];
        }
    }

    /// <summary>
    /// 开始游戏消息
    /// </summary>
    /// <param name="evt"></param>
    void OnStartGameMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Health is reset to 1 for every run, so one unshielded obstacle ends it.
        roleCtrl.Health = 1;

        roleCtrl.OnSetAnim(animCtrl[0]);

        // With isGuide 0, input stays off until UI_ROLE_MOVE enables it. Otherwise a coroutine
        // turns it on after one second.
        if (ControlCenter.GetInstance().isGuide == 0)
        {
            isGameAction = false; //不然新手引导控制不了
        }
        else
        {
            StartCoroutine(WaitTimeRoleMove());
        }
       
    }

    IEnumerator WaitTimeRoleMove()
    {
        yield return new WaitForSeconds(1f);

        // Enables input and both directions together once the delay has passed.
        ResetGameAction(true);
        isLeftMove = true;
        isRightMove = true;

    }

    /// <summary>
    /// 初始化消息
    /// </summary>
    /// <param name="evt"></param>
    void OnInitMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Snapping and resetting the index together keeps the position and the target lane in
        // agreement for the new run.
        transform.position = trackVec[1];
        curPosIndex = 1;
    }

    /// <summary>
    /// 踩到黄油消息
    /// </summary>
    /// <param name="evt"></param>
    private void PropOilMsg(NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }


        roleCtrl.OnSetAnim(animCtrl[1]); //设置黄油动画状态

        // From a side lane the role always goes to the centre. From the centre it goes left or
        // right with equal chance, because the integer Random.Range excludes its maximum, so temp
        // is 0 or 1.
        if (curPosIndex == 0 || curPosIndex == 2)
        {
            curPosIndex = 1;
        }
        else
        {
            int temp = Random.Range(0, 2); //随机两个数 0- 左边 1- 右边

            if (temp == 0)
            {
                curPosIndex = 0;
            }
            else
            {
                curPosIndex = 2;
            }
        }

        // Input and normal easing stop here; the oil branch in FingerCtrl moves the role and
        // restores control on arrival.
        isGameAction = false;

        isOil = true;
    }
    
    /// <summary>
    /// 无敌状态控制
    /// </summary>
    /// <param name="isInvin"></param>
    public void InvinCtrl(bool isInvin)
    {
        // Requires an Invinclible child found in Awake; it toggles only that child's visibility.
        invinclible.gameObject.SetActive(isInvin);
    }

    // Update is called once per frame
    void Update()
    {
        // Only touch handling runs each frame; it also performs the lane easing and the oil
        // recovery.
        FingerCtrl();
    }

    /// <summary>
    /// 鼠标控制
    /// </summary>
    void MouseCtrl()
    {
        #region 鼠标控制

        if (isGameAction)
        {
            if (isMouseAction)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    startMouseX = Input.mousePosition.x;

                    isMouseAction = false;
                }
            }
            else
            {
                if (Input.GetMouseButtonUp(0))
                {
                    endMouseX = Input.mousePosition.x;

                    isMouseAction = true;

                    if (startMouseX > endMouseX) //向左滑动--
                    {
                        if (curPosIndex > 0)
                        {
                            if (isLeftMove)
                            {
                                curPosIndex--;                                
                                
                                OnRoleChangeRoadSound();
                                
                                if (ControlCenter.GetInstance().isGuide == 0)
                                {
                                    isLeftMove = false;
                                    isContinue = false;

                                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_CONTINUE, this));
                                }
                            }
                        }
                    }
                    else   //向右滑动
                    {
                        if (curPosIndex < 2)
                        {
                            if (isRightMove)
                            {
                                curPosIndex++;
                                OnRoleChangeRoadSound();
                                
                                if (ControlCenter.GetInstance().isGuide == 0)
                                {
                                    isRightMove = false;
                                    isContinue = false;

                                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_CONTINUE, this));
                                }
                            }
                        }

                    }
                }
            }

            //位置移动
            transform.position = Vector3.Lerp(transform.position, trackVec[curPosIndex], Time.deltaTime * Constant.RoleMoveSpeed);
        }


        if (isOil) //踩到被黄油
        {
            transform.position = Vector3.Lerp(transform.position, trackVec[curPosIndex], Time.deltaTime * 5);

            if (System.Math.Abs(transform.position.x - trackVec[curPosIndex].x) < 1f)
            {
                isOil = false;

                isGameAction = true;
                roleCtrl.OnSetAnim(animCtrl[0]);
            }
        }
        #endregion
    }

    /// <summary>
    /// 角色换跑道音效
    /// </summary>
    private void OnRoleChangeRoadSound()
    {
       
        switch (ControlCenter.GetInstance().usedRole)
        {
            case (int)EnumRoleIndex.EGG:
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.EggChangeRoad);
                break;
            case (int)EnumRoleIndex.CUCUMBER:
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.CucumberChangeRoad);
                break;
        }
    }

    /// <summary>
    /// 触屏控制
    /// </summary>
    void FingerCtrl()
    {
        #region 触屏

        // The easing below uses Lerp with fraction deltaTime * 20. Lerp clamps the fraction to 1,
        // so at 20 frames per second or fewer the role snaps straight onto the lane.
        if (isGameAction)
        {
            #region 获取方向

            // Only the first touch is read. Each Moved frame whose movement is over 1 pixel and
            // mostly horizontal overwrites moveDir. For example, a delta of (5, 2) sets right,
            // while (2, 5) keeps the earlier direction.
            if (Input.touchCount > 0)
            {
                // 如果当前帧有触摸
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // 如果手指在屏幕上滑动的幅度大于最小幅度  
                    if (Input.GetTouch(0).deltaPosition.sqrMagnitude > minDis)
                    {
                        // 判断一下是横向滑动还是纵向滑动  
                        // deltaPosition.x是两帧之间的时间内触摸点的x轴偏移量（y轴同理）  
                        Vector2 deltaPos = Input.GetTouch(0).deltaPosition;

                        // 如果x轴偏移量大于y轴的，则认为是横向滑动             
                        if (Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y))
                        {
                            moveDir = (deltaPos.x > 0 ? TouchMoveDir.right : TouchMoveDir.left);

                        }
                    }
                }
            }
            #endregion

            #region 位置移动

            // On release, at most one lane step happens, limited to 0..2 and allowed only by the
            // matching direction flag. moveDir is then reset to idle, so a tap with no movement
            // does nothing.
            if (Input.touchCount > 0)
            {
                //当松手的时候方向起作用
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {

                    // 如果本次的触摸是向右滑动                           
                    if (moveDir == TouchMoveDir.right)
                    {
                        if (curPosIndex < 2)
                        {
                            if (isRightMove)
                            {
                                //位置下标移动1
                                curPosIndex++;
                                OnRoleChangeRoadSound();
                                // With isGuide 0, the step uses up this direction until it is
                                // enabled again, and it notifies listeners that the step was made.
                                if (ControlCenter.GetInstance().isGuide == 0)
                                {
                                    isRightMove = false;

                                    isContinue = false;

                                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_CONTINUE, this));
                                }
                            }
                        }
                    }

                    // 如果本次的触摸是向左滑动  
                    if (moveDir == TouchMoveDir.left)
                    {
                        if (curPosIndex > 0)
                        {

                            if (isLeftMove)
                            {
                                //位置下标移动1
                                curPosIndex--;
                                OnRoleChangeRoadSound();

                                if (ControlCenter.GetInstance().isGuide == 0)
                                {
                                    isLeftMove = false;
                                    isContinue = false;
                                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_CONTINUE, this));
                                }
                            }
                        }
                    }

                    moveDir = TouchMoveDir.idle; //释放
                }
            }

            //位置移动
            transform.position = Vector3.Lerp(transform.position, trackVec[curPosIndex], Time.deltaTime * Constant.RoleMoveSpeed);

            #endregion

        }

        if (isOil) //踩到被黄油
        {
            // Oil recovery eases at deltaTime * 5, about 0.083 of the gap per frame at 60 frames
            // per second, which is slower than normal movement. The normal block above is skipped
            // because isGameAction is false.
            transform.position = Vector3.Lerp(transform.position, trackVec[curPosIndex], Time.deltaTime * 5);

            // Only the x distance is checked. Within 1 unit of the lane, control and the running
            // animation come back, and easing then continues through the normal block.
            if (System.Math.Abs(transform.position.x - trackVec[curPosIndex].x) < 1f)
            {
                isOil = false;

                isGameAction = true;
                roleCtrl.OnSetAnim(animCtrl[0]);
            }
        }

        #endregion
    }

    /// <summary>
    /// 游戏结束消息
    /// </summary>
    /// <param name="evt"></param>
    void EndGameMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Stops input and any oil slip, and re-enables both directions so the next run starts
        // without limits.
        ResetGameAction(false);
        isLeftMove = true;
        isRightMove = true;
        isOil = false;

        // The finish animation is only set when isGuideView is 1; otherwise the current controller
        // stays until the delayed step clears it.
        if(ControlCenter.GetInstance().isGuideView == 1)
        {
            roleCtrl.OnSetAnim(animCtrl[2]); //设置完成动画状态
        }

        // Re-enables the animator in case a pause message had turned it off, so the end animation
        // plays.
        roleCtrl.transform.GetComponent<Animator>().enabled = true; //继续动画
        StartCoroutine(WaitTimeShowSettlement());
    }

    IEnumerator WaitTimeShowSettlement()
    {
        yield return new WaitForSeconds(1f);

        // After one second, resets the monster controller, clears the role's animation controller
        // and shows the settlement view, in that order.
        ControlCenter.GetInstance().monsterCtrl.OnInitMsg();
        roleCtrl.OnSetAnim(null);

        ControlCenter.GetInstance().uiSettlement.OnShow();

    }

    /// <summary>
    /// 释放动作
    /// </summary>
    /// <param name="_isGameAction"></param>
    void ResetGameAction(bool _isGameAction)
    {
        isGameAction = _isGameAction;
    }

    /// <summary>
    /// 角色设置道具值
    /// </summary>
    /// <param name="propInfo"></param>
    public void SetRolePropValue(PropInfo propInfo)
    {
        // Forwards the prop values to the RoleCtrl child found in Awake.
        roleCtrl.SetPropVaule(propInfo);
    }

    void OnPauseMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // arguments[0] must be a boxed bool. Pausing only freezes the role's animator; it does not
        // stop lane movement.
        bool isPause = (bool)evt.arguments[0];

        roleCtrl.transform.GetComponent<Animator>().enabled = !isPause;
    }

    void OnRoleMoveMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Expects three boxed bools in this order: movement enabled, left allowed, right allowed.
        // An argument of any other type makes the cast throw.
        isGameAction = (bool)evt.arguments[0];

        isLeftMove = (bool)evt.arguments[1];

        isRightMove = (bool)evt.arguments[2];
    }
}
