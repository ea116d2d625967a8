/*
 * Plain data holders for a point event: a button's event, quest, zone, icon and time strings, a
 * gift with its condition and received flag, and a gift for a rank range.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_PointEventButton
{
	public int EventID;
	public int QuestId;
	public string ButtonIcon;
	public string startTime;
	public string endTime;
	public int ZoneId;
}

public class AS_PointEventGift
{
	public AS_LoginGiftInfo Gift = new AS_LoginGiftInfo();
	public int ConditionString;
	public int Condition;
	public bool Receive;
}

public class AS_PointEventGiftRank
{
	public int RangeBegin = 0;
	public int RangeEnd = 0;
	public int ConditionString = 0;

	public AS_Gift Gift = new AS_Gift();
}
