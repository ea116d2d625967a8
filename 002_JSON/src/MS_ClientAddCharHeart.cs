using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Uses heart items on a character. On success the reply's heart value and item count replace
/// the local ones; the reply carries the gifts earned by a heart level up.
/// </summary>
public class MS_ClientAddCharHeart : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;
	public List<AS_Gift> giftList = new List<AS_Gift>();

	private int charUID;
	private int itemID;
	private int heart = -1;
	private int newItemCount = -1;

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
		heart = -1;
		newItemCount = -1;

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

	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if (string.Compare(pair.Key, "result", true) == 0)
			{
				result = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if (string.Compare(pair.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if (string.Compare(pair.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if (string.Compare(pair.Key, "promptMsg", true) == 0)
			{
				promptMsg = pair.Value.Str;
			}
			else if (string.Compare(pair.Key, "UID", true) == 0)
			{
				UID = (int)pair.Value.Number;
			}
			else if (string.Compare(pair.Key, "heart", true) == 0)
			{
				heart = (int)pair.Value.Number;
			}
			else if (string.Compare(pair.Key, "newItemCount", true) == 0)
			{
				newItemCount = (int)pair.Value.Number;
			}
			else if (string.Compare(pair.Key, "giftList", true) == 0)
			{
				if (pair.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue j in pair.Value.Array)
					{
						if (j.Type == JSONValueType.Object)
						{
							giftList.Add(AS_GlobalData.Instance.ParseGiftJSONObject(j.Obj, new AS_Gift()));
						}
					}
				}
			}
		}

		// The local values change only on success; the item count the buttons show comes from here.
		if (result)
		{
			AS_CharData charData = AS_GlobalData.Instance.FindCharByUID(charUID);
			if (charData != null && heart >= 0)
			{
				charData.heart = heart;
			}
			if (newItemCount >= 0)
			{
				AS_GlobalData.Instance.UpdateExGachaTicketCount(itemID, newItemCount);
			}
		}
		AS_GlobalData.Instance.isDirty = true;

		return result;
	}
}
