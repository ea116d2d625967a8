/*
 * Creates a new player on the server from a name, a first-choice number and a beta code, then
 * builds local save data from the reply. ParseReply writes UID, checksum and creation time
 * straight into global player data and collects the starting characters into charList. Only on
 * success does it save base data, replace every local character with charList, set a default
 * party, save and back up, and raise the loaded flags. CheckReply passes true to the base
 * InternalCheckReply.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientNewPlayer : AS_Client
{
    public bool result = false;
    
    private int SIG = 2;

    public string promptMsg = string.Empty;
    public List<AS_CharData> charList = new List<AS_CharData>();

    public void Execute(string playerName, int firstSelected, string betaCode)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_new_player.php";

        isWaiting = true;
        result = false;
        // Cleared so that characters from an earlier attempt are not stored again.
        charList.Clear();

        BuildData();
        AddField("playerName", playerName);
        AddField("firstSelected", firstSelected);

        // Integer Random.Range excludes its maximum, so the pad ranges from 100000 to 999998.
        AddField("pad", UnityEngine.Random.Range(100000, 999999));
        AddField("sig", SIG);
        AddField("betaCode", betaCode);

        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(true);
    }

    protected override bool ParseReply(JSONObject jsonObject)
    {
        AS_Log.Log("AS_ClientNewPlayer ParseReply");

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
                // Unlike the other clients, UID goes into global player data rather than into a
                // field on this client.
                AS_GlobalData.Instance.playerData.UID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "checksum", true) == 0)
            {
                AS_GlobalData.Instance.playerData.checksum = (uint)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "creationTime", true) == 0)
            {
                AS_GlobalData.Instance.playerData.creationTime = (uint)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "player", true) == 0)
            {
                // result starts false, so "player" is parsed only if "result" came earlier in the
                // reply.
                if (result)
                    AS_GlobalData.Instance.ParsePlayerJSONObject(pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "character", true) == 0)
            {
                if (pair.Value.Type == JSONValueType.Object)
                {
                    ParseCharDictJSONObject(pair.Value.Obj);
                }
            }            
        }

        if (result)
        {
            // Base data is written only for a nonzero UID. With 0 it logs an error, and the rest
            // of the success path still runs.
            if (AS_GlobalData.Instance.playerData.UID != 0)
            {
                AS_GlobalData.Instance.SaveBaseData(AS_GlobalData.Instance.GetBaseDataPath());
            }
            else
            {
                AS_Log.Error("ERROR: CHECK: AS_ClientNewPlayer with UID == 0");
            }

            // Deleting first means the stored characters come only from this reply.
            AS_GlobalData.Instance.DeleteAllCharacter();
            foreach (AS_CharData charData in charList)
            {
                AS_GlobalData.Instance.StoreNewCharacter(charData);
            }

            AS_GlobalData.Instance.SetDefaultParty();
            AS_Log.Warning("New Game save");
            AS_GlobalData.Instance.Save();
            AS_GlobalData.Instance.BackupSave();

            AS_GlobalData.Instance.baseLoaded = true;
            AS_GlobalData.Instance.loaded = true;
            AS_GlobalData.Instance.isDirty = true;
        }

        return result;
    }

    /// <summary>
    /// The dictionary's keys are ignored. Each object-valued entry becomes one character in
    /// charList, and other values are skipped.
    /// </summary>
    private void ParseCharDictJSONObject(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if (pair.Value.Type == JSONValueType.Object)
            {
                AS_CharData charData = new AS_CharData();
                AS_GlobalData.Instance.ParseCharDataJSONObject(pair.Value.Obj, charData);
                charList.Add(charData);
            }
        }
    }
}
