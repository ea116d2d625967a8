/*
 * Sends the characters whose lock state changed locally and clears those pending changes once the
 * server confirms. InternalExecute copies AS_GlobalData's charLockDirty and charUnlockDirty into
 * two JSON arrays on the request. ParseReply reads the status keys and empties both lists only on
 * success.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientUpdateCharLockList : AS_Client
{
    public bool result = false;
    private int UID;

    public string promptMsg = string.Empty;

    public AS_ClientUpdateCharLockList()
    {}

    public void Execute()
    {
        InternalExecute();
    }

    private void InternalExecute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_update_char_lock_list.php";
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();
        JSONArray checkData1 = new JSONArray();
        // A null or empty dirty list still leads to AddFieldJSON with an empty array. Example:
        // charLockDirty holding 4 and 9 sends lockList [4, 9].
        if (AS_GlobalData.Instance.charLockDirty != null && 0 < AS_GlobalData.Instance.charLockDirty.Count) {
            foreach (int d in AS_GlobalData.Instance.charLockDirty) {
                checkData1.Add(d);
            }
        }
        AddFieldJSON("lockList" , checkData1);

        JSONArray checkData2 = new JSONArray();
        if (AS_GlobalData.Instance.charUnlockDirty != null && 0 < AS_GlobalData.Instance.charUnlockDirty.Count) {
            foreach (int d in AS_GlobalData.Instance.charUnlockDirty) {
                checkData2.Add(d);
            }
        }
        AddFieldJSON("unlockList" , checkData2);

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
            } else if (string.Compare(kvPair.Key, "UID", true) == 0) {
                UID = (int)kvPair.Value.Number;
            }
        }

        // Cleared only on success, so after a failed request the next Execute sends the same
        // changes again, plus any made since.
        if (result) {
            AS_GlobalData.Instance.charLockDirty.Clear();
            AS_GlobalData.Instance.charUnlockDirty.Clear();
        }

        return result;
    }
}
