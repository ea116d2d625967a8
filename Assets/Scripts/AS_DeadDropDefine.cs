/*
 * Holds an enemy's death-drop chances and the item, treasure and egg it can give.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_DeadDropDefine
{
	public static readonly int TABLE_SIZE = 3;
	public static readonly int ITEM_INDEX = 0;
	public static readonly int TREASURE_INDEX = 1;
	public static readonly int EGG_INDEX = 2;
	/// <summary>
	/// Ordered to match ITEM_INDEX, TREASURE_INDEX and EGG_INDEX, as are rateTable's TABLE_SIZE
	/// slots.
	/// </summary>
	public static AS_DropType[] typeTable = {AS_DropType.ITEM, AS_DropType.TREASURE, AS_DropType.EGG_1};

	public float itemRate;
	public float treasureRate;
	public float eggRate;
	public int treasureID;
	public int eggID;
	public int eggLevel;
	public int eggSync;
	public int itemID;
	public int itemCount;
	public float[] rateTable = new float[TABLE_SIZE];
}
