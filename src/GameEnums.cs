/// <summary>
/// Declares the game's shared enums. Most of them are cast to int, so their explicit numbers are
/// what gets saved, compared against data and sent as message ids, and those numbers must stay
/// stable. For example, AchievementContentType is matched against AchievementData.contentType.
/// </summary>
public enum AchievementContentType {
    LOGIN_DAY = 0,
    AD = 1,
    REWARD_NUM = 2,
    GAME_NUM = 3,
    GET_CUCUMBER = 4,
    HIGH_METRES = 5,
    EGG_DEAD = 6,
    CUCUMBER_DEAD = 7,
    EGGPLANT_DEAD = 8,
    MEAT_DEAD = 9,
    PUMPKIN_DEAD = 10,
}

/// <summary>
/// Selects how the ad tips panel reads its string array: achievement claims pass the reward type
/// and amount, while the shop passes a flag and a message.
/// </summary>
public enum EnumADTipsType {
    Achievement = 0,
    Asset = 1,
}

public enum EnumAssetType {
    GOLD = 0,
    ENERGY = 1,
    ROLE = 2,
}

public enum EnumAudioClipName {
    BgMusic = 0,
    BossAttack = 1,
    Btn = 2,
    CucumberChangeRoad = 3,
    CucumberDead = 4,
    CucumberSelect = 5,
    DiCi = 6,
    EggChangeRoad = 7,
    EggDead = 8,
    EggSelect = 9,
    GameEnd = 10,
    GetGold = 11,
    GetGoldMultiple = 12,
    HuangYou = 13,
    Invinclible = 14,
    JiaZi = 15,
    Quick = 16,
    TieTong = 17,
    Warning = 18,
}

public enum EnumRoleIndex {
    EGG = 0,
    MEAT = 1,
    CUCUMBER = 2,
    PUMPKIN = 3,
    EGGPLANT = 4,
}

/// <summary>
/// FoodCtrl treats USED and USE as unlocked and every other state as locked.
/// </summary>
public enum FoodState {
    NONE = 0,
    USED = 1,
    USE = 2,
    ACHIEVE = 3,
    OPEN = 4,
}

public enum MonsterAnim {
    Run = 0,
    Attack = 1,
}

public enum RewardAnim {
    Idel = 0,
    Action = 1,
}

public enum TouchMoveDir {
    idle = 0,
    left = 1,
    right = 2,
}

/// <summary>
/// Ids registered with MessageDispatch. Some carry arguments: UI_PAUSE carries a bool,
/// UI_FLUSH_FOOD_COLOR a slot index, and the achievement counter messages a bool that chooses
/// between redraw and increment.
/// </summary>
public enum UIMessage {
    UI_POP_MSG = 0,
    UI_ENDGAME_MSG = 1,
    UI_STARTGAME_MSG = 2,
    UI_INITGAME_MSG = 3,
    UI_FLUSH_GOLD_MSG = 4,
    UI_FLUSH_STRENGTH_MSG = 5,
    UI_STEP = 6,
    UI_SAVE = 7,
    UI_END_STATE = 8,
    UI_DIR_STATE = 9,
    UI_END_SETTLE = 10,
    ACHIEVEMENT_HIGH_METRES = 11,
    ACHIEVEMENT_REWARD_NUM = 12,
    PROP_OIL_EVENT = 13,
    ACHIEVEMENT_GET_REWARD = 14,
    UI_FLUSH_FOOD_COLOR = 15,
    UI_FOOD_RETURN = 16,
    UI_RESET_TIME = 17,
    UI_UNLOCK_ROLE = 18,
    ACHIEVEMENT_AD_NUM = 19,
    ACHIEVEMENT_GAME_NUM = 20,
    UI_FLUSH_REDPOINT = 21,
    ACHIEVEMENT_CUCUMENT = 22,
    UI_PAUSE = 23,
    UI_ROLE_MOVE = 24,
    UI_GUIDE_CONTINUE = 25,
    UI_GUIDE_END = 26,
    UI_GUIDE_VIEW = 27,
}
