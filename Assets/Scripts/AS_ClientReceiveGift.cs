/*
 * Claims one gift from the server through as_receive_gift.php and applies the reply to the
 * client's cached state. Execute clears every reply field and sends the gift ID, and ParseReply
 * then walks the JSON keys in one pass. Plain keys such as money or item record what the gift
 * granted. Keys prefixed with new overwrite the player's totals in AS_GlobalData, and newCharacter
 * objects are parsed and stored as new characters. Item and extra gacha ticket counts are applied
 * after the loop, and the cache is then marked for saving.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
public class AS_ClientReceiveGift : AS_Client
{
	public bool result;
	public int UID;
	public int deletedGiftUID;
	public int money;
	public int magicStone;
	public int friendPoint;
	public int charID;
	public int charCount;
	public int item;
	public int itemCount;
	public int newItemCount;
	public int gachaTicket;
	public int staminaTicket;
	public int continueTicket;
	public int energyTicket;
	public int questTicket;
	public int exGachaTicketID;
	public int exGachaTicketCount;
	public int newExGachaTicketCount;
	public string promptMsg = string.Empty;


	public AS_ClientReceiveGift()
	{
	}


	public void Execute(int giftUID)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_receive_gift.php";

		// Every grant field is zeroed first, because ParseReply only assigns keys that are present
		// in the reply, and a missing key must read as nothing granted.
		isWaiting = true;
		result  = false;
		UID = 0;
		deletedGiftUID = 0;
		money = 0;
		magicStone = 0;
		friendPoint = 0;
		charID = 0;
		charCount = 0;
		item = 0;
		itemCount = 0;
		newItemCount = 0;
		gachaTicket  = 0;
		staminaTicket  = 0;
		continueTicket  = 0;
		energyTicket = 0;
		questTicket = 0;
		exGachaTicketID = 0;
		exGachaTicketCount = 0;
		newExGachaTicketCount = 0;

		BuildData();

		AddField("giftUID", giftUID.ToString());

		SendRequest_2();
	}


	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}


	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// Key comparison ignores case, so RESULT and result both match. Unknown keys are
			// skipped.
			if (string.Compare(kvp.Key, "result", true) == 0)
			{
				result = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "promptMsg", true) == 0)
			{
				promptMsg = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "UID", true) == 0)
			{
				UID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "giftUID", true) == 0)
			{
				deletedGiftUID = (int)kvp.Value.Number;
				// The gift is dropped from the local list whenever giftUID appears, independent of
				// the result flag.
				AS_GlobalData.Instance.DeleteGift(deletedGiftUID);
			}
			else if (string.Compare(kvp.Key, "money", true) == 0)
			{
				money = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "magicStone", true) == 0)
			{
				magicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "friendPoint", true) == 0)
			{
				friendPoint = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "char", true) == 0)
			{
				charID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "charCount", true) == 0)
			{
				charCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "item", true) == 0)
			{
				item = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "itemCount", true) == 0)
			{
				itemCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newItemCount", true) == 0)
			{
				newItemCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newMoney", true) == 0)
			{
				// Keys prefixed with new carry the player's updated totals. They are written
				// straight into the global player data rather than added to it.
				AS_GlobalData.Instance.playerData.playerMoney = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newMagicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.magicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newFreeMagicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.freeMagicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newFriendPoint", true) == 0)
			{
				AS_GlobalData.Instance.playerData.friendPoint = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newCharacter", true) == 0)
			{
				// newCharacter must be an array; any other type is ignored, and so are non-object
				// elements inside it. Each object is parsed into its own fresh AS_CharData before
				// it is stored.
				if (kvp.Value.Type == JSONValueType.Array)
				{
					IEnumerator<JSONValue> it = kvp.Value.Array.GetEnumerator();
					while (it.MoveNext())
					{
						if (it.Current.Type == JSONValueType.Object)
						{
							AS_CharData charData = new AS_CharData();
							AS_GlobalData.Instance.ParseCharDataJSONObject(it.Current.Obj, charData);
							AS_GlobalData.Instance.StoreNewCharacter(charData);
						}
					}
				}
			}
			else if (string.Compare(kvp.Key, "charDataTS", true) == 0)
			{
				AS_GlobalData.Instance.charDataTS = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "gacha", true) == 0)
			{
				// The unprefixed ticket keys hold only the amount granted. The matching
				// new-prefixed keys below hold the totals that go into systemItem.
				gachaTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "stamina", true) == 0)
			{
				staminaTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "continue", true) == 0)
			{
				continueTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "energy", true) == 0)
			{
				energyTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "quest", true) == 0)
			{
				questTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newGacha", true) == 0)
			{
				AS_GlobalData.Instance.systemItem.gachaTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newStamina", true) == 0)
			{
				AS_GlobalData.Instance.systemItem.staminaTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newContinue", true) == 0)
			{
				AS_GlobalData.Instance.systemItem.continueTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newEnergy", true) == 0)
			{
				AS_GlobalData.Instance.systemItem.energyTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newQuest", true) == 0)
			{
				AS_GlobalData.Instance.systemItem.questTicket = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "exGachaTicketID", true) == 0)
			{
				exGachaTicketID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "exGachaTicketCount", true) == 0)
			{
				exGachaTicketCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "newExGachaTicketCount", true) == 0)
			{
				newExGachaTicketCount = (int)kvp.Value.Number;
			}
		}

		// update item count in local cache.
		if (item > 0)
		{
			// This is applied after the loop because the item ID and its new count arrive as
			// separate keys in any order. For example, item 12 with newItemCount 3 calls
			// UpdateItemCount(12, 3). An absent item key leaves item at 0 and skips the update.
			AS_GlobalData.Instance.UpdateItemCount(item, newItemCount);
		}

		// update gacha ticket count in local cache.
		if (exGachaTicketID > 0)
		{
			// Extra gacha tickets use the same deferral: only a positive exGachaTicketID triggers
			// the update with the new total.
			AS_GlobalData.Instance.UpdateExGachaTicketCount(exGachaTicketID, newExGachaTicketCount);
		}

		// Save Data
		AS_GlobalData.Instance.isDirty = true;

		// isDirty is set on every parse, including when result is false. The return value is false
		// if the result key is absent.
		return result;
	}
}
