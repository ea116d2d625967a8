/*
 * Fetches the list of assist candidates and refills AS_GlobalData.assistData from the reply. At
 * most AS_Define.MAX_ASSIST_LIST objects are parsed. The list is then reordered so that friends
 * come before non-friends, and within the same group leaders with a lower element1 come first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetQuestAssist : AS_Client
{
	
	public bool result;
	public int UID;
	public string promptMsg = string.Empty;

	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + @"/as_get_quest_assist.php";
		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();		
		AddField("pad", Random.Range(100000, 999999));
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(true);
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
			else if (string.Compare(keyValue.Key, "serverTS", true) == 0) {
				uint serverTime = (uint)keyValue.Value.Number;
	            AS_GlobalData.Instance.UpdateServerTime(serverTime);
			}
			else if (string.Compare(keyValue.Key, "assist", true) == 0) {
		        // All assist slots are reset as soon as the assist key is seen, even if its value
		        // turns out not to be an array.
		        AS_GlobalData.Instance.ResetAllAssist();			
				
				int assistCount = 0;
				if (keyValue.Value.Type == JSONValueType.Array) {
						
					IEnumerator<JSONValue> itr = keyValue.Value.Array.GetEnumerator();
					while (itr.MoveNext()) {
						// Stops at the cap; entries that are not objects do not use up a slot.
						if (assistCount >= AS_Define.MAX_ASSIST_LIST)
							break;
						if (itr.Current.Type == JSONValueType.Object) {
							AS_GlobalData.Instance.ParseAssistDataJSONObject(itr.Current.Obj, AS_GlobalData.Instance.assistData[assistCount]);		
							assistCount++;
						}
	 	            }
					
					// A pairwise swap pass over every assistData slot. Slot j is swapped into i
					// when j is a friend and i is not, or when j's leader has a lower element1.
					// The pair is skipped when i is a friend and j is not, or when j's leader ID
					// is 0, so empty slots never move forward. For example, element1 values 3, 1,
					// 2 for three non-friends end up as 1, 2, 3.
					for (int i = 0; i < AS_GlobalData.Instance.assistData.Length; i++) {
						for (int j = i+1; j < AS_GlobalData.Instance.assistData.Length; j++) {
	
							int charId1 = AS_GlobalData.Instance.assistData[i].data.leaderChar.ID;
							int charId2 = AS_GlobalData.Instance.assistData[j].data.leaderChar.ID;
							if (AS_GlobalData.Instance.assistData[i].friend && !AS_GlobalData.Instance.assistData[j].friend || charId2 == 0)
								continue;
							
							if (!AS_GlobalData.Instance.assistData[i].friend && AS_GlobalData.Instance.assistData[j].friend || (int)AS_CharacterTable.Instance.GetCharDefine(charId1).element1 > (int)AS_CharacterTable.Instance.GetCharDefine(charId2).element1) {
								AS_AssistData temp = AS_GlobalData.Instance.assistData[i];
								AS_GlobalData.Instance.assistData[i] = AS_GlobalData.Instance.assistData[j];
								AS_GlobalData.Instance.assistData[j] = temp;
							}
						}
					}
				}
			}			
		}
		
		return result;
	}

}
