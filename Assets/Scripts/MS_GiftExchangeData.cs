using System.Collections.Generic;

/// <summary>
/// Server state of one gift exchange shop: the goods on sale now, the resets used, and the next
/// reset in seconds since 1970-01-01.
/// </summary>
public class MS_GiftExchangeData
{
	public List<int> giftList = new List<int>();
	public int ResetCount;
	public double NextResetTime;
}
