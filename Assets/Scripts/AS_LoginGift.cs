/*
 * Holds one month of login bonus data: year, month, day count and up to MAX_INFO gift entries.
 */
using UnityEngine;
using Boomlagoon.JSON;

//============================================================
// AS_LoginGift
// ログインボーナス情報
//============================================================
public class AS_LoginGiftInfo {
	public AS_LoginGiftType			type;
	public int						number;
	public int						count = 1;
}

public class AS_LoginGift {
	public static readonly int		MAX_INFO = 32;

	public int						year;
	public int						month;
	public int						totalDay;
	/// <summary>
	/// Slots stay null until they are filled.
	/// </summary>
	public AS_LoginGiftInfo[]		gift = new AS_LoginGiftInfo[MAX_INFO];
}
