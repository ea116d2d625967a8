using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Buys one goods item of a gift exchange shop. The reply carries the player's new balances, what
/// was received and the shop's new state.
/// </summary>
public class MS_ClientExchangeGift : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public MS_ClientExchangeGift()
	{
	}

	public void Execute(int tableID, int buyItemID, int useItemID)
	{
		url = AS_GlobalData.Instance.serverPath + "/ms_exchange_gift.php";
		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();
		AddField("tableID", tableID);
		AddField("giftID", buyItemID);
		AddField("useItemID", useItemID);
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	protected override bool ParseReply(JSONObject jsonObject)
	{
		int item = 0;
		int newItemCount = 0;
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
			else if (string.Compare(pair.Key, "item", true) == 0)
				item = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newItemCount", true) == 0)
				newItemCount = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "charDataTS", true) == 0)
				AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "newCharacter", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				foreach (JSONValue newChar in pair.Value.Array)
				{
					if (newChar.Type != JSONValueType.Object)
						continue;
					AS_CharData charData = new AS_CharData();
					AS_GlobalData.Instance.ParseCharDataJSONObject(newChar.Obj, charData);
					AS_GlobalData.Instance.StoreNewCharacter(charData);
				}
			}
			else
				ParseShopReply(pair);
		}

		if (item > 0)
			AS_GlobalData.Instance.UpdateItemCount(item, newItemCount);

		// Set whatever the result, as balances may have been sent.
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}

	/// <summary>
	/// The keys an exchange and a refresh reply share: the player's new balances, the exchange
	/// tickets that changed and the shop's new state; any other key is left alone.
	/// </summary>
	public static void ParseShopReply(KeyValuePair<string, JSONValue> pair)
	{
		if (string.Compare(pair.Key, "newMoney", true) == 0)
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
}
