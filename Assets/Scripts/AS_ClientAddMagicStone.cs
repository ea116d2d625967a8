/*
 * Sends a purchase receipt and a count to the server's add-magic-stone endpoint and applies the
 * reply to shared game state. Execute resets the reply fields, builds the request with
 * platform-specific receipt fields and sends it. CheckReply defers to the base class's reply
 * check. ParseReply writes stone balances, tickets, new characters, shop buy counters and spending
 * flags straight into AS_GlobalData.Instance. It then applies any item count change and marks the
 * global data dirty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientAddMagicStone : AS_Client
{
    public bool result = false;
    public int item = 0;
    public string promptMsg = string.Empty;
    public int itemCount = 0;
    public int newItemCount = 0;
    
    /// <summary>
    /// count and receipt are inputs; set them before calling Execute, which sends both.
    /// </summary>
    public int count;
    public string receipt = string.Empty;
    
    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_add_magic_stone.php";
        isWaiting = true;
        // Reset these outputs so an earlier reply's values are not reused when the new reply lacks
        // them; promptMsg is not reset.
        result = false;
        item = 0;
        itemCount = 0;
        newItemCount = 0;
        // Stays UNKNOWN on platforms other than Android and iOS, which still send the receipt as a
        // JSON field.
        AS_PaymentMethod method = AS_PaymentMethod.UNKNOWN;

        BuildData();
        AddField("count", count);
        if (Application.platform == RuntimePlatform.Android)
        {
            AddFieldJSON("receipt", receipt);
            method = AS_PaymentMethod.GOOGLE_PLAY;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // iOS sends the receipt under a different key and through plain AddField rather than
            // AddFieldJSON.
            AddField("receiptIOS", receipt);
            method = AS_PaymentMethod.APP_STORE;
        }
        else
        {
            AddFieldJSON("receipt", receipt);
        }
        // The enum is sent as its integer value.
        AddField("method", (int) method);
        
        SendRequest();
    }
    
    public bool CheckReply()
    {
        return InternalCheckReply();
    }
    
    protected override bool ParseReply(JSONObject jsonObject)
    {
        // Keys are matched case-insensitively, so "Result" and "result" reach the same branch;
        // keys not listed here are ignored.
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if (string.Compare(pair.Key, "result", true) == 0)
            {
                // Any nonzero number counts as true, e.g. 2 gives true and 0 gives false; the cast
                // truncates first, so 0.5 gives false.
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
            }
            else if (string.Compare(pair.Key, "magicStone", true) == 0)
            {
                AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
                AS_Log.Log("MagicStone now: " + AS_GlobalData.Instance.playerData.magicStone);
            }
            else if (string.Compare(pair.Key, "freeMagicStone", true) == 0)
            {
                AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
                AS_Log.Log("FreeMagicStone now: " + AS_GlobalData.Instance.playerData.freeMagicStone);
            }
            else if (string.Compare(pair.Key, "item", true) == 0)
			{
                item = (int)pair.Value.Number;
			}
            else if (string.Compare(pair.Key, "itemCount", true) == 0)
			{
                itemCount = (int)pair.Value.Number;
			}
            else if (string.Compare(pair.Key, "newItemCount", true) == 0)
			{
                newItemCount = (int)pair.Value.Number;
			}
            else if (string.Compare(pair.Key, "newCharacter", true) == 0)
            {
                if(pair.Value.Type == JSONValueType.Array)
                {
                    IEnumerator<JSONValue> treasureEnum = pair.Value.Array.GetEnumerator();
                    while(treasureEnum.MoveNext())
                    {
                        if(treasureEnum.Current.Type == JSONValueType.Object)
                        {
                            // Entries that are not JSON objects are skipped; each object becomes a
                            // fresh AS_CharData that is parsed and stored at once, whatever the
                            // result flag ends up being.
                            AS_CharData charData = new AS_CharData();
                            AS_GlobalData.Instance.ParseCharDataJSONObject(treasureEnum.Current.Obj, charData);
                            // Save the character
                            AS_GlobalData.Instance.StoreNewCharacter(charData);

                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newGacha", true) == 0)
            {
                AS_GlobalData.Instance.systemItem.gachaTicket = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newStamina", true) == 0)
            {
                AS_GlobalData.Instance.systemItem.staminaTicket = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "newContinue", true) == 0)
            {
                AS_GlobalData.Instance.systemItem.continueTicket = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "welcomepack", true) == 0)
            {
                AS_GlobalData.Instance.FirstBuyGoods= (((int)pair.Value.Number) !=  0);
            }
            else if (string.Compare(pair.Key, "monthlyExpense", true) == 0)
            {
                AS_GlobalData.Instance.TotalExpense= (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "buyCount", true) == 0)
            {
                // reset the dictionary
                AS_GlobalData.Instance.shopBuyCount.Clear();
                
                // Because the clear happens first, a buyCount value that is not an object leaves
                // the dictionary empty rather than keeping the old counts.
                if(pair.Value.Type == JSONValueType.Object)
                {
                    foreach(KeyValuePair<string, JSONValue> buyCountPair in pair.Value.Obj)
                    {
                        AS_GlobalData.Instance.shopBuyCount[buyCountPair.Key] = (int)buyCountPair.Value.Number;
                    }
                }
            }
            else if(string.Compare(pair.Key, "buyResetTime", true) == 0)
            {
                // reset the dictionary
                AS_GlobalData.Instance.shopBuyResetTime.Clear();
                
                if(pair.Value.Type == JSONValueType.Object)
                {
                    foreach(KeyValuePair<string, JSONValue> buyCountPair in pair.Value.Obj)
                    {
                        // Same replace-all rule as buyCount: the reset-time map ends up holding
                        // only the keys from this reply.
                        AS_GlobalData.Instance.shopBuyResetTime[buyCountPair.Key] = (int)buyCountPair.Value.Number;
                    }
                }
            }
        }

        // Applied after the loop, so the order of item and newItemCount in the reply does not
        // matter; with no item key, item stays 0 and nothing is updated.
        if(item > 0)
        {
            AS_GlobalData.Instance.UpdateItemCount(item, newItemCount);
        }

        // Dirty Data
        AS_GlobalData.Instance.isDirty = true;
        // Returns the parsed result; the global data was already marked dirty above whether or not
        // result is true.
        return result;
    }
}
