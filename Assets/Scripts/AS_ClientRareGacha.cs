/*
 * Performs a rare gacha draw on the server and applies the results. Execute forwards to
 * InternalExecute. That method picks one of two endpoints from newGachaEnabled, resets result,
 * UID, the new character list, the gift and the ticket fields, then sends count, the ticket flag
 * and type. ParseReply overwrites the currency, gacha ticket and friend point balances and the
 * data timestamp as keys arrive, and collects new characters and an optional gift. After the loop
 * it stores the characters and updates the extra ticket count, only on success.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientRareGacha : AS_Client
{
    public bool result = false;
    public int UID = 0;

    public int exGachaTicketID = 0;
    public int newExGachaTicketCount = 0;

    public AS_Gift gachaGift;

    public string promptMsg = string.Empty;
    public List<AS_CharData> newCharList = new List<AS_CharData>();

    /// <summary>
    /// The public entry adds nothing beyond InternalExecute.
    /// </summary>
    public void Execute(int count, bool useTicket, int type)
    {
        InternalExecute(count, useTicket, type);
    }

    private void InternalExecute(int count, bool useTicket, int type)
    {
        // When newGachaEnabled is true the _2 endpoint is used; otherwise the plain one is used.
        if (AS_GlobalData.Instance.newGachaEnabled)
        {
            url = AS_GlobalData.Instance.serverPath + "/as_rare_gacha_2.php";
        }
        else
        {
            url = AS_GlobalData.Instance.serverPath + "/as_rare_gacha.php";
        }
        
        
        isWaiting = true;
        
        result = false;
        UID = 0;
        newCharList.Clear();
        gachaGift = null;

        // Reset here so that a reply without ticket keys leaves the ID at 0, which skips the
        // ticket update after parsing.
        exGachaTicketID = 0;
        newExGachaTicketCount = 0;

        BuildData();
        AddField("count", count.ToString());
        // The bool is sent as 1 or 0.
        AddField("useTicket", useTicket ? 1 : 0);
        AddField("type", type.ToString());
        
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

            else if (string.Compare(pair.Key, "newCharacter", true) == 0)
            {
                // Non-array values and non-object elements are skipped, so [{...}, null, {...}]
                // yields two new characters.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (j.Type == JSONValueType.Object)
                        {
                            AS_CharData charData = new AS_CharData();
                            AS_GlobalData.Instance.ParseCharDataJSONObject(j.Obj, charData);
                            newCharList.Add(charData);
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "newMagicStone", true) == 0)
            {
                // Balances are replaced with the server's values as soon as they are read, whether
                // or not result is true.
                AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newFreeMagicStone", true) == 0)
            {
                AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newGachaTicket", true) == 0)
            {
                AS_GlobalData.Instance.systemItem.gachaTicket = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newFriendPoint", true) == 0)
            {
                AS_GlobalData.Instance.playerData.friendPoint = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
            }
                
            else if (string.Compare(pair.Key, "exGachaTicketID", true) == 0)
            {
                exGachaTicketID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newExGachaTicketCount", true) == 0)
            {
                newExGachaTicketCount = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "dailyFirstGacha", true) == 0)
            {
				AS_GlobalData.Instance.dailyFirstGacha = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "gachaGift", true) == 0)
            {
                // A non-object gachaGift leaves the field null, as reset in InternalExecute.
                if (pair.Value.Type == JSONValueType.Object)
                {
                    gachaGift = new AS_Gift();
                    AS_GlobalData.Instance.ParseGiftJSONObject(pair.Value.Obj, gachaGift);
                }
            }            
        }

        // Characters are stored only after the whole reply is read, so they are kept only when
        // result is true, whatever the key order.
        if (result)
        {
            foreach (AS_CharData c in newCharList)
            {
                AS_GlobalData.Instance.StoreNewCharacter(c);
            }

            // Update Gacha Ticket
            if (exGachaTicketID != 0)
            {
                // For ID 7 and count 2 the call receives (7, 2); with an ID of 0 it is not made.
                AS_GlobalData.Instance.UpdateExGachaTicketCount(exGachaTicketID, newExGachaTicketCount);
            }
        }
		
		// Set on every parsed reply, successful or not.
		AS_GlobalData.Instance.isDirty = true;
		
        return result;
    }
}
