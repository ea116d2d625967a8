/*
 * Fetches the locked character list and replaces AS_GlobalData's charLockData with it. Execute
 * sends a request made only of the common fields. ParseReply sets the status fields and, when the
 * reply carries a lockList array, rebuilds charLockData from its numeric entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetCharLockList : AS_Client
{
    public bool result = false;
    public string promptMsg = string.Empty;

    public AS_ClientGetCharLockList()
    {}

    public void Execute(int lastGiftUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_char_lock_list.php";
        isWaiting = true;
        result = false;

        BuildData();

        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    override protected bool ParseReply(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> kvPair in jsonObject) {
            if (string.Compare(kvPair.Key, "result", true) == 0) {
                result = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "serverParseError", true) == 0) {
                serverParseError = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "versionFail", true) == 0) {
                versionFail = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "promptMsg", true) == 0) {
                promptMsg = kvPair.Value.Str;
            }

            // A missing or non-array lockList leaves charLockData as it was, so a reply without it
            // does not wipe the local list.
            if (string.Compare(kvPair.Key, "lockList", true) == 0 && kvPair.Value.Type == JSONValueType.Array) {
                // Cleared first so the local list matches the server's. Entries that are not
                // numbers are dropped, and numbers are truncated to int.
                AS_GlobalData.Instance.charLockData.Clear();
                foreach (JSONValue v in kvPair.Value.Array) {
                    if (v.Type == JSONValueType.Number) {
                        int value = (int)v.Number;
                        AS_GlobalData.Instance.charLockData.Add(value);
                    }
                }
            }
        }

        return result;
    }
}
