/*
 * Sends an exchange request for one gift ID and applies the reply to shared game state. Execute
 * resets the reply fields, builds the request with the gift ID and sends it. ParseReply then reads
 * the reply keys and copies the new money and exchange point totals into AS_GlobalData.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientExchangeGift : AS_Client
{
    public bool result = false;
    public int UID = 0;
    
    public string promptMsg = string.Empty;

    public AS_ClientExchangeGift()
    {}

    public void Execute(int giftID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_exchange_gift.php";
        // Reply fields are reset before sending, so values from a previous exchange are not read
        // as this one's.
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();
        AddField("giftID", giftID);

        SendRequest_2();
    }

    /// <summary>
    /// Passes false to InternalCheckReply.
    /// </summary>
    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    override protected bool ParseReply(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> kvPair in jsonObject) {
            if (string.Compare(kvPair.Key, "result", true) == 0) {
                // Keys match case-insensitively and numbers are truncated to int; any nonzero
                // value counts as true.
                result = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "serverParseError", true) == 0) {
                serverParseError = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "versionFail", true) == 0) {
                versionFail = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "promptMsg", true) == 0) {
                promptMsg = kvPair.Value.Str;
            } else if (string.Compare(kvPair.Key, "UID", true) == 0) {
                UID = (int)kvPair.Value.Number;
            } else if (string.Compare(kvPair.Key, "newMoney", true) == 0) {
                AS_GlobalData.Instance.playerData.playerMoney = (int)kvPair.Value.Number;
            } else if (string.Compare(kvPair.Key, "newExchangePoint", true) == 0) {
                AS_GlobalData.Instance.systemItem.exchangePoint = (int)kvPair.Value.Number;
            }
        }

        // Set whether or not the exchange succeeded, since money or points may already have been
        // written above.
        AS_GlobalData.Instance.isDirty = true;

        return result;
    }
}
