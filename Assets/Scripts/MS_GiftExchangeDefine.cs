using System.Collections.Generic;

/// <summary>
/// One gift exchange shop: what it is paid with (the first true currency flag, else the
/// exchange ticket exTicketID), its goods, its open time and how it resets.
/// </summary>
public class MS_GiftExchangeDefine
{
	public int id;
	public string name = string.Empty;
	public int icon;
	public string startTime = string.Empty;
	public string endTime = string.Empty;

	public bool money;
	public bool magicStone;
	public bool friendPoint;
	public bool exchangePoint;
	public int exTicketID;

	public bool canReset;
	public int resetTime;
	public List<int> resetPrice = new List<int>();

	public List<MS_GiftExchangeGoodsDefine> goodsList = new List<MS_GiftExchangeGoodsDefine>();
}
