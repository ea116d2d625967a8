/*
 * Declares the integer codes used for achievement groups, types and dependencies, and the plain
 * data holders for one achievement and for a timed list of achievements. The codes are ints, not
 * an enum, and they overlap between sections: GROUP_N and LOGIN are both 1. The meaning of a code
 * therefore depends on which field it is compared with. The holder classes only store values; no
 * parsing or logic appears here.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// The same number appears under different names in different sections, so compare a code only
/// against constants from the section that matches the field.
/// </summary>
public class AS_AchievementType
{
	public static readonly int NONE = 0x0;
	public static readonly int GROUP_N = 0x1;
	public static readonly int GROUP_T = 0x2;
	public static readonly int GROUP_E = 0x3;

	//TYPE
	public static readonly int LOGIN = 0x1;
	public static readonly int LEVEL = 0x2;
	public static readonly int CHAR = 0x3;
	public static readonly int QUEST = 0x4;
    public static readonly int KILL = 0x7;
    public static readonly int FRIEND_ADD = 0x17;

	public static readonly int FRIEND = 0x5;
	public static readonly int ASSIST = 0x6;
	public static readonly int ASSIST_ASTRANGER = 0x10;
	public static readonly int UPGRADE = 0xD;
	public static readonly int EVOLVE = 0x13;
	public static readonly int TERRAIN = 0x18;

	//DEPEND
	public static readonly int QUEST_TYPE = 0x8;
	public static readonly int KILL_ID = 0x9;
	public static readonly int COMPLETE = 0xA;
	public static readonly int QUEST_LIST = 0xB;
    public static readonly int QUEST_LIST_R = 0xC;
	public static readonly int CHAR3RARE = 0xE;
	public static readonly int CHAR5RARE = 0xF;
	public static readonly int GACHA_FRIEND = 0x11;
	public static readonly int GACHA_RARE = 0x12;
    /// <summary>
    /// These codes are spread across the range; for example, 0x14 to 0x16 sit between the type and
    /// dependency entries.
    /// </summary>
    public static readonly int DUNGOEN_MONEY = 0x14;
    public static readonly int OVERKILL = 0x15;
    public static readonly int CHAR_LEVEL = 0x19;
    // Gift exchange counts (exchanges, money paid, souls paid); the achievement data uses the same codes.
    public static readonly int GIFT_EXCHANGE = 0x1A;
    public static readonly int GIFT_EXCHANGE_MONEY = 0x1B;
    public static readonly int GIFT_EXCHANGE_SOUL = 0x1C;
}

/// <summary>
/// Every list and object field starts non-null, so a define made with new can be filled field by
/// field without null checks.
/// </summary>
public class AS_AchievementDefine
{
    public int id = 0;
    public int type = 0;
    public int cdCount = 0;
    public int version = 0;
    public int depend = 0;
    public int curCount = 0;
    public int completedAt = 0; //timestamp
    /// <summary>
    /// -1 is the starting value, unlike the other numeric fields, which start at 0.
    /// </summary>
    public int week = -1;
    public bool gain = false;
    public string text = null;
    public string subject = null;
    /// <summary>
    /// Each define gets its own empty list, so adding IDs to one define never affects another.
    /// </summary>
    public List<int> cdID = new List<int>();
    /// <summary>
    /// new DateTime() is DateTime.MinValue, so an unset start or end compares as earlier than any
    /// real time.
    /// </summary>
    public DateTime start = new DateTime();
    public DateTime end = new DateTime();
	public AS_LoginGiftInfo gift = new AS_LoginGiftInfo();
	public bool alwayDisplay = false;
    public bool hide = false;
    public int freeGacha = 0;
    public bool random = false;
    public bool bingo = false;
}

/// <summary>
/// A time window plus the achievements in it; the table starts empty and each instance has its own
/// list.
/// </summary>
public class AS_AchievementList
{
    public DateTime startTime = new DateTime();
    public DateTime endTime = new DateTime();

    public List<AS_AchievementDefine> table = new List<AS_AchievementDefine>();
}
