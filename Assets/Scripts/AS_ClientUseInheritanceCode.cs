/*
 * Submits an inheritance code and password with a new UID to the server's
 * as_use_inheritance_code.php endpoint and, on success, replaces the local player state in
 * AS_GlobalData with what the server returns. Execute resets result and UID, adds the three ints
 * and sends, and CheckReply is polled for success. ParseReply walks the reply keys, writing
 * identity, player, quest, character-gain and character-lock data into the global singleton. On
 * success it then clears mail and gift state, saves the base data and sets the loaded flags.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientUseInheritanceCode : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public string promptMsg = string.Empty;

    public AS_ClientUseInheritanceCode()
    {
    }

    // Execute the async method
    public void Execute(int newUID, int inheritanceCode, int password)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_use_inheritance_code.php";
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();

        // All three values are sent as ints under the keys newUID, code and password.
        AddField("newUID", newUID);
        AddField("code", inheritanceCode);
        AddField("password", password);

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
            else if (string.Compare(entry.Key, "newUID", true) == 0)
            {
                // The server's newUID overwrites playerData.UID directly; the local UID field
                // keeps the 0 set in Execute.
                AS_GlobalData.Instance.playerData.UID = (int)entry.Value.Number;
            }
            else if (string.Compare(entry.Key, "creationTime", true) == 0)
            {
                AS_GlobalData.Instance.playerData.creationTime = (uint)entry.Value.Number;
            }
            else if (string.Compare(entry.Key, "checksum", true) == 0)
            {
                AS_GlobalData.Instance.playerData.checksum = (uint)entry.Value.Number;
            }
            else if (string.Compare(entry.Key, "player", true) == 0)
            {
                // The player object is parsed only if result has already been read as true earlier
                // in the same loop. Because Execute resets result to false, a player key met
                // before the result key is skipped.
                if (result)
                {
                    AS_GlobalData.Instance.ParsePlayerJSONObject(entry.Value.Obj);
                }
            }
            else if (string.Compare(entry.Key, "questClear", true) == 0)
            {
                // This runs whether or not result is true. A non-array value leaves the existing
                // quest data as is. An array replaces both the cleared and new quest sets, with
                // each id stored as its own key and value, and non-number elements are skipped.
                if (entry.Value.Type == JSONValueType.Array)
                {
                    AS_GlobalData.Instance.questClearData.Clear();
                    AS_GlobalData.Instance.questNewData.Clear();
                    foreach (var clear in entry.Value.Array)
                    {
                        if (clear.Type == JSONValueType.Number)
                        {
                            int id = (int)clear.Number;
                            AS_GlobalData.Instance.questClearData.Add(id, id);
                            AS_GlobalData.Instance.questNewData.Add(id, id);
                        }
                    }
                }
            }
            else if (string.Compare(entry.Key, "charGain", true) == 0)
            {
                if (entry.Value.Type == JSONValueType.Array)
                {
                    // The collection is rebuilt through AddCharGain for each numeric id;
                    // AS_ClientSetCharGainList uploads its keys.
                    AS_GlobalData.Instance.charGain.Clear();
                    foreach (var gainEntry in entry.Value.Array)
                    {
                        if (gainEntry.Type == JSONValueType.Number)
                        {
                            int charId = (int)gainEntry.Number;
                            AS_GlobalData.Instance.AddCharGain(charId);
                        }
                    }
                }
            }
            else if (string.Compare(entry.Key, "charLock", true) == 0)
            {
                if (entry.Value.Type == JSONValueType.Array)
                {
                    AS_GlobalData.Instance.charLockData.Clear();
                    foreach (var charLockEntry in entry.Value.Array)
                    {
                        if (charLockEntry.Type == JSONValueType.Number)
                        {
                            int charId = (int)charLockEntry.Number;
                            AS_GlobalData.Instance.charLockData.Add(charId);
                        }
                    }
                    // The flag is set whenever an array arrived, even an empty one, and is left
                    // untouched otherwise.
                    AS_GlobalData.Instance.charLockUploaded = 1;
                }
            }
        }

        // Success
        if (result)
        {
            // Runs only on success; the quest, gain and lock updates above do not depend on it.
            AS_GlobalData.Instance.mailList.Clear();
            AS_GlobalData.Instance.giftList.Clear();

            AS_GlobalData.Instance.giftCount = 0;
            AS_GlobalData.Instance.newMailCount = 0;
            AS_GlobalData.Instance.friendRequest = 0;

            // Base data is saved only when a nonzero UID came back. Otherwise an error is logged
            // and nothing is written, but the flags below are still set.
            if (AS_GlobalData.Instance.playerData.UID != 0)
            {
                AS_GlobalData.Instance.SaveBaseData(AS_GlobalData.Instance.GetBaseDataPath());
            }
            else
            {
                AS_Log.Error("ERROR: CHECK: AS_ClientNewPlayer with UID == 0");
            }

            AS_GlobalData.Instance.baseLoaded = true;
            AS_GlobalData.Instance.loaded = true;
            AS_GlobalData.Instance.isDirty = true;
        }

        return result;
    }
}
