/*
 * Reports the outcome of a finished quest or raid battle to the server and folds the reply into
 * the shared AS_GlobalData state. Execute hands its arguments to InternalExecute. InternalExecute
 * clears this object's totals, the raid values and two point-event values in AS_GlobalData, and
 * notes whether the quest was already cleared. It then sends the battle results, the used items
 * and the check-number lists. ParseReply walks every top-level key of the reply and writes player
 * totals, rewards, inventory, event points and raid data as it meets them. Stamina, energy and new
 * characters are held back and applied only after the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientCompleteQuest : AS_Client
{
	
	public bool result;
	public int UID;
	public int addMoney;
	public int addSoul;
	public int addExp;
	public int rewardItemID;
	public int rewardItemCount;
	public int rewardExGachaTicketID;
	public int rewardExGachaTicketCount;
	public int rewardCharID;
	/// <summary>
	/// Reset before every request, unlike the other reward fields, which keep their last values
	/// when a reply omits them.
	/// </summary>
	public int firstRewardMagicStone;
	public int firstRewardItemID;
	public int firstRewardItemCount;
    public int firstRewardExGachaTicketID;
	public int firstRewardExGachaTicketCount;
	public int firstRewardCharID;
	/// <summary>
	/// Whether the quest was already cleared before this request; it is compared after the reply to
	/// decide isFirstClear.
	/// </summary>
	public bool isAlreadyClear;
	public string promptMsg = string.Empty;
	public string errorMsg = string.Empty;
	/// <summary>
	/// Characters granted by this completion, parsed from newCharacter and stored globally only on
	/// success.
	/// </summary>
	public List<AS_CharData> charList = new List<AS_CharData>();
	
	public void Execute(int questID, int timestamp, int success, int totalContinue, int assistPlayerUID, int moneyDrop, int soulDrop, int[] itemUsed, List<int> overkillSuccessList, List<int> deadDropSuccessList, int ownerUID, int raidUID, int mode, float battleTime, bool timeout)
	{
		InternalExecute(questID, timestamp, success, totalContinue, assistPlayerUID, moneyDrop, soulDrop, itemUsed, overkillSuccessList, deadDropSuccessList, ownerUID, raidUID, mode, battleTime, timeout);
	}
	
	/// <summary>
	/// itemUsed must hold at least AS_Define.MAX_BATTLE_ITEM_LIST counts, and
	/// AS_GlobalData.itemCarryID must hold the same number of item IDs.
	/// </summary>
	private void InternalExecute(int questID, int timestamp, int success, int totalContinue, int assistPlayerUID, int moneyDrop, int soulDrop, int[] itemUsed, List<int> overkillSuccessList, List<int> deadDropSuccessList, int ownerUID, int raidUID, int mode, float battleTime, bool timeout)
	{
		url = AS_GlobalData.Instance.serverPath + @"/as_complete_quest.php";
		isWaiting = true;
		result = false;
		UID = 0;
        addMoney = 0;
        addSoul = 0;
        addExp = 0;
		
		// Raid results are zeroed before the request, so a reply that leaves out any of them
		// leaves zero behind rather than a value from an earlier battle.
		AS_GlobalData.Instance.newRaidQuestUID = 0;
		AS_GlobalData.Instance.newRaidBossHP = 0;
        AS_GlobalData.Instance.newRaidBossMaxHP = 0;
        AS_GlobalData.Instance.newRaidLevel = 0;
		AS_GlobalData.Instance.raidQuestComplete = 0;
		AS_GlobalData.Instance.raidOwnerBP = 0;
		AS_GlobalData.Instance.raidJoinBP = 0;
		AS_GlobalData.Instance.raidMvpBP = 0;
		
		// Read before the request is sent, because a successful reply may change what counts as
		// cleared.
		isAlreadyClear = AS_GlobalData.Instance.CheckQuestClear(questID);
		firstRewardMagicStone = 0;
		
		// Zeroed for the same reason as the raid values, so an event-free reply reads as zero
		// points.
		AS_GlobalData.Instance.PointEventGet = 0;
		AS_GlobalData.Instance.PointEventOverKill = 0;
		
		charList.Clear();

		BuildData();		
		AddField("questID", questID.ToString());
		AddField("timestamp", timestamp.ToString());
		AddField("success", success);
		AddField("totalContinue", totalContinue);
		AddField("assistPlayerUID", assistPlayerUID);
		AddField("moneyDrop", moneyDrop);
		AddField("soulDrop", soulDrop);
		AddField("pad", Random.Range(100000, 999999));
		
		// Slot i pairs the carried item ID in that slot with how many of it were used; for
		// example, slot 0 becomes usedItemID0 and usedItemCount0.
		for (int i = 0; i < AS_Define.MAX_BATTLE_ITEM_LIST; i++) {
			int itemID = AS_GlobalData.Instance.itemCarryID[i];
			AddField("usedItemID" + i, itemID);
			AddField("usedItemCount" + i, itemUsed[i]);
		}
		
		AddFieldIntList("overkillSuccessList", overkillSuccessList);
		AddFieldIntList("deadDropSuccessList", deadDropSuccessList);
		AddField("ownerUID", ownerUID);
		AddField("raidUID", raidUID);
		AddField("bossDamage", AS_GlobalData.Instance.bossDamage);
		AddField("mode", mode);
        AddFieldIntList("checkNumber2",AS_GlobalData.Instance.checkNumber2);
        AddFieldIntList("checkNumber3",AS_GlobalData.Instance.checkNumber3);
        AddFieldIntList("checkNumber4",AS_GlobalData.Instance.checkNumber4);
		AddField("battleTime", battleTime);
		AddField("recordPlayerUID", AS_GlobalData.Instance.recordPlayerUID);
		// The bool is sent as 1 for true and 0 for false.
		AddField("timeout", !timeout ? 0 : 1);
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(true);
	}
	
	protected override bool ParseReply(JSONObject jsonObject)
	{	
		// A value of -1 marks "not in reply", so the existing stamina and energy stay untouched
		// unless the server sends new ones.
		float newStamina = -1;
		float newEnergy = -1;
		
		foreach (KeyValuePair< string, JSONValue> keyValue in jsonObject) 
		{
			if (string.Compare(keyValue.Key, "result", true) == 0)
				result = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "serverParseError", true) == 0)
				serverParseError = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "promptMsg", true) == 0)
				promptMsg = keyValue.Value.Str;
			else if (string.Compare(keyValue.Key, "versionFail", true) == 0)
				versionFail = (int)keyValue.Value.Number == 0 ? false : true;
			else if (string.Compare(keyValue.Key, "errorMsg", true) == 0)
				errorMsg = keyValue.Value.Str;
			else if (string.Compare(keyValue.Key, "UID", true) == 0)
				UID = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "serverTS", true) == 0) {
				// The number is cast to uint before it is handed on to UpdateServerTime.
				uint serverTime = (uint)keyValue.Value.Number;
	            AS_GlobalData.Instance.UpdateServerTime(serverTime);
			}
            else if (string.Compare(keyValue.Key, "newMoney", true) == 0)
				AS_GlobalData.Instance.playerData.playerMoney = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newSoul", true) == 0)
				AS_GlobalData.Instance.playerData.soul = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newExp", true) == 0)
				AS_GlobalData.Instance.playerData.playerExp = (int)keyValue.Value.Number;
            else if (string.Compare(keyValue.Key, "addMoney", true) == 0)
				addMoney = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "addSoul", true) == 0)
				addSoul = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "addExp", true) == 0)
				addExp = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newRank", true) == 0)
				AS_GlobalData.Instance.playerData.playerRank = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newMagicStone", true) == 0)
				AS_GlobalData.Instance.playerData.magicStone = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newFreeMagicStone", true) == 0)
				AS_GlobalData.Instance.playerData.freeMagicStone = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "newFriendPoint", true) == 0)
				AS_GlobalData.Instance.playerData.friendPoint = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "maxStamina", true) == 0)
				AS_GlobalData.Instance.playerData.maxStamina = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "stamina", true) == 0)
				newStamina = (float)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "maxEnergy", true) == 0)
				AS_GlobalData.Instance.playerData.maxEnergy = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "energy", true) == 0)
				newEnergy = (float)keyValue.Value.Number;
            else if (string.Compare(keyValue.Key, "maxCost", true) == 0)
				AS_GlobalData.Instance.playerData.maxCost = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "friendLimit", true) == 0)
				AS_GlobalData.Instance.playerData.friendListLimit = (int)keyValue.Value.Number;
			else if (string.Compare(keyValue.Key, "reward", true) == 0) {
				
				// Assumes reward holds a JSON object; keys inside it that match none of the cases
				// are ignored.
				foreach (KeyValuePair< string, JSONValue> keyValue2 in keyValue.Value.Obj) 
				{
					if (string.Compare(keyValue2.Key, "itemID", true) == 0)
						rewardItemID = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "itemCount", true) == 0)
						rewardItemCount = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "exGachaTicketID", true) == 0)
						rewardExGachaTicketID = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "exGachaTicketCount", true) == 0)
						rewardExGachaTicketCount = (int)keyValue2.Value.Number;
					else if (string.Compare(keyValue2.Key, "charID", true) == 0)
						rewardCharID = (int)keyValue2.Value.Number;
				}
			}
			else if (string.Compare(keyValue.Key, "firstReward", true) == 0) {
				// Same pattern as reward, with an extra magicStone entry that only the first-clear
				// reward carries.
				foreach (KeyValuePair< string, JSONValue> keyValue2 in keyValue.Value.Obj) 
				{
					if (string.Compare(keyValue2.Key, "magicStone", true) == 0)
						firstRewardMagicStone = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "itemID", true) == 0)
						firstRewardItemID = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "itemCount", true) == 0)
						firstRewardItemCount = (int)keyValue2.Value.Number;		
					else if (string.Compare(keyValue2.Key, "exGachaTicketID", true) == 0)
						firstRewardExGachaTicketID = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "exGachaTicketCount", true) == 0)
						firstRewardExGachaTicketCount = (int)keyValue2.Value.Number;	
					else if (string.Compare(keyValue2.Key, "charID", true) == 0)
						firstRewardCharID = (int)keyValue2.Value.Number;	
				}
			}
			else if (string.Compare(keyValue.Key, "newCharacter", true) == 0) {
				// Characters are only collected here; they are stored after the loop, once result
				// is known, whatever order the keys come in.
				if (keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> itr = keyValue.Value.Array.GetEnumerator();
					while (itr.MoveNext()) {
						if (itr.Current.Type == JSONValueType.Object) {
                            AS_CharData charData = new AS_CharData();
							AS_GlobalData.Instance.ParseCharDataJSONObject(itr.Current.Obj, charData);
							charList.Add(charData);
						}
					}
				}
			}
            else if (string.Compare(keyValue.Key, "charDataTS", true) == 0) {
				AS_GlobalData.Instance.charDataTS = (int)keyValue.Value.Number;
			}
			else if (string.Compare(keyValue.Key, "item", true) == 0) {
				// The item list is cleared before the type check, so an item value that is not an
				// object leaves the inventory empty.
				AS_GlobalData.Instance.itemData.Clear();
				
				if (keyValue.Value.Type == JSONValueType.Object) {
					AS_GlobalData.Instance.ParseItemList(keyValue.Value.Obj);
				}
			}
			else if (string.Compare(keyValue.Key, "exGachaTicket", true) == 0) {
				// Same clear-then-parse rule as item: a non-object value leaves no tickets.
				AS_GlobalData.Instance.exGachaTicket.Clear();
				
				if (keyValue.Value.Type == JSONValueType.Object) {
					AS_GlobalData.Instance.ParseExGachaTicketList(keyValue.Value.Obj);
				}
			}
            else if (string.Compare(keyValue.Key, "exGachaTicketID", true) == 0) {
                AS_GlobalData.Instance.questExGachaTicketID = (int)keyValue.Value.Number;
            }			
            else if (string.Compare(keyValue.Key, "exGachaTicketAdded", true) == 0) {
                AS_GlobalData.Instance.questExGachaTicketAdded = (int)keyValue.Value.Number;
            }
            else if (string.Compare(keyValue.Key, "reloadEventList", true) == 0) {
                // Any nonzero number sets the flag.
                AS_GlobalData.Instance.reloadEventList = ((int)keyValue.Value.Number) == 0 ? false: true;
            }
            else if (string.Compare(keyValue.Key, "pointEventPoint", true) == 0) {
                AS_GlobalData.Instance.PointEventPoint = (int)keyValue.Value.Number;
            }
            else if (string.Compare(keyValue.Key, "pointEventGet", true) == 0) {
                AS_GlobalData.Instance.PointEventGet = (int)keyValue.Value.Number;
            }			
            else if (string.Compare(keyValue.Key, "pointEventOverKill", true) == 0) {
                AS_GlobalData.Instance.PointEventOverKill = (int)keyValue.Value.Number;
            }
            else if (string.Compare(keyValue.Key, "pointEventRank", true) == 0) {
                AS_GlobalData.Instance.PointEventRank = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "newRaidQuestUID", true) == 0) {
                AS_GlobalData.Instance.newRaidQuestUID = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "newRaidBossHP", true) == 0) {
                AS_GlobalData.Instance.newRaidBossHP = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "newRaidBossMaxHP", true) == 0) {
                AS_GlobalData.Instance.newRaidBossMaxHP = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "newRaidLevel", true) == 0) {
                AS_GlobalData.Instance.newRaidLevel = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "raidQuestComplete", true) == 0) {
                AS_GlobalData.Instance.raidQuestComplete = (int)keyValue.Value.Number;
            }
            else if (string.Compare(keyValue.Key, "raidQuest", true) == 0) {
				// raidQuestInfo is reset and refilled only when raidQuest is an object; any other
				// type keeps the previous info.
				if (keyValue.Value.Type == JSONValueType.Object) {
					AS_GlobalData.Instance.raidQuestInfo.Reset();
					AS_RaidBossInfoTable. ParseRaidBossInfoJSONObject(keyValue.Value.Obj, AS_GlobalData.Instance.raidQuestInfo);
				}
            }
			else if (string.Compare(keyValue.Key, "ownerBP", true) == 0) {
                AS_GlobalData.Instance.raidOwnerBP = (int)keyValue.Value.Number;
            }
			else if (string.Compare(keyValue.Key, "joinBP", true) == 0) {
                AS_GlobalData.Instance.raidJoinBP = (int)keyValue.Value.Number;
            }			
			else if (string.Compare(keyValue.Key, "mvpBP", true) == 0) {
                AS_GlobalData.Instance.raidMvpBP = (int)keyValue.Value.Number;
            }
		}		
		
		// On success each new character is stored and isFirstClear is set; for example, a quest
		// not cleared before this request gives isAlreadyClear false, so isFirstClear becomes
		// true. On failure isFirstClear keeps its previous value.
		if (result) {
			foreach(AS_CharData charData in charList) {
				AS_GlobalData.Instance.StoreNewCharacter(charData);
			}
			AS_GlobalData.Instance.isFirstClear = !isAlreadyClear;
		}
		
		// Applied after the loop because of the -1 sentinel; this also means a reply value of
		// exactly -1 is ignored.
		if (newStamina != -1)
			AS_GlobalData.Instance.playerData.stamina = newStamina;
		if (newEnergy != -1)
			AS_GlobalData.Instance.playerData.energy = newEnergy;
		
		// Marked dirty whether or not the completion succeeded, since player totals may have
		// changed either way.
		AS_GlobalData.Instance.isDirty = true;
		return result;
	}

}
