/*
 * Handles the player character's trigger collisions with pickups and obstacles, and keeps its buff
 * state: a gold multiplier, a one-hit shield, a speed boost with a trailing immune window, and a
 * count of hits absorbed by a health shield. Each pickup sets a flag and shows an effect object
 * found by name under the parent in Awake. Timed buffs schedule a named Invoke that clears them
 * later. Gold goes into ControlCenter's counters, and the speed buff scales the shared bgTime.
 * Results leave as MessageDispatch notifications (gold refresh, game end, oil slip), while the
 * init and start messages reset or reveal the effects.
 */
using UnityEngine;
using UnityEngine.UI;
using RalrilorNet;
using DG.Tweening;

public class RoleCtrl : MonoBehaviour
{
    /// <summary>
    /// UIRoleCtrl sets this to 1 when a game starts, so a single unshielded obstacle hit brings it
    /// to 0 and ends the run.
    /// </summary>
    private int  health; //角色生命值
    private Animator roleAnimCtrl; //角色动画控制组件
    private Transform getGold;
    private Transform invinclible; //无敌的动画
    private Transform speed; //加速的动画
    private Transform speedInvin; //加速加无敌的动画
    private Transform goldx2; //获取双倍的动画
    private Transform goldHand; //金币手动画
    private Transform hurt; //受伤动画
    private Transform healthInvin;//血量无敌动画
    private Transform goldx3;

    /// <summary>
    /// Local position of the gold pop-up, read in InitAnim so that every pop-up tween restarts from
    /// the same spot.
    /// </summary>
    private Vector3 resetPos;

    private bool isGoldHand; //是否是金币手
    private bool isInvincilble; //是否是无敌
    private bool isQuick; //是否是加速
    /// <summary>
    /// True from a speed pickup until WaitTimeQuick runs. It guards bgTime so it is multiplied only
    /// once per boost, even if further speed pickups arrive during it.
    /// </summary>
    private bool isQuickInvin; //是否是加速后的无敌状态

    public RuntimeAnimatorController hurtCtrl;
    private Animator hurtAnim;

    public Sprite preSprite;

    private Image curImage;

    //默认的加速持续时间
    private float quickTime; //加速时间
    /// <summary>
    /// Number of obstacle or oil hits the health shield can still absorb. It is reloaded from
    /// ValueVariable at every game init.
    /// </summary>
    private int healthInvinNum; //生命无敌的数量
    /// <summary>
    /// While the gold hand is active, each coin is worth 2 + goldMul. For example, goldMul 1 gives
    /// 3 per coin and goldMul 0 gives 2.
    /// </summary>
    private int goldMul; //金币倍数

    public int Health  //角色生命值
    {
        get { return health; }
        set { health = value; }
    }
    
