/*
 * Requests continuing a quest, optionally spending a ticket, and applies the server's updated
 * balances. Execute forwards to InternalExecute, which resets the outputs, adds the quest id,
 * timestamp and ticket flag, and sends the request. ParseReply records the result, UID and prompt,
 * writes the stone and continue-ticket counts into AS_GlobalData.Instance and marks it dirty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientContinueQuest : AS_Client
{
    public bool result = false;
    
    public int UID = 0;
    public string promptMsg = string.Empty;
    
    public void Execute(int questID, int timestamp, bool useTicket)
    {
        InternalExecute(questID, timestamp, useTicket);
    }
    
    private void InternalExecute(int questID, int timestamp, bool useTicket)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_continue_quest.php";
        isWaiting = true;
        result = false;
        UID = 0;
        
        BuildData();
        // questID and timestamp go out as strings, while useTicket is sent as an integer, 1 for
        // true and 0 for false.
        AddField("questID", questID.ToString());
        AddField("timestamp", timestamp.ToString());
        AddField("useTicket", (useTicket == true) ? 1 : 0);

        SendRequest();
    }
    
    public bool CheckReply()
    {
        // Unlike the other clients here, this passes true to the base reply check.
        return InternalCheckReply(true);
    }
    
    protected override bool ParseReply(JSONObject jsonObject)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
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
            else if (string.Compare(pair.Key, "magicStone", true) == 0)
            {
                // Balances are overwritten with the server's values rather than adjusted locally.
                AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "freeMagicStone", true) == 0)
            {
                AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "continueTicket", true) == 0)
            {
                AS_GlobalData.Instance.systemItem.continueTicket = (int)pair.Value.Number;
            }
        }

        // Dirty Data
        AS_GlobalData.Instance.isDirty = true;
        // The dirty flag above is set even when result is false.
        return result;
    }
}
