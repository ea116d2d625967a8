/*
 * Asks the server's as_sell_item.php endpoint to sell itemCount of item itemID and applies the
 * outcome to the shared AS_GlobalData state. Execute clears every reply field, adds the two ints
 * and sends, and CheckReply is polled for success. ParseReply reads the reply keys, writes the new
 * money straight into playerData, updates the stored count of the returned item and marks the
 * global data dirty.
 */
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientSellItem : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public int newItemID = 0;
    public int newItemCount = 0;
    public int newMoney = 0;
    public string promptMsg = string.Empty;

    public AS_ClientSellItem()
    {
    }

    // Execute the async method
    public void Execute(int itemID, int itemCount)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_sell_item.php";
        isWaiting = true;
        result = false;
        UID = 0;
        // If the reply omits newItemID it stays at this 0, so the item-count update in ParseReply
        // is skipped.
        newItemID = 0;
        newItemCount = 0;
        newMoney = 0;

        BuildData();

        AddField("itemID", itemID);
        AddField("itemCount", itemCount);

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
            else if (string.Compare(entry.Key, "newItemID", true) == 0)
            {
                newItemID = (int)entry.Value.Number;
            }
            else if (string.Compare(entry.Key, "newItemCount", true) == 0)
            {
                newItemCount = (int)entry.Value.Number;
            }
            else if (string.Compare(entry.Key, "newMoney", true) == 0)
            {
                // The reply's newMoney goes directly to playerData.playerMoney; the newMoney field
                // itself is not written here.
                AS_GlobalData.Instance.playerData.playerMoney = (int)entry.Value.Number;
            }
        }

        // Only a positive item id updates the count, e.g. newItemID 12 with newItemCount 4 calls
        // UpdateItemCount(12, 4).
        if (newItemID > 0)
        {
            AS_GlobalData.Instance.UpdateItemCount(newItemID, newItemCount);
        }

        // Set after every parsed reply, whether result is true or false.
        AS_GlobalData.Instance.isDirty = true;
        return result;
    }
}
