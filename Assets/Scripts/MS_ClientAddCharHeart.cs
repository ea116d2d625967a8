using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Adds heart items to a character; the reply carries the character's heart total, the items
/// left and the gifts earned by a level up.
/// </summary>
public class MS_ClientAddCharHeart : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;
	public List<AS_Gift> giftList = new List<AS_Gift>();

	private int charUID;
	private int itemID;

	public MS_ClientAddCharHeart()
	{
	}

	public void Execute(int charUID, int itemID, int count)
	{
		url = AS_GlobalData.Instance.serverPath + "/ms_add_char_heart.php";
		isWaiting = true;
		result = false;
		UID = 0;
		giftList.Clear();
		this.charUID = charUID;
		this.itemID = itemID;

		BuildData();
		AddField("charUID", charUID);
		AddField("itemID", itemID);
		AddField("count", count);
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	/// <summary>
	/// heart is the server's total for the character and replaces the one counted up on screen;
	/// newItemCount is what is left of the heart item given.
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
			else if (string.Compare(pair.Key, "heart", true) == 0)
			{
				AS_CharData charData = AS_GlobalData.Instance.FindCharByUID(charUID);
				if (charData != null)
					charData.heart = (int)pair.Value.Number;
				AS_GlobalData.Instance.UpdateCharHeartList();
			}
			else if (string.Compare(pair.Key, "newItemCount", true) == 0)
				AS_GlobalData.Instance.UpdateExGachaTicketCount(itemID, (int)pair.Value.Number);
			else if (string.Compare(pair.Key, "giftList", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				foreach (JSONValue gift in pair.Value.Array)
				{
					if (gift.Type == JSONValueType.Object)
						giftList.Add(AS_GlobalData.Instance.ParseGiftJSONObject(gift.Obj, new AS_Gift()));
				}
			}
		}

		AS_GlobalData.Instance.isDirty = true;
		return result;
	}
}
