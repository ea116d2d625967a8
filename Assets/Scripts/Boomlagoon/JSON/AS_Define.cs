/*
 * Declares the shared enums and plain data structs that battle, drop, shop, quest and
 * reply-parsing code pass around; nothing here has behaviour of its own. Most enums pin explicit
 * numbers, several with gaps, so a member keeps its number when others are added or removed.
 * Casting an unused number, such as 2 to AS_ActionType, gives an unnamed value rather than an
 * error. The structs are value types, so copies are independent, and unset fields read as zero,
 * false, null or DateTime.MinValue.
 */
using UnityEngine;
using System;

public enum AS_AbilityApplyType
{
    ALWAYS = 1,
    ATTACK = 2,
    DEFENCE = 3,
}

/// <summary>
/// Values run 1 to 21 with no gaps; a cast from an int matches by these numbers, not by the names.
/// </summary>
public enum AS_ActionArea
{
    SINGLE = 1,
    ALL = 2,
    CROSS = 3,
    COLUMN_1 = 4,
    COLUMN_2 = 5,
    COLUMN_3 = 6,
    ROW = 7,
    X = 8,
    TOP_BOTTOM_ROW = 9,
    LEFT_SLASH = 10,
    RIGHT_SLASH = 11,
    CORNERS = 12,
    FOUR = 13,
    DOUBLE_FRONT = 14,
    DOUBLE_BACK = 15,
    H = 16,
    ROTATED_H = 17,
    ROW_1 = 18,
    ROW_2 = 19,
    ROW_3 = 20,
    ALL_EXCLUDE_SELF = 21,
}

public enum AS_ActionPos
{
    NORMAL_MOVE = 1,
    NOT_MOVE = 2,
    FLASH_MOVE = 3,
}

public enum AS_ActionType
{
    ATTACK = 1,
    HEAL = 3,
    SUPPORT = 4,
}

/// <summary>
/// CHAR_ENTER is pinned to 6; the first four values run 0 to 3.
/// </summary>
public enum AS_CharacterState
{
    /// <summary>
    /// CHAR_ACTION, CHAR_FINISH and CHAR_DEAD take 1, 2 and 3 implicitly, so inserting a member
    /// above them would shift all three.
    /// </summary>
    CHAR_WAIT = 0,
    CHAR_ACTION,
    CHAR_FINISH,
    CHAR_DEAD,
    CHAR_ENTER = 6,
}

public enum AS_DropType
{
    /// <summary>
    /// INVALID is 0, the value of an unset field, which keeps a zeroed drop apart from every real
    /// type; the rest run 1 to 16 without gaps.
    /// </summary>
    INVALID = 0,
    MONEY = 1,
    SOUL = 2,
    S_STONE = 3,
    R_STONE = 4,
    BS_STONE = 5,
    BR_STONE = 6,
    EXP = 7,
    ITEM = 8,
    TREASURE = 9,
    EGG_1 = 10,
    EGG_2 = 11,
    EGG_3 = 12,
    EGG_4 = 13,
    EGG_5 = 14,
    POINT = 15,
    EX_TICKET = 16,
}

public enum AS_EffectType
{
    SMOOTH_MOVE = 0,
    PARTICLES = 1,
}

public struct AS_EggDrop
{
    public int eggID;
    public int eggLevel;
    public int eggSync;
    public int UID;
}

/// <summary>
/// MAX_ELE aliases ELE_DARK (5), so loops up to MAX_ELE include dark.
/// </summary>
public enum AS_Element
{
    INVALID = 0,
    ELE_FIRE = 1,               // 1
    ELE_WATER,                  // 2
    ELE_WOOD,                   // 3
    ELE_LIGHT,                  // 4
    ELE_DARK,                   // 5

    MAX_ELE = ELE_DARK,
}

/// <summary>
/// Bits start at 2, not 1. Bit position equals the AS_Element value, e.g. WATER(2) becomes
/// 1&lt;&lt;2 = 4.
/// </summary>
[FlagsAttribute]
public enum AS_ElementBit
{
    FIRE = 2,
    WATER = 4,
    WOOD = 8,
    LIGHT = 16,
    DARK = 32,
}

public struct AS_FormulaDefine
{
    public int id;
    public int output;

    /// <summary>
    /// One ingredient of a formula: the item ID and how many of it.
    /// </summary>
    public struct ITEM_INPUT
    {
        public int item;
        public int count;
    }
    /// <summary>
    /// Null in a default AS_FormulaDefine until an array is assigned, so code reading input from
    /// such a value must expect null.
    /// </summary>
    public ITEM_INPUT[] input;
}

public struct AS_GoodsDefine
{
    public string id;
    public string Name;
    public int type;
    public int count;
    public int freeCount;
    public float price;
    public bool special;
    public string BonusDes;

    public bool OneTime;
    public int maxBuy;
    public bool resetCounterWeekly;

    public bool displayCheck;

    public AS_BannerDefine banner;

    /// <summary>
    /// Both are DateTime.MinValue when the struct is created without setting them.
    /// </summary>
    public DateTime eventStartTime;
    public DateTime eventEndTime;
}

