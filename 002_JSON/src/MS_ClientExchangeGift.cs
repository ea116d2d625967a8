using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Buys one goods item of a gift exchange shop.
/// </summary>
public class MS_ClientExchangeGift : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;

	public MS_ClientExchangeGift()
	{
	}

	public void Execute(int tableID, int buyItemID, int useItemID)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	protected override bool ParseReply(JSONObject jsonObject)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
