/// <summary>
/// Gathers the game's shared constants in one place: collider tag strings, role movement tuning,
/// resource path prefixes, upgrade status texts, starting amounts, storage key names and stepped
/// reward parameters. Every member is a compile-time const, so its value is inlined wherever it is
/// used, and a change only takes effect in code recompiled against it.
/// </summary>
public class Constant
{
    /// <summary>
    /// RoleCtrl compares collider tags against these strings with ordinary string equality, so each
    /// one must match the tag on the prop object exactly, including case.
    /// </summary>
    public const string PROP_GOLD = "Gold"; //金币
    public const string PROP_INVINCLIBLE = "Invinclible"; //无敌状态
    public const string PROP_OIL = "Oil"; //黄油
    public const string PROP_QUICK = "Quick"; //加速
    public const string PROP_ENEMY = "Enemy"; //障碍物
    public const string PROP_GOLD_HAND = "GoldHand"; //金币手

    /// <summary>
    /// UIRoleCtrl multiplies this by Time.deltaTime to get the per-frame Lerp fraction toward the
    /// target lane. At 60 frames per second that is about 0.33, so roughly a third of the remaining
    /// gap closes each frame.
    /// </summary>
    public const float RoleMoveSpeed = 20f; //角色跳动的速度
    public const float RoleRoteSpeed = 5f; //角色跳动后的旋转速度

    public const string Pos_Role_State = "Texture/State/State"; //角色的状态图片

    public const string URL_REWARD_ICON = "Texture/RewardIcon/Icon"; //宝箱的图标
    public const string URL_GUIDE_OBS = "Prefab/Obstacle"; //新手引导里的障碍物预制体

    #region 判定是否可以升级
    public const string CON_GOLD_NULL = "金币不足";
    public const string CON_ENERGY_NULL = "体力不足";
    public const string CON_TIME_NULL = "时间未到";
    public const string CON_GET_REWARD = "领取奖励";
    public const string CON_HAVE_TREASURE = "有宝贝"; //开箱子状态
    #endregion

    public const int VALUE_REWARD_WAITTIME = 2; //奖励的时间 单位为小时

    public const int VALUE_GET_REWARD = 5; //新手引导获取奖励的个数

    public const int VALUE_INIT_GOLD = 200;
    public const int VALUE_INIT_ENERY = 11;

    public const int VALUE_UNLOCK = 3; //角色解锁所需元宝值

    /// <summary>
    /// Kept as a string rather than an int, so it has to be compared with string values, not
    /// numbers.
    /// </summary>
    public const string VALUE_ACHIEVE_ROLE1_Id = "4"; //菜籽角色成就Id

    public const int VALUE_ROLE_NUM = 5; //角色的数量

    #region PlayerPrefs存储的时间字符串
    /// <summary>
    /// These are PlayerPrefs key names. Editing one makes values already saved under the old name
    /// unreachable, so that progress would read back as missing.
    /// </summary>
    public const string PREFS_DIS_MAX = "DisMax"; //最大距离
    public const string PREFS_GOLD = "GoldNum"; //金币
    public const string PREFS_ENERY = "EneryNum"; //耐力
    public const string PREFS_STEP = "Step"; //升级
    public const string PREFS_ROLE0 = "Role0"; //角色
    public const string PREFS_ROLE1 = "Role1";
    public const string PREFS_ROLE2 = "Role2";
    public const string PREFS_ROLE3 = "Role3";
    public const string PREFS_ROLE4 = "Role4";
    public const string PREFS_ROLE5 = "Role5";
    public const string PREFS_ACHIEVEMENT = "Achievement"; //成就

    public const string PREFS_TIME_INDEX = "TimeIndex"; //奖励的时间状态  0-4小时如此类推
    public const string PREFS_TIME_NUM = "TimeNum"; //存储时间的数量 到时检查
    public const string PREFS_REWARD_FINISH = "RewardFinish"; //领取奖励任务是否已经完成

    public const string PREFS_SOUND = "Sound"; //背景音乐开关
    public const string PREFS_VOICE = "Voice"; //声音开关
    public const string PREFS_TIME_STAMP = "TimeStamp"; //时间戳
    public const string PREFS_DAY_TIME = "DayTime"; //单天的时间
    public const string PREFS_DAY_TOTAL_TIME = "DayTotalTime"; //总的天时间
    public const string PREFS_DAY_LOGIN = "DayLogin"; //登陆天数

    public const string PREFS_AD_NUM = "ADNum"; //广告
    public const string PREFS_AdTotalNum = "DisTotalNum"; //广告总数

    public const string PREFS_GAME_NUM = "GameNum"; //开宝箱
    public const string PREFS_GAMETotal_NUM = "GameTotalNum";//开宝箱总数

    public const string PREFS_REWARD_NUM = "RewardNum";//领取奖励
    public const string PREFS_REWARD_Total_NUM = "RewardTotalNum";  //领取奖励总数

    public const string PREFS_DIS = "Dis"; //固定距离存储

    public const string PREFS_RedPointNum = "RedPointNum"; //红点key

    public const string PREFS_GUIDE_OBS = "guideBos";//新手引导里障碍物位置
    public const string PREFS_GUIDE_VIEW = "guideView";
    #endregion

    //距离小于1km 的情况下 成就的参数梯度(每一个的增值)
    public const int AdStepNum = 5;
    /// <summary>
    /// Start gold, gold increment and maximum step form one tuning set with AdStepNum above. The
    /// game and reward groups below repeat the same four-field pattern, so tune each group's values
    /// together.
    /// </summary>
    public const int AdStartGold = 100; //起始
    public const int AdStepGold = 20; //固定金额
    public const int AdMaxStep = 10; //最大距离

    //距离小于10km 的情况下 成就的参数梯度(每一个的增值)
    public const int gameStepNum = 4;
    public const int gameStartGold = 30; //起始
    public const int gameStepGold = 20; //固定金额
    public const int gameMaxStep = 6; //最大距离

    //避免种种障碍 参考距离 100m
    public const int rewardStepNum = 5;
    public const int rewardStartGold = 50;
    public const int rewardStepGold = 20;
    public const int rewardMaxStep = 10; //最大距离
	
	
    public const int curObsNum = 7;
}
