/*
 * Asks the server to evolve a base character along a numbered path, consuming five food
 * characters, and applies the reply to global data. Execute clears result, UID and the deleted-UID
 * list before building the request, so deletions from an earlier call are not applied again.
 * ParseReply takes values in whatever key order the reply uses. Server time, money and the
 * character data timestamp are written during the loop. Storing the new character and deleting the
 * consumed ones wait until the loop ends and happen only when result is true.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientCharEvo : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public AS_CharData newChar;
    public List<int> deletedCharUID = new List<int>();

    public string promptMsg = string.Empty;

    /// <summary>
    /// foodUID needs at least five entries; a shorter array throws IndexOutOfRangeException at the
    /// first missing index, before anything is sent.
    /// </summary>
    public void Execute(int baseUID, int path, int[] foodUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_char_evo.php";

        isWaiting = true;
        result = false;
        UID = 0;
        deletedCharUID.Clear();
        BuildData();

        AddField("charUID", baseUID.ToString());
        AddField("path", path.ToString());
        AddField("food0", foodUID[0].ToString());
        AddField("food1", foodUID[1].ToString());
        AddField("food2", foodUID[2].ToString());
        AddField("food3", foodUID[3].ToString());
        AddField("food4", foodUID[4].ToString());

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
            else if (string.Compare(pair.Key, "serverTS", true) == 0)
            {
                uint ts = (uint)pair.Value.Number;
                // Passed with false, whereas the enter-game client passes true for the same key.
                AS_GlobalData.Instance.UpdateServerTime(ts, false);
            }
            else if (string.Compare(pair.Key, "newChar", true) == 0)
            {
                newChar = new AS_CharData();
                AS_GlobalData.Instance.ParseCharDataJSONObject(pair.Value.Obj, newChar);
            }
            else if (string.Compare(pair.Key, "deletedCharUID", true) == 0)
            {
                // A non-array value is ignored and non-number elements are skipped, so [12, "x",
                // 15] adds 12 and 15.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (j.Type == JSONValueType.Number)
                        {
                            deletedCharUID.Add((int)j.Number);
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "newMoney", true) == 0)
            {
                AS_GlobalData.Instance.playerData.playerMoney = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
            }            
        }

        // Deferring these steps until after the loop means the outcome does not depend on whether
        // "result" appears before or after "newChar" or "deletedCharUID" in the reply.
        if (result)
        {
            if (newChar != null)
            {
                AS_GlobalData.Instance.UpdateCharacter(newChar);
            }

            foreach (int i in deletedCharUID)
            {
                AS_GlobalData.Instance.DeleteCharacter(i);
            }
        }
		
		AS_GlobalData.Instance.isDirty = true;
		
        return result;
    }
}
