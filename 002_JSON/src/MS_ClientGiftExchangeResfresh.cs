using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Refreshes the goods of a gift exchange shop, paid or by watching an ad.
/// </summary>
public class MS_ClientGiftExchangeResfresh : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;

	public MS_ClientGiftExchangeResfresh()
	{
	}

	public void Execute(int tableID, bool byAd)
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
