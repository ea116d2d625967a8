/// <summary>
/// One goods item of a gift exchange shop, with its sale window and its money, magic-stone and
/// exchange-point amounts.
/// </summary>
public class MS_GiftExchangeGoodsDefine
{
	public int id;
	public string startTime = string.Empty;
	public string endTime = string.Empty;
	public int money;
	public int magicStone;
	public int exchangePoint;
}
