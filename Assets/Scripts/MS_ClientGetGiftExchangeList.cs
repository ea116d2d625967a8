using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Gets the gift exchange shops' data (AS_GlobalData.giftExchangeDataList).
/// </summary>
public class MS_ClientGetGiftExchangeList : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public MS_ClientGetGiftExchangeList()
	{
	}

	/// <summary>
	/// timeStamp is the one of the list held now; the server leaves the list out when it is unchanged.
	/// </summary>
	public void Execute(int timeStamp)
	{
		url = AS_GlobalData.Instance.serverPath + "/ms_get_gift_exchange_list.php";
		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();
		AddField("timeStamp", timeStamp);
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	/// <summary>
	/// A giftExchangeList in the reply replaces every shop held; without one the held list stays.
	/// </summary>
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
			else if (string.Compare(pair.Key, "giftExchangeTimeStamp", true) == 0)
				AS_GlobalData.Instance.giftExchangeTimeStamp = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "serverTimeZoneOffset", true) == 0)
				AS_GlobalData.Instance.serverTimeZoneOffset = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "giftExchangeList", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				AS_GlobalData.Instance.giftExchangeDataList.Clear();
				foreach (JSONValue shop in pair.Value.Array)
				{
					if (shop.Type == JSONValueType.Object)
						ParseShopData(shop.Obj);
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Stores one shop's state {id, giftList, resetCount, nextResetTime} under its id.
	/// </summary>
	public static void ParseShopData(JSONObject shop)
	{
		int id = 0;
		MS_GiftExchangeData data = new MS_GiftExchangeData();
		foreach (KeyValuePair<string, JSONValue> pair in shop)
		{
			if (string.Compare(pair.Key, "id", true) == 0)
				id = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "resetCount", true) == 0)
				data.ResetCount = (int)pair.Value.Number;
			else if (string.Compare(pair.Key, "nextResetTime", true) == 0)
				data.NextResetTime = pair.Value.Number;
			else if (string.Compare(pair.Key, "giftList", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				foreach (JSONValue giftID in pair.Value.Array)
				{
					if (giftID.Type == JSONValueType.Number)
						data.giftList.Add((int)giftID.Number);
				}
			}
		}
		AS_GlobalData.Instance.giftExchangeDataList[id] = data;
	}
}