public enum AS_HitTextType
{
    FUSION = 0,
    CRITICAL = 1,
    OVERKILL = 2,
    CHARGE = 3,
    RESIST = 4,
}

public enum AS_HitType
{
    DIRECT_HIT = 1,
    SHOT_HIT = 2,
    SELF_EFFECT = 3,
    TEAM_EFFECT = 4,
}

/// <summary>
/// accumulatedRate holds running sums of rate for weighted random picks.
/// </summary>
[Serializable]
public struct AS_ItemDrop
{
    public int itemID;
    public int count;
    /// <summary>
    /// For example, rates 0.2, 0.5 and 0.3 give accumulatedRate 0.2, 0.7 and 1.0; the last sum
    /// equals the total of all rates.
    /// </summary>
    public float rate;
    public float accumulatedRate;
}

namespace Boomlagoon.JSON
{
    /// <summary>
    /// MS_CharHeartSettingTable.ParseJson and the MS_Client reply parsers test Type against these
    /// before reading Array, Obj or Number.
    /// </summary>
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}

public struct AS_LevelStat
{
    public int HP;
    public int ATK;
    public int DEF;
    public int HEL;
}

public enum AS_LogLevel
{
    DEBUG   = 0,
    WARNING = 1,
    ERROR   = 2,
};

public enum AS_ModifierApplyTime
{
    /// <summary>
    /// AS_TurnAddFixedSPModifier sets TURN in its constructor; 2 and 5 have no member.
    /// </summary>
    ALWAYS = 1,
    ONCE = 3,
    TURN = 4,
    SECTION = 6,
};

public enum AS_ModifierProcessOrder
{
    PRE_PROCESS = 1,
    NORMAL = 2,
    POST_PROCESS = 3,
};

public enum AS_NextScene
{
    INIT = 0,
    NEW_GAME = 1,
    ENTER_GAME = 2,
    BATTLE = 3,
    BACK_HOME = 4,
    RAID_BOSS = 5,
}

public enum AS_PaymentMethod
{
    UNKNOWN = 0,
    GOOGLE_PLAY = 1,
    APP_STORE = 2,
}

[Serializable]
public struct AS_PlayerRankDefine
{
    public int rank;
    public int cost;
    public int stamina;
    public int friend;
    public int exp;
}

[Serializable]
public struct AS_QuestEnemyDefine
{
    public int ID;
    public int level;
    public float rate;
    public int count;
    public int pos;
    public int motherCharID;
    /// <summary>
    /// Running sum of rate, used the same way as in AS_ItemDrop.
    /// </summary>
    public float accumulatedRate;
};

[Serializable]
public struct AS_QuestTerrainStateDefine
{
    public int ID;
    public int startTurn;
    public bool isRepeat;
    public int coolDown;
};

public enum AS_Sex
{
    NEUTRAL = 0,
    MALE = 1,
    FEMALE = 2,
};

public struct AS_ShopBuyCount
{
    public int count;
}

/// <summary>
/// TOTAL_SIDE is the number of sides (2) and can size per-side arrays.
/// </summary>
public enum AS_Side
{
    PLAYER_SIDE = 0,
    /// <summary>
    /// ENEMY_SIDE takes 1 implicitly; a member added before TOTAL_SIDE would raise TOTAL_SIDE with
    /// it.
    /// </summary>
    ENEMY_SIDE,
    TOTAL_SIDE,
}

public enum AS_SkillApplyType
{
    FOREVER = 1,
    ONCE = 2,
    TURN = 3,
};

public enum AS_SkillTargetType
{
    SELF = 1,
    TEAM = 2,
    ALLY = 3,
    ENEMY = 4,
    ALL_ENEMY = 5,
    TEAM_EXCLUDE_SELF = 6,
    ENVIRONMENT = 8,
};

public enum AS_SkillType
{
    ATTACK = 1,
    HEAL = 2,
    SUPPORT = 3,
    LEADER = 4,
    TERRAIN = 5,
}

public enum AS_SupportInstanceType
{
    /// <summary>
    /// NONE is 0, the value of an unset field.
    /// </summary>
    NONE = 0,
    AS_SKILL_INSTANCE = 1,
    AS_PRE_SKILL_INSTANCE = 2,
    AS_POST_SKILL_INSTANCE = 3,
    AS_ITEM_INSTANCE = 4,
    AS_TERRAIN_STATE_INSTANCE = 5,
}

public enum AS_UnitType
{
    NONE = 0,
    BALANCE = 1,
    ASSASSIN = 2,
    TANK = 3,
    RANGER = 4,
    MAGE = 5,
    HEALER = 6,
}

public enum AS_VoiceType
{
    APPEAR = 0,
    ATTACK = 1,
    SKILL = 2,
    WIN = 3,
}

/// <summary>
/// Created with new ActionDamageInfo(), both totals start at 0 and all three flags at false.
/// </summary>
public struct ActionDamageInfo
{
    public float totalDamage;
    public float totalNoDefenceDamage;
    public bool isCritical;
    public bool isKiller;
    public bool isDestroyBarrier;
}
