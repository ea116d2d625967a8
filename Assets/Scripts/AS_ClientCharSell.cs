/*
 * Sends a request to sell a fixed-size batch of characters and applies the reply to the shared
 * AS_GlobalData state. Execute resets the reply fields, adds one form field per sell slot and
 * sends the request. ParseReply later reads the JSON reply and updates money, exchange points and
 * the character data timestamp. It removes each reported character from the local data only when
 * the server reports success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientCharSell : AS_Client
{
	
	public bool result;
	public int UID;
	public string promptMsg = string.Empty;
	/// <summary>
	/// UIDs the server says it removed, gathered during parsing and applied only after the whole
	/// reply has been read.
	/// </summary>
	public List<int> deletedCharUID = new List<int>();
	
	/// <summary>
	/// sellCharUID must hold at least AS_Define.MAX_SELL_CHAR entries, or the loop throws
	/// IndexOutOfRangeException; each entry goes out as sellCharUID0, sellCharUID1 and so on.
	/// </summary>
	public void Execute(int[] sellCharUID)
	{
		url = AS_GlobalData.Instance.serverPath + @"/as_sell_char.php";
		isWaiting = true;
		result = false;
		UID = 0;
		// Emptied first so that UIDs from an earlier sale are not deleted a second time.
		deletedCharUID.Clear();

		BuildData();		
		for (int i = 0; i < AS_Define.MAX_SELL_CHAR; i++) {
		    AddField("sellCharUID" + i, sellCharUID[i].ToString());
		}
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}
	
	protected override bool ParseReply(JSONObject jsonObject)
	{		
		foreach (KeyValuePair< string, JSONValue> keyValue in jsonObject) 
		{
			if (string.Compare(keyValue.Key, "result", true) == 0)
				result = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "serverParseError", true) == 0)
				serverParseError = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "versionFail", true) == 0)
				versionFail = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "promptMsg", true) == 0)
				promptMsg = keyValue.Value.Str;
			else if (string.Compare(keyValue.Key, "UID", true) == 0)
				UID = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "deletedCharUID", true) == 0) {
			if (keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> itr = keyValue.Value.Array.GetEnumerator();
					while (itr.MoveNext()) {
						// Array entries that are not numbers are skipped without error.
						if (itr.Current.Type == JSONValueType.Number)
							deletedCharUID.Add((int)(itr.Current.Number));	
 	            }
				}
			}
			else if (string.Compare(keyValue.Key, "newMoney", true) == 0)
				AS_GlobalData.Instance.playerData.playerMoney = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newExchangePoint", true) == 0)
				AS_GlobalData.Instance.systemItem.exchangePoint = (int)keyValue.Value.Number;
            else if (string.Compare(keyValue.Key, "charDataTS", true) == 0)
				AS_GlobalData.Instance.charDataTS = (int)keyValue.Value.Number;
		}
		
		// Deletion waits until the loop ends because the result key may come after deletedCharUID
		// in the reply; a failed sale leaves local characters untouched.
		if (result) {
			foreach (int uid in deletedCharUID) {
				AS_GlobalData.Instance.DeleteCharacter(uid);
			}
		}
		
		// Set on both success and failure.
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}
}
