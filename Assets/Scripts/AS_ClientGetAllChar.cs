/*
 * Requests all of the player's characters from the server and, if the reply reports success,
 * rebuilds the global character store from them. Execute resets the reply fields, builds the
 * request and sends it. CheckReply passes false to the base InternalCheckReply, and ParseReply
 * reads the reply's flags, UID, message and timestamp. ParseReply hands the "character" object to
 * ParseCharDictJSONObject, which appends valid entries to charList, and only after the whole reply
 * is read does a true result replace, sort and refresh the store.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Fetches every character the player owns and replaces the local character store with them.
/// </summary>
public class AS_ClientGetAllChar : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public string promptMsg = string.Empty;
    public List<AS_CharData> charList = new List<AS_CharData>();

    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_all_char.php";

        isWaiting = true;
        result = false;
        UID = 0;
        // Cleared before sending because ParseCharDictJSONObject only appends; without this, a
        // second call would store the earlier characters twice.
        charList.Clear();

        BuildData();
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
                // Any nonzero value after truncation counts as success, so 2 gives true but 0.5
                // truncates to 0 and gives false; keys match case-insensitively.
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
            else if (string.Compare(pair.Key, "character", true) == 0)
            {
                // A non-object value adds nothing, so a successful reply without characters still
                // empties the store.
                if (pair.Value.Type == JSONValueType.Object)
                {
                    ParseCharDictJSONObject(pair.Value.Obj);
                }
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                // Written to global state as soon as it is read, even when result ends up false.
                AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
            }            
        }

        if (result)
        {
            // The local store is wiped only on success, so a failed request leaves the old
            // characters in place.
            AS_GlobalData.Instance.DeleteAllCharacter();
            foreach (AS_CharData charData in charList)
            {
                AS_GlobalData.Instance.StoreNewCharacter(charData);
            }

            // Sorted again after the bulk insert, because the store was just rebuilt in reply
            // order.
            AS_GlobalData.Instance.CharSorting(AS_GlobalData.Instance.charSortType, true);
            AS_GlobalData.Instance.UpdateCharHeartList();
        }

        return result;
    }

    private void ParseCharDictJSONObject(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            // The dictionary keys are ignored; only object values are parsed, and other value
            // types are skipped silently.
            if (pair.Value.Type == JSONValueType.Object)
            {
                AS_CharData charData = new AS_CharData();
                AS_GlobalData.Instance.ParseCharDataJSONObject(pair.Value.Obj, charData);

                // Entries without a positive UID and character ID are logged and dropped rather
                // than stored.
                if ((charData.UID > 0) && (charData.ID > 0))
                {
                    charList.Add(charData);
                }
                else
                {
                    AS_Log.Error("ParseCharDictJSONObject: add UID:" + charData.UID + ", charID:" + charData.ID);
                }
            }
        }
    }
}