    private void Awake()
    {
        roleAnimCtrl = GetComponent<Animator>(); //角色的动画

        // Effect objects are looked up as siblings of this object by exact name. Find returns null
        // when a name is absent, so the parent must contain all of them before InitAnim uses them.
        invinclible = transform.parent.Find("Invinclible"); //无敌的动画

        speed = transform.parent.Find("Speed"); //加速动画

        speedInvin = transform.parent.Find("SpeedInvin"); //加速无敌的动画

        getGold = transform.parent.Find("GetGold"); //获取金币动画

        // The x2 and x3 effects are children of GetGold rather than siblings, so they are only
        // visible while GetGold itself is active.
        goldx2 = getGold.Find("Gold"); //获取双倍的动画

        goldHand = transform.parent.Find("GoldHand"); //金币手动画

        hurt = transform.parent.Find("Hurt"); //受伤动画

        healthInvin = transform.parent.Find("HealthInvin"); //血量无敌动画

        goldx3 = getGold.Find("Goldx3");

        hurtAnim = hurt.GetComponent<Animator>(); //受伤的动画控制

        curImage = GetComponent<Image>();

        // Listeners are added in Awake and removed in OnDestroy with the same delegates, so they
        // stay registered while the object is inactive. For that reason both handlers check
        // activeInHierarchy themselves.
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg); //绑定初始化消息

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);

    }

    private void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg); //解绑初始化消息

        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);
    }

    // Use this for initialization
    void Start()
    {
        InitAnim();
    }

    /// <summary>
    /// 初始化动画
    /// </summary>
    void InitAnim()
    {
        invinclible.gameObject.SetActive(false);
        speed.gameObject.SetActive(false);
        speedInvin.gameObject.SetActive(false);
        getGold.gameObject.SetActive(false);
        goldx2.gameObject.SetActive(false);
        goldHand.gameObject.SetActive(false);
        hurt.gameObject.SetActive(false);

        // Read again each time InitAnim runs, including on every game init, not just once at
        // start.
        resetPos = getGold.localPosition;

        healthInvin.gameObject.SetActive(false);

        goldx3.gameObject.SetActive(false);
    }

    //碰撞
    public void OnTriggerEnter2D(Collider2D collidedObject)
    {
        // Tags are tested in a fixed else-if chain, so one collider triggers at most one branch,
        // and unknown tags do nothing.
        if (collidedObject.tag == Constant.PROP_GOLD_HAND) //道具金币手
        {
            SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.GetGoldMultiple);

            // The collected object is hidden by turning off its Image; the object itself is
            // neither destroyed nor deactivated.
            collidedObject.transform.GetComponent<Image>().enabled = false;

            isGoldHand = true;
            goldHand.gameObject.SetActive(true);

            // goldMul 1 matches the 2 + 1 = 3 coins per pickup below, so it shows the x3 effect.
            // Any other value shows the x2 effect.
            if (goldMul == 1 )
            {
                goldx3.gameObject.SetActive(true);
            }
            else
            {
                goldx2.gameObject.SetActive(true);
            }

            // Cancelling first restarts the timer. A second gold hand therefore lasts a full
            // goldHandTime (10 s by default) from now, instead of ending at the first one's
            // deadline.
            CancelInvoke("WaitTimeGoldHand");

            Invoke("WaitTimeGoldHand", ControlCenter.GetInstance().valueVariable.goldHandTime);
        }
        else if(collidedObject.tag == Constant.PROP_GOLD)  //普通金币
        {
            SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.GetGold);

            collidedObject.transform.GetComponent<Image>().enabled = false;

            if (isGoldHand)
            {
                // Both the run total and the temporary counter grow by the same amount. For
                // example, with goldMul 1 each coin adds 3; without the gold hand it adds 1.
                ControlCenter.GetInstance().goldTotal += (2 + goldMul);
                ControlCenter.GetInstance().goldTemp += (2 + goldMul);
            }
            else
            {
                ControlCenter.GetInstance().goldTotal += 1;
                ControlCenter.GetInstance().goldTemp += 1;
            }

            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_GOLD_MSG, this)); //添加进度

            PlayGetGoldAnim();
        }

        else if(collidedObject.tag == Constant.PROP_INVINCLIBLE) //道具无敌状态
        {
            SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Invinclible);

            collidedObject.transform.GetComponent<Image>().enabled = false;

            isInvincilble = true;      
            invinclible.gameObject.SetActive(true);      
        }

        else if(collidedObject.tag == Constant.PROP_ENEMY) //碰到障碍物
        {
            OnObstacleSound(collidedObject.name);

            // During the speed boost, including its immune tail, the obstacle is hidden and
            // ignored: no shield, health shield or health is used. The hit sound above still
            // plays.
            if (isQuick)
            {
                collidedObject.transform.GetComponent<Image>().enabled = false;
                return;
            } 

            // Once health is 0, later hits return here, so the death effects and the end message
            // fire only on the hit that caused the death.
            if (Health <= 0)
            {
                return;
            }

            // The one-hit shield is checked before the health shield, so it is always used up
            // first.
            if (isInvincilble)
            {
                isInvincilble = false;                
                invinclible.gameObject.SetActive(false);
                collidedObject.transform.GetComponent<Image>().enabled = false;
            }
            else
            {

                // Example with health 1 and healthInvinNum 2: the first hit leaves 1, the second
                // leaves 0 and hides the icon, and the third takes the last health and ends the
                // game.
                if (healthInvinNum > 0) //血量无敌状态
                {
                    collidedObject.transform.GetComponent<Image>().enabled = false;

                    healthInvinNum--;
                }
                else
                {
                    Health--;
                }
               
                if (healthInvinNum <= 0)
                {
                    healthInvin.gameObject.SetActive(false);
                }

                
            }

            if (Health <= 0)
            {
                hurt.gameObject.SetActive(true);

                // Assigning the controller starts the hurt animation; InitGameMsg sets it back to
                // null for the next run.
                hurtAnim.runtimeAnimatorController = hurtCtrl;

                OnRoleDeadSound();

                MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_ENDGAME_MSG, this));
            }

        }
        else if(collidedObject.tag == Constant.PROP_QUICK) //加速
        {
            SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Quick);

            isQuick = true;
            // Only the first speed pickup of a boost scales bgTime, and WaitTimeQuick divides it
            // back once, so the multiply and divide stay paired. With the defaults, 500 becomes
            // 1000 during the boost.
            if (!isQuickInvin)
            {
                ControlCenter.GetInstance().valueVariable.bgTime *= ControlCenter.GetInstance().valueVariable.quickMul;
            }
            
            isQuickInvin = true;

            collidedObject.transform.GetComponent<Image>().enabled = false;

            speed.gameObject.SetActive(true);
            speedInvin.gameObject.SetActive(true);

            // Both timers restart. Speed ends after ValueVariable.quickTime + quickTime (5 s by
            // default plus the prop bonus), and the immune tail ends quickInvinTime (2 s) after
            // that; obstacles stay ignored until then because isQuick remains true.
            CancelInvoke("WaitTimeQuick");
            CancelInvoke("WaitTimeQuickInvin");

            Invoke("WaitTimeQuick", ControlCenter.GetInstance().valueVariable.quickTime + quickTime);

            Invoke("WaitTimeQuickInvin", ControlCenter.GetInstance().valueVariable.quickTime + quickTime + ControlCenter.GetInstance().valueVariable.quickInvinTime);
        }

        else if(collidedObject.tag == Constant.PROP_OIL) //在加速的时候遇到黄油
        {
            if (isQuick)
            {
                return;
            }

            if (isInvincilble) //在无敌状态下 碰到黄油除去无敌状态，不死
            {
                isInvincilble = false;                
                invinclible.gameObject.SetActive(false);
            }
            //被黄油绊到直接强制结束
            else
            {
                // With no shields left, oil posts PROP_OIL_EVENT, which UIRoleCtrl uses to throw
                // the role into another lane. Health is not reduced.
                if (healthInvinNum <= 0)
                {
                    SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.HuangYou);

                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.PROP_OIL_EVENT, this));
                }
                else //血量无敌的情况下 遇到黄油除去感叹号状态
                {
                    healthInvinNum--;

                    if (healthInvinNum <= 0)
                    {
                        healthInvin.gameObject.SetActive(false);
                    }
                }               
            }
        }
    }
    
    /// <summary>
    /// 角色死亡音效
    /// </summary>
    private void OnRoleDeadSound()
    {

        // Only the two listed roles have a death sound; any other role plays nothing.
        switch (ControlCenter.GetInstance().usedRole)
        {
            case (int)EnumRoleIndex.EGG:
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.EggDead);                
                break;
            case (int)EnumRoleIndex.CUCUMBER:
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.CucumberDead);
                break;
        }
    }

    /// <summary>
    /// 障碍物音效
    /// </summary>
    /// <param name="obsName"></param>
    private void OnObstacleSound(string obsName)
    {
       
        // Picks a sound from the first two characters of the obstacle's name. A name shorter than
        // two characters makes Substring throw, and other prefixes play nothing.
        switch (obsName.Substring(0, 2))
        {
            case "Ci":
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.DiCi);
                break;
            case "Ji":
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.JiaZi);
                break;
            case "To":
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.TieTong);
                break;
        }
    }

    /// <summary>
    ///  设置道具属性
    /// </summary>
    /// <param name="propInfo"></param>
    public void SetPropVaule(PropInfo propInfo)
    {
        // Reached through UIRoleCtrl.SetRolePropValue. The shield count is also copied into
        // ValueVariable so that InitGameMsg can restore it at the start of each later run.
        quickTime = propInfo.quickTime;
        healthInvinNum = propInfo.health;
        ControlCenter.GetInstance().valueVariable.healthInvin = healthInvinNum;

        goldMul = propInfo.getGoldMul;
    }

    /// <summary>
    /// 开始游戏消息
    /// </summary>
    /// <param name="evt"></param>
    private void OnStartGameMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // The shield icon only appears when at least one hit can be absorbed; it is hidden again
        // in the collision handler when the count reaches 0.
        if (healthInvinNum > 0)
        {
            healthInvin.gameObject.SetActive(true);  //显示血量无敌图标          
        }

    }

    /// <summary>
    /// 初始化游戏
    /// </summary>
    /// <param name="evt"></param>
    void InitGameMsg(RalrilorNet.NotifyEvent evt)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Resets per-run state: clears the hurt animation, restores the starting sprite, reloads
        // the health shield count and drops the one-hit shield before hiding every effect.
        hurtAnim.runtimeAnimatorController = null;
        curImage.sprite = preSprite;
        healthInvinNum = ControlCenter.GetInstance().valueVariable.healthInvin;
        isInvincilble = false;
        InitAnim();
    }

    /// <summary>
    /// 金币手等待时间
    /// </summary>
    void WaitTimeGoldHand()
    {
        isGoldHand = false;
        goldHand.gameObject.SetActive(false);

        goldx2.gameObject.SetActive(false);

        goldx3.gameObject.SetActive(false);
    }

    /// <summary>
    /// 加速等待时间
    /// </summary>
    void WaitTimeQuick()
    {
        // Undoes the multiply done at pickup. Clearing isQuickInvin lets the next speed pickup
        // scale bgTime again.
        ControlCenter.GetInstance().valueVariable.bgTime /= ControlCenter.GetInstance().valueVariable.quickMul;

        speed.gameObject.SetActive(false);
        isQuickInvin = false;
    }

    /// <summary>
    /// 加速无敌等待时间
    /// </summary>
    void WaitTimeQuickInvin()
    {
        
        // Runs quickInvinTime seconds after WaitTimeQuick and ends obstacle and oil immunity.
        isQuick = false;
        speedInvin.gameObject.SetActive(false);
    }

    /// <summary>
    /// 切换动画状态
    /// </summary>
    /// <param name="runtimeAnimator"></param>
    public void OnSetAnim(RuntimeAnimatorController runtimeAnimator)
    {
        roleAnimCtrl.runtimeAnimatorController = runtimeAnimator;
    }

    /// <summary>
    /// 获取金币动画
    /// </summary>
    void PlayGetGoldAnim()
    {
        // Kills any running tween first, so rapid coins restart the rise from resetPos instead of
        // stacking moves on an already raised position.
        getGold.DOKill();
        getGold.localPosition = resetPos;
        getGold.gameObject.SetActive(true);

        // Rises goldAnimPos (60 by default) local units over 0.35 s, then hides and returns to
        // resetPos, ready for the next coin.
        getGold.DOLocalMoveY(getGold.localPosition.y + ControlCenter.GetInstance().valueVariable.goldAnimPos, 0.35f).OnComplete(delegate
        {

            getGold.gameObject.SetActive(false);
            getGold.localPosition = resetPos;
        });
    }
}
