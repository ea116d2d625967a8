using UnityEngine;
using Boomlagoon.JSON;

public class AS_GiftExchangeDefine
{
	public int		id;
	public int		money;				// Need money for exchange
	public int		exchangePoint;		// Need point for exchange
	/// <summary>
	/// A percentage from 0 to 100.
	/// </summary>
	public int		discount;			// 0~100
	public int		maxCount;			// how many can buy a day
	public string	startTime;			// when this item is available
	public string	endTime;
	
	public AS_Gift gift;
}
