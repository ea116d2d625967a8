/*
 * Sends the player's party setup from AS_GlobalData.partyData to the server's as_set_party.php
 * endpoint as a JSON array named partyList. Execute decides how many parties to include, then
 * writes each one's leader, friend slot and character UIDs into its own JSON object before
 * sending. CheckReply is polled for success, and ParseReply reads the reply keys and marks the
 * global data dirty.
 */
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientSetParty : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public string promptMsg = string.Empty;

    public AS_ClientSetParty()
    {
    }

    // Execute the async method
    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_set_party.php";
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();

        JSONArray jsonParty = new JSONArray();
        // With the team limit enabled, the count becomes the smaller of partyData.Count and
        // partyTeamLimit. For example, 5 parties with a limit of 3 gives 3, and 2 parties with a
        // limit of 3 gives 2. With the limit disabled, MAX_PARTY is used as is.
        int maxPartyCount = AS_Define.MAX_PARTY;

        if (AS_GlobalData.Instance.partyTeamLimitEnabled)
        {
            if (AS_GlobalData.Instance.partyData.Count >= AS_GlobalData.Instance.playerData.partyTeamLimit)
            {
                maxPartyCount = AS_GlobalData.Instance.playerData.partyTeamLimit;
            }
            else
            {
                maxPartyCount = AS_GlobalData.Instance.partyData.Count;
            }
        }

        // When the limit is disabled, partyData must hold at least MAX_PARTY entries or the index
        // goes out of range.
        for (int i=0; i<maxPartyCount; ++i)
        {
            AS_PartyData data = AS_GlobalData.Instance.partyData[i];

            JSONObject jsonSingleParty = new JSONObject();

            jsonSingleParty["charLeader"] = (double)data.charLeader;
            jsonSingleParty["friendSlot"] = (double)data.friendSlot;

            JSONArray jsonCharArray = new JSONArray();
            // Every party sends exactly MAX_BATTLE_SLOT UIDs, so each data.charUID needs at least
            // that many entries.
            for (int charSlot=0; charSlot<AS_BattleDefine.MAX_BATTLE_SLOT; ++charSlot)
            {
                jsonCharArray.Add( (double)data.charUID[charSlot] );
            }
            jsonSingleParty["charUID"] = jsonCharArray;
            jsonParty.Add(jsonSingleParty);
        }

        AddFieldJSON("partyList",jsonParty);
        SendRequest_2();
    }

    // Return the successful status
    // If result is true, then this object may release
    public bool CheckReply()
    {
        return InternalCheckReply( false );
    }

    // Callback
    protected override bool ParseReply(JSONObject jsonObject)
    {
        foreach (var entry in jsonObject)
        {
            if (string.Compare(entry.Key, "result", true) == 0)
            {
                result = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "serverParseError", true) == 0)
            {
                serverParseError = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "versionFail", true) == 0)
            {
                versionFail = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "promptMsg", true) == 0)
            {
                promptMsg = entry.Value.Str;
            }
            else if (string.Compare(entry.Key, "UID", true) == 0)
            {
                UID = (int)entry.Value.Number;
            }
        }

        // Marked dirty after every parsed reply, even one whose result is false.
        AS_GlobalData.Instance.isDirty = true;
        return result;
    }
}
