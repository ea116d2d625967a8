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
			else if (string.Compare(pair.Key, "newMoney", true) == 0)
				AS_GlobalData.Instance.playerData.playerMoney = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newMagicStone", true) == 0)
				AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newFreeMagicStone", true) == 0)
				AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newFriendPoint", true) == 0)
				AS_GlobalData.Instance.playerData.friendPoint = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newExchangePoint", true) == 0)
				AS_GlobalData.Instance.systemItem.exchangePoint = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "exGachaTicket", true) == 0 && pair.Value.Type == JSONValueType.Object)
			{
				// {ticketID: newCount, ...} for the tickets that changed.
				foreach (KeyValuePair<string, JSONValue> ticket in pair.Value.Obj)
					AS_GlobalData.Instance.UpdateExGachaTicketCount(System.Convert.ToInt32(ticket.Key), (int)ticket.Value.Number);
			}
			else if (string.Compare(pair.Key, "shop", true) == 0 && pair.Value.Type == JSONValueType.Object)
				MS_ClientGetGiftExchangeList.ParseShopData(pair.Value.Obj);
		}

		// Set whatever the result, as balances may have been sent.
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}
}
