/*
 * Sends the enter-game request and loads the reply into the global data singleton. Execute resets
 * result and UID, builds the base fields plus a random pad, and sends; CheckReply passes true to
 * the base InternalCheckReply. ParseReply first hands the whole reply to ParseSystemEnabledFlag.
 * It then walks every key and writes timers, player, party, items, tickets, shop counters, event
 * IDs and cache flags into global data. After the loop it marks the data dirty. Only on success
 * does it reset age confirmation when the month login count changed, empty the mail and gift state
 * and set loaded.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
public class AS_ClientEnterGame : AS_Client
{
    public bool result = false;
    public bool showNotice = false;
    public bool backTitle = false;
    public int UID = 0;
    public int serverCharDataTS = 0;
    public bool isBackendInheritance = false;
    public string promptMsg = string.Empty;

    public void Execute(int playerUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_enter_game.php";
        AS_Log.Warning("AS_ClientEnterGame: URL: " + url);

        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();
        // Unity's integer Random.Range excludes its upper bound, so the pad lies between 100000
        // and 999998.
        AddField("pad", UnityEngine.Random.Range(100000, 999999));
        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(true);
    }

    protected override bool ParseReply(JSONObject jsonObject)
    {
        // Read from the reply but acted on only after the loop, and only on success.
        bool clearLog = false;

        // Any exception from the flag parser is logged and swallowed so the key loop below still
        // runs.
        try
        {
            AS_GlobalData.Instance.ParseSystemEnabledFlag(jsonObject);
        }
        catch (System.Exception ex)
        {
            AS_Log.Error("Exception : ParseSystemEnabledFlag : " + ex.ToString());
        }


        // Keys are matched ignoring case, and unknown keys fall through every branch without
        // effect.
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
            else if (string.Compare(pair.Key, "promptMsg", true) == 0)
            {
                promptMsg = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "versionFail", true) == 0)
            {
                versionFail = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "showNotice", true) == 0)
            {
                showNotice = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "backTitle", true) == 0)
            {
                backTitle = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "staminaRecoverTime", true) == 0)
            {
                // Recovery times are stored as whole numbers; any fraction in the reply is
                // truncated.
                AS_GlobalData.Instance.staminaRecoverTime = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "energyRecoverTime", true) == 0)
            {
                AS_GlobalData.Instance.energyRecoverTime = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "UID", true) == 0)
            {
                UID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "serverTS", true) == 0)
            {
                uint ts = (uint)pair.Value.Number;
                // Passed with true, whereas the evolution client passes false for the same key.
                AS_GlobalData.Instance.UpdateServerTime(ts, true);
            }
            else if (string.Compare(pair.Key, "player", true) == 0)
            {
                // result starts false from Execute, so the player object is parsed only if the
                // "result" key came earlier in the reply.
                if (result)
                    AS_GlobalData.Instance.ParsePlayerJSONObject(pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                // Kept on this client rather than written to the global charDataTS.
                serverCharDataTS = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "systemItem", true) == 0)
            {
                if (pair.Value.Type == JSONValueType.Object)
                {
                    AS_GlobalData.Instance.ParseSystemItem(pair.Value.Obj);
                }
            }
            else if (string.Compare(pair.Key, "questClear", true) == 0)
            {
                // The old set is cleared only when the value is an array, and each number is added
                // as both key and value.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    AS_GlobalData.Instance.questClearData.Clear();
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (j.Type == JSONValueType.Number)
                        {
                            int i = (int)j.Number;
                            AS_GlobalData.Instance.questClearData.Add(i, i);
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "charGain2", true) == 0)
            {
                // As with quest clears, a non-array value leaves the previous gains untouched and
                // non-number elements are skipped.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    AS_GlobalData.Instance.charGain.Clear();
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (j.Type == JSONValueType.Number)
                        {
                            int i = (int)j.Number;
                            AS_GlobalData.Instance.AddCharGain(i);
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "partyTeamLimit", true) == 0)
            {
                // Rebuilds partyData with one empty entry per team slot, for example three entries
                // for a limit of 3, so the "party" branch has slots to fill.
                AS_GlobalData.Instance.playerData.partyTeamLimit = (int)pair.Value.Number;
                AS_GlobalData.Instance.partyData.Clear();
                for (int i=0; i<AS_GlobalData.Instance.playerData.partyTeamLimit; ++i)
                {
                    AS_GlobalData.Instance.partyData.Add(new AS_PartyData());
                }
            }                
            else if (string.Compare(pair.Key, "party", true) == 0)
            {
                // Slots are filled in array order and only object elements advance the index; with
                // a limit of 3 and five objects, only the first three are parsed. Indexing relies
                // on partyData holding at least partyTeamLimit entries, which the partyTeamLimit
                // branch guarantees when its key comes earlier in the reply.
                int index = default(int);
                if(pair.Value.Type == JSONValueType.Array)
                {
                    index = 0;
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (index >= AS_GlobalData.Instance.playerData.partyTeamLimit)
                        {
                            break;
                        }
                        if (j.Type == JSONValueType.Object)
                        {
                            AS_GlobalData.Instance.ParsePartyJSONObject(j.Obj, AS_GlobalData.Instance.partyData[index]);
                            index++;
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "item", true) == 0)
            {
                // Reset Item List
                AS_GlobalData.Instance.itemData.Clear();

                // Clearing comes before the type check, so a non-object value leaves the item list
                // empty.
                if (pair.Value.Type == JSONValueType.Object)
                {
                    AS_GlobalData.Instance.ParseItemList(pair.Value.Obj);
                }
            }
            else if (string.Compare(pair.Key, "exGachaTicket", true) == 0)
            {
                // Reset Gacha Ticket
                AS_GlobalData.Instance.exGachaTicket.Clear();

                // Same order as for items: a non-object value leaves no tickets.
                if (pair.Value.Type == JSONValueType.Object)
                {
                    AS_GlobalData.Instance.ParseExGachaTicketList(pair.Value.Obj);
                }
            }
            else if (string.Compare(pair.Key, "monthLoginCount", true) == 0)
            {
                // Stored apart from monthLoginCount so the two can be compared after the loop.
                AS_GlobalData.Instance.newMonthLoginCount = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "md5LoginGift", true) == 0)
            {
                AS_GlobalData.Instance.md5LoginGift = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "md5Banner", true) == 0)
            {
                AS_GlobalData.Instance.md5Banner = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "md5GachaBanner", true) == 0)
            {
                AS_GlobalData.Instance.md5GachaBanner = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "md5Notice", true) == 0)
            {
                AS_GlobalData.Instance.md5Notice = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "md5ShopBanner", true) == 0)
            {
                AS_GlobalData.Instance.md5ShopBanner = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "welcomepack", true) == 0)
            {
                AS_GlobalData.Instance.FirstBuyGoods = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "friendPointAdd", true) == 0)
            {
                AS_GlobalData.Instance.friendPointAdd = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "monthlyExpense", true) == 0)
            {
                AS_GlobalData.Instance.TotalExpense = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "clearLog", true) == 0)
            {
                clearLog = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "logLevel", true) == 0)
            {
                // The number is cast straight to the enum, so a value outside its defined members
                // is accepted without error.
                AS_Log.logLevel = (AS_LogLevel)((int)pair.Value.Number);
            }
            else if (string.Compare(pair.Key, "pointEventID", true) == 0)
            {
                AS_GlobalData.Instance.pointEventID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "raidEventID", true) == 0)
            {
                AS_GlobalData.Instance.raidEventID = (int)pair.Value.Number;
            }
			else if (string.Compare (pair.Key, "contentTS", true) == 0) {
				// contentTS and patchTS are stored as uint, unlike the int event IDs above.
				AS_GlobalData.Instance.contentTS = (uint)pair.Value.Number;
			}
			else if (string.Compare (pair.Key, "patchTS", true) == 0) {
				AS_GlobalData.Instance.patchTS = (uint)pair.Value.Number;
			}
			else if (string.Compare (pair.Key, "dailyFirstGacha", true) == 0) {
				AS_GlobalData.Instance.dailyFirstGacha = ((int)pair.Value.Number == 0) ? false : true;
			}
            else if (string.Compare(pair.Key, "buyCount", true) == 0)
            {
				// The table is cleared whenever its key is present and refilled from the object's
				// entries, each key mapped to its truncated number.
				AS_GlobalData.Instance.shopBuyCount.Clear();
                if (pair.Value.Type == JSONValueType.Object)
                {
                    foreach (KeyValuePair<string, JSONValue> p in pair.Value.Obj)
                    {
                        AS_GlobalData.Instance.shopBuyCount[p.Key] = (int)p.Value.Number;
                    }
                }
				
            }
            else if (string.Compare(pair.Key, "buyResetTime", true) == 0)
            {
				// Cleared and refilled the same way as the buy counts.
				AS_GlobalData.Instance.shopBuyResetTime.Clear();
                if (pair.Value.Type == JSONValueType.Object)
                {
                    foreach (KeyValuePair<string, JSONValue> p in pair.Value.Obj)
                    {
                        AS_GlobalData.Instance.shopBuyResetTime[p.Key] = (int)p.Value.Number;
                    }
                }
				
            }
            else if (string.Compare(pair.Key, "LoadFromCache", true) == 0)
            {
                // Cache flags follow the same nonzero-is-true rule as the other flags.
                AS_GlobalData.Instance.LoadFromCache = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "IconLoadFromCache", true) == 0)
            {
                AS_GlobalData.Instance.IconLoadFromCache = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "pushNotificationEnabled", true) == 0)
            {
                AS_GlobalData.Instance.pushNotificationEnabled = ((int)pair.Value.Number == 0) ? false : true;
            }            
        }
        
        // Runs whether or not result is true.
        AS_GlobalData.Instance.isDirty = true;

        if (result)
        {
            // monthLoginCount is not updated here, so the comparison uses whatever it held before
            // this reply.
            if (AS_GlobalData.Instance.newMonthLoginCount != AS_GlobalData.Instance.monthLoginCount)
            {
                AS_GlobalData.Instance.AgeConfirm = 0; //성인인증 초기화
            }
            
            // Cleared only on success, so a failed reply keeps the previous mail and gift state.
            AS_GlobalData.Instance.mailList.Clear();
            AS_GlobalData.Instance.giftList.Clear();
            AS_GlobalData.Instance.giftCount = 0;
            AS_GlobalData.Instance.newMailCount = 0;
            AS_GlobalData.Instance.friendRequest = 0;
            AS_GlobalData.Instance.loaded = true;

            // The clearLog flag only produces this debug message; nothing else is cleared.
            if (clearLog)
            {
                Debug.Log(">>> Clear log");
            }
        }

        return result;
    }
}
