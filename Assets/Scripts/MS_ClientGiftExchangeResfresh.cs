using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Refreshes the goods of a gift exchange shop, paid or by watching an ad. The reply carries the
/// player's new balances and the shop's new state.
/// </summary>
public class MS_ClientGiftExchangeResfresh : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public MS_ClientGiftExchangeResfresh()
	{
	}

	public void Execute(int tableID, bool byAd)
	{
		url = AS_GlobalData.Instance.serverPath + "/ms_gift_exchange_refresh.php";
		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();
		AddField("tableID", tableID);
		AddField("byAd", byAd ? 1 : 0);
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if (string.Compare(pair.Key, "result", true) == 0)
				result = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "serverParseError", true) == 0)
				serverParseError = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "versionFail", true) == 0)
				versionFail = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "promptMsg", true) == 0)
				promptMsg = pair.Value.Str;
			else if (string.Compare(pair.Key, "UID", true) == 0)
				UID = (int)pair.Value.Number;
			else
				MS_ClientExchangeGift.ParseShopReply(pair);
		}

		// Set whatever the result, as balances may have been sent.
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}
}
