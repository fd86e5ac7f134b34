/*
 * Holds game-wide state as public fields and exposes the active instance through a static
 * accessor, so other scripts read and write scores, flags and UI references through one object.
 * Awake sets the instance and creates the asset cache and tunable values. Until that Awake runs,
 * GetInstance returns null.
 */
using UnityEngine;

public class ControlCenter : MonoBehaviour
{
    private static ControlCenter instance;

    [HideInInspector] public int goldTotal;            //拥有的总金币数
    [HideInInspector] public int strengthTotal;        //拥有的总体力数
    [HideInInspector] public int goldTemp;             //临时存储金币

    [HideInInspector] public int roleIndex;            //当前角色的皮肤
    [HideInInspector] public int stateIndex;           //当前角色体力状态 控制点击按钮变化 领取：1  获得体力：0  体力还有：2

    [HideInInspector] public int usedRole;             //当前使用的是几号角色 从0开始
    [HideInInspector] public int curDir;               //当前方向 左：0 右：1

    [HideInInspector] public int rewardNum;            //获得的奖励数
    [HideInInspector] public int higtMetres;           //最高米数

    [HideInInspector] public int adNum;                //广告领取次数
    [HideInInspector] public int adTotalNum;           //广告观看总次数

    [HideInInspector] public int gameNum;               //本局游戏开始次数
    [HideInInspector] public int gameTotalNum;          //游戏开始总次数

    [HideInInspector] public int contentIndex = -1;     //成就中上下按钮的条件
    [HideInInspector] public int rewardCount;           //成就中获得奖杯数
    [HideInInspector] public int rewardTotalNum;        //成就中总数
    [HideInInspector] public int redPointlNum;          //成就宝箱和购物箱红点数量

    [HideInInspector] public int[] price;               //金币价格
    [HideInInspector] public int[] buy;                 //人民币价格

    [HideInInspector] public int role1Achievement;      //小叮当成就解锁 1 是 0 否

    [HideInInspector] public GameObject curSelectContent;//成就当前选中对象

    [HideInInspector] public int isDayLogin;      //今日是否登陆 默认为0 首次登陆为1 第二次登陆为0
    [HideInInspector] public int dayTime;         //当前计数日 用于判断登陆 初始为-1

    /// <summary>
    /// Obstacle advances this tag as the guide progresses, from OBS0 up to OBS3.
    /// </summary>
    [HideInInspector] public string curTag = "OBS0";    //当前障碍物tag
    /// <summary>
    /// Current guide step; Obstacle increments it on each guide continue and compares it with
    /// Constant.curObsNum.
    /// </summary>
    [HideInInspector] public int curObs;

    [HideInInspector] public int isGuide;       //判断是否显示过障碍物教程
    [HideInInspector] public int isGuideView;    //是否显示游戏过指引

    public UIRoleCtrl[] uiRoleCtrl;
    public Obstacle obstacle;
    public MonsterCtrl monsterCtrl;
    public UIAchievement uiAchievement;
    public UIAD uiAD;
    public UIReward uiReward;
    public UIShop uiShop;
    public UISettlement uiSettlement;
    public UIAsset uiAsset;
    public UISet uiSet;
    public UIFood uiFood;          //食物
    public UIGuide uiGuide;        //指引界面
    public UIViewGuide uIViewGuide;//游戏指引

    public AssetMananger assetMananger;
    public ValueVariable valueVariable;

    public static ControlCenter GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        // A later Awake on another ControlCenter replaces this reference.
        instance = this;

        assetMananger = new AssetMananger();
        valueVariable = new ValueVariable();

        // price and buy each hold four values and are rebuilt on every Awake.
        price = new int[] { 5,10,20,50 };
        buy = new int[] { 10, 1900, 3400, 7500 };
    }
}
