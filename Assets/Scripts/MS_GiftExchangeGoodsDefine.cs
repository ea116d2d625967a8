/// <summary>
/// One goods item of a gift exchange shop: its name, the item it gives, its sale window and its
/// price in each currency (the one of its shop's currency is used).
/// </summary>
public class MS_GiftExchangeGoodsDefine
{
	public int id;
	public string name = string.Empty;
	public int item;
	public string startTime = string.Empty;
	public string endTime = string.Empty;
	public int money;
	public int magicStone;
	public int friendPoint;
	public int exchangePoint;
	public int exTicket;
}
