/*
 * Sends a quest-entry request that describes the current party and an optional assist character.
 * ParseReply updates stamina and energy and, on success, loads the quest prediction from the
 * reply. When battle snapshots are enabled, it also writes the whole reply to a file.
 */
using UnityEngine;
using System.IO;
using Boomlagoon.JSON;

public class AS_ClientEnterQuest : AS_Client
{
	
	public bool result;
	private int UID;
	public string promptMsg = string.Empty;
	public string errorMsg = string.Empty;
	
	public void Execute(int questID, int mode, int buyQuestID, int ownerUID, int raidUID, int energyUse)
	{
		InternalExecute(questID, mode, buyQuestID, ownerUID, raidUID, energyUse);
	}
	
	private void InternalExecute(int questID, int mode, int buyQuestID, int ownerUID, int raidUID, int energyUse)
	{
		url = AS_GlobalData.Instance.serverPath + @"/as_enter_quest.php";
		isWaiting = true;
		result = false;
		UID = 0;
		
		BuildData();		
		AddField("questID", questID);	
		AddField("pad", Random.Range(100000, 999999));
		AddField("mode", mode);
		AddField("buyQuestID", buyQuestID);
		AddField("ownerUID", ownerUID);
		AddField("raidUID", raidUID);	
		AddField("energyUse", energyUse);
		
		// party chars
		int charCount = 0;
		// Stays -1 if the leader's slot is empty.
		int charLeaderIndex = -1;
		int leaderUID = 0;
		int curParty = AS_GlobalData.Instance.curParty;
		int curLeader = AS_GlobalData.Instance.partyData[curParty].charLeader;
		
		// Only slots with a positive UID are sent, packed into consecutive indices, so leaderIndex
		// counts packed characters rather than slots. For example, slot UIDs 0, 12, 0, 34 with the
		// leader in slot 3 send charID0 and charID1, and leaderIndex is 1.
		for (int i = 0; i < AS_BattleDefine.MAX_BATTLE_SLOT; i++) {
			int charUID = AS_GlobalData.Instance.partyData[curParty].charUID[i];
			if (charUID > 0) {
				AS_CharData data = AS_GlobalData.Instance.FindCharByUID(charUID);
				
				if (curLeader == i) {
					charLeaderIndex = charCount;
					leaderUID = data.UID;
				}
				
				AddField("charID"+charCount, data.ID);
				AddField("charLevel"+charCount, data.level);
				charCount++;
			}
		}
		
		AddField("leaderIndex", charLeaderIndex);	
		AddField("leaderUID", leaderUID);
		
		// assist char
		if (AS_GlobalData.Instance.curAssist != null) {
			AddField("friendPlayerUID", AS_GlobalData.Instance.curAssist.data.UID);
			// An assistLeaderSelect of 0 sends the assist player's leaderChar; any other value
			// sends leaderChar2.
			if (AS_GlobalData.Instance.assistLeaderSelect == 0) {
				AddField("friendCharID", AS_GlobalData.Instance.curAssist.data.leaderChar.ID);
				AddField("friendCharLevel", AS_GlobalData.Instance.curAssist.data.leaderChar.level);
			}
			else {
				AddField("friendCharID", AS_GlobalData.Instance.curAssist.leaderChar2.ID);
				AddField("friendCharLevel", AS_GlobalData.Instance.curAssist.leaderChar2.level);
			}
		}
		else {
			// With no assist, zeros are sent for all three assist fields.
			AddField("friendPlayerUID", 0 );
			AddField("friendCharID", 0);
			AddField("friendCharLevel", 0);
		}
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(true);
	}
	
	protected override bool ParseReply(JSONObject jsonObject)
	{		
		
		AS_QuestPrediction.Instance.Reset();
		
		JSONValue value;
		
		// Each key is read with a type check, so a missing or wrongly typed value leaves the
		// current field or global unchanged.
		value = jsonObject.GetValue("result");
		if (value != null && value.Type == JSONValueType.Number)
			result = (int)value.Number == 0 ? false : true;

		value = jsonObject.GetValue("versionFail"); 
		if (value != null && value.Type == JSONValueType.Number)
			versionFail = (int)value.Number == 0 ? false : true;
		
		value = jsonObject.GetValue("promptMsg");
		if (value != null && value.Type == JSONValueType.String)
			promptMsg = value.Str;
		
		value = jsonObject.GetValue("errorMsg");
		if (value != null && value.Type == JSONValueType.String)
			errorMsg = value.Str;
		
		value = jsonObject.GetValue("UID");
		if (value != null && value.Type == JSONValueType.Number)
			UID = (int)value.Number;
		
		value = jsonObject.GetValue("newStamina");
		if (value != null && value.Type == JSONValueType.Number) {
			AS_GlobalData.Instance.playerData.stamina = (float)value.Number;
        }
		
		value = jsonObject.GetValue("newEnergy");
		if (value != null && value.Type == JSONValueType.Number) {
			AS_GlobalData.Instance.playerData.energy = (float)value.Number;
        }
		
		AS_QuestPrediction.Instance.Reset();
		
		// Prediction data is parsed only when entry succeeded.
		if (result) {
			AS_QuestPrediction.Instance.ParsePredictionJSONObject(jsonObject);
			
			if (AS_GlobalData.Instance.battleSnapshotEnabled) {
				string predictionFilePath = Application.persistentDataPath + AS_QuestPrediction.PREDICTION_SAVE;
				// When snapshotDecoded is false, the reply is encrypted with the prediction's key
				// and IV at key size 256 and block size 128 before it is written. Otherwise it is
				// written as plain tab-formatted text.
				if (!AS_GlobalData.Instance.snapshotDecoded) {
					AS_Protect.SetKey(AS_QuestPrediction.Instance.SAVE_KEY);
					AS_Protect.SetIV(AS_QuestPrediction.Instance.SAVE_IV);
					
					AS_Protect.keySize = 256;
					AS_Protect.blockSize = 128;
					
					string encrypted = AS_Protect.EncryptRJ256(jsonObject.ToTabString());
					File.WriteAllText(predictionFilePath, encrypted);

				}
				else {
					File.WriteAllText(predictionFilePath, jsonObject.ToTabString());
				}
			}
			
			// The prediction's checkNumber1 is copied into global data after parsing.
			AS_GlobalData.Instance.checkNumber1 = AS_QuestPrediction.Instance.checkNumber1;
		}
		
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}

}
