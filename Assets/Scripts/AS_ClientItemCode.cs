/*
 * Redeems a code through the server's gift-code script and merges the reward reply into local
 * state. Execute zeroes every reward field, then posts the code and a process value. ParseReply
 * stores what this code granted on this object's public fields and writes the new totals for
 * money, stones, friend points, tickets and characters into AS_GlobalData.Instance. After the key
 * loop, the same reply goes through AS_ClientUseRescueCode.ParseDebugData, and a granted item is
 * committed to the item counts.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
                
    public class AS_ClientItemCode : AS_Client
    {
        public bool result = false;


            public int UID = 0;
            /// <summary>
            /// Filled from the reply's giftUID key. The gift with this UID is removed from the
            /// global gift list at the moment the key is read.
            /// </summary>
            public int deletedGiftUID = 0;
            /// <summary>
            /// The fields from money to questTicket hold what this code granted, as sent by the
            /// server. Totals after the grant go to AS_GlobalData instead.
            /// </summary>
            public int money = 0;
            public int magicStone = 0;
            public int friendPoint = 0;
            /// <summary>
            /// Filled from the reply key char, not charID.
            /// </summary>
            public int charID = 0;
            public int charCount = 0;
            /// <summary>
            /// Granted item ID. Item counts are updated after parsing only when it is above zero.
            /// </summary>
            public int item = 0;
            public int itemCount = 0;
            public int newItemCount = 0;
            /// <summary>
            /// The ticket fields are read from the keys gacha, stamina, continue, energy and quest.
            /// </summary>
            public int gachaTicket = 0;
            public int staminaTicket = 0;
            public int continueTicket = 0;
            public int energyTicket = 0;
            public int questTicket = 0;

            public string promptMsg = string.Empty;
            public bool isBackendInheritance = false;
            public bool isBackendInheritanceProcessed = false;
            public int inheritanceUID = 0;
            /// <summary>
            /// Set true when ParseDebugData reports that it handled a debug key in this reply.
            /// </summary>
            public bool isBackToTitle = false;

        public AS_ClientItemCode()
        {
        }

        /// <summary>
        /// Zeroing every reward field first means a reply that omits a key leaves that reward at 0
        /// rather than at an earlier code's value. The code and process fields are added after
        /// BuildData runs.
        /// </summary>
        public void Execute(string ItemCode, int process)
        {
            url = AS_GlobalData.Instance.serverPath + "/as_use_gift_code.php";

            isWaiting = true;
            result = false;
            UID = 0;
            deletedGiftUID = 0;
            money = 0;
            magicStone = 0;
            friendPoint = 0;
            charID = 0;
            charCount = 0;
            item = 0;
            itemCount = 0;
            newItemCount = 0;
            gachaTicket = 0;
            staminaTicket = 0;
            continueTicket = 0;
            energyTicket = 0;
            questTicket = 0;
            BuildData();
            AddField("code", ItemCode);
            AddField("process", process);
            SendRequest_2();
        }


        public bool CheckReply()
        {
            return InternalCheckReply(false);
        }

        /// <summary>
        /// Each branch ends with continue, so a key triggers at most one branch, and unmatched keys
        /// are skipped. Numeric values are truncated to int.
        /// </summary>
        protected override bool ParseReply(JSONObject jsonObject)
        {
            foreach(KeyValuePair<string,JSONValue> pair in jsonObject)
            {
                if(string.Compare(pair.Key, "result", true) == 0)
                {
                    result = (((int)pair.Value.Number) != 0)?true:false;
                    continue;
                }
                if(string.Compare(pair.Key, "serverParseError", true) == 0)
                {
                    serverParseError = (((int)pair.Value.Number) != 0)?true:false;
                    continue;
                }
                    if(string.Compare(pair.Key, "versionFail", true) == 0)
                    {
                        versionFail = (((int)pair.Value.Number) != 0)?true:false;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "promptMsg", true) == 0)
                    {
                        promptMsg = pair.Value.Str;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "UID", true) == 0)
                    {
                        UID = (int)pair.Value.Number;
                        continue;
                    }
                    // The gift is deleted as soon as this key is read, whatever value result has
                    // in the same reply.
                    if(string.Compare(pair.Key, "giftUID", true) == 0)
                    {
                        deletedGiftUID = (int)pair.Value.Number;
                        AS_GlobalData.Instance.DeleteGift(deletedGiftUID);
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "money", true) == 0)
                    {
                        money = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "magicStone", true) == 0)
                    {
                        magicStone = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "friendPoint", true) == 0)
                    {
                        friendPoint = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "char", true) == 0)
                    {
                        charID = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "charCount", true) == 0)
                    {
                        charCount = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "item", true) == 0)
                    {
                        item = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "itemCount", true) == 0)
                    {
                        itemCount = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "newItemCount", true) == 0)
                    {
                        newItemCount = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    // Keys with the new prefix carry totals after the grant and overwrite the
                    // shared player data directly. The amount keys above only fill this object's
                    // fields.
                    if(string.Compare(pair.Key, "newMoney", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.playerMoney = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newMagicStone", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newFreeMagicStone", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newFriendPoint", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.friendPoint = (int)pair.Value.Number;
                        continue;
                    }
                    // Each object element is parsed into a fresh AS_CharData and stored as a new
                    // character. Non-object elements, and a value that is not an array, are
                    // skipped.
                    if(string.Compare(pair.Key, "newCharacter", true) == 0)
                    {
                        if(pair.Value.Type == JSONValueType.Array)
                        {
                            foreach(JSONValue pc in pair.Value.Array)
                            {
                                if(pc.Type == JSONValueType.Object)
                                {
                                    AS_CharData charData = new AS_CharData();
                                    AS_GlobalData.Instance.ParseCharDataJSONObject(pc.Obj, charData);
                                    AS_GlobalData.Instance.StoreNewCharacter(charData);
                                }
                            }
                        }
                        continue;
                    }

                    if(string.Compare(pair.Key, "charDataTS", true) == 0)
                    {
                        AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "gacha", true) == 0)
                    {
                        gachaTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "stamina", true) == 0)
                    {
                        staminaTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "continue", true) == 0)
                    {
                        continueTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "energy", true) == 0)
                    {
                        energyTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "quest", true) == 0)
                    {
                        questTicket = (int)pair.Value.Number;
                        continue;
                    }
                    // Ticket totals go to systemItem rather than playerData.
                    if(string.Compare(pair.Key, "newGacha", true) == 0)
                    {
                        AS_GlobalData.Instance.systemItem.gachaTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newStamina", true) == 0)
                    {
                        AS_GlobalData.Instance.systemItem.staminaTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newContinue", true) == 0)
                    {
                        AS_GlobalData.Instance.systemItem.continueTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newEnergy", true) == 0)
                    {
                        AS_GlobalData.Instance.systemItem.energyTicket = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "newQuest", true) == 0)
                    {
                        AS_GlobalData.Instance.systemItem.questTicket = (int)pair.Value.Number;
                        continue;
                    }

                }

                // Runs as a second pass over the same reply after the key loop, so debug keys are
                // handled wherever they appear. It returns true only when a key that sets its
                // return flag was found.
                if(AS_ClientUseRescueCode.ParseDebugData(jsonObject))
                {
                    isBackToTitle = true;
                }

            // Done after the loop because item and newItemCount may arrive in either order. With
            // item 5 and newItemCount 3, UpdateItemCount(5, 3) runs once both have been read; item
            // 0 skips the update.
            if(item > 0)
            {
                AS_GlobalData.Instance.UpdateItemCount(item, newItemCount);
            }

            // Marked dirty regardless of result, since totals and gifts may already have changed
            // during the loop.
            AS_GlobalData.Instance.isDirty = true;
            return result;
        }
    }
