/*
 * Requests the gacha list from the server and fills the shared AS_GachaList from the reply.
 * Execute sets the endpoint, marks the request as waiting and clears result before building and
 * sending the request. ParseReply, an override of AS_Client, reads the reply object: it records
 * status flags and timestamps on the client and on AS_GlobalData, and turns each object inside
 * list into an AS_GachaInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetGachaList : AS_Client
{ 
	public bool result;
	public string promptMsg = string.Empty;

	public AS_ClientGetGachaList()
        : base()
    {}

	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_gacha_list.php";
		isWaiting = true;
		// Cleared so that a reply without a result key counts as a failure.
		result = false;
		BuildData();
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	protected override bool ParseReply(JSONObject jsonObject)
	{
		// Keys match case-insensitively and unknown ones are ignored; every numeric flag is true
		// when nonzero.
		foreach (KeyValuePair<string, JSONValue> keyValue in jsonObject) {
            if (string.Compare(keyValue.Key, "result", true) == 0) {
				result = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "serverParseError", true) == 0) {
                serverParseError = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "versionFail", true) == 0) {
                versionFail = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "promptMsg", true) == 0) {
				promptMsg = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "list", true) == 0) {
				// The shared list is emptied as soon as the list key is read, even if its value is
				// not an object, so old entries never mix with the new ones.
				AS_GachaList.Instance.Reset();
                if (keyValue.Value.Type == JSONValueType.Object) {
					ParseGachaListObject(keyValue.Value.Obj);
				}
            } else if (string.Compare(keyValue.Key, "contentTS", true) == 0) {
				// Both timestamps are stored on the global data as unsigned values.
				AS_GlobalData.Instance.contentTS = (uint)keyValue.Value.Number;
            } else if (string.Compare(keyValue.Key, "patchTS", true) == 0) {
				AS_GlobalData.Instance.patchTS = (uint)keyValue.Value.Number;
			}
		}
		// Only the result flag is returned; the version and parse error flags stay on the client
		// for the caller to read.
		return result;
	}
	
	private void ParseGachaListObject(JSONObject jsonObject){
		// Member names are ignored: each object-valued member becomes one entry, in reply order,
		// and any other value is skipped.
		foreach (KeyValuePair<string, JSONValue> keyValue in jsonObject) {
            if (keyValue.Value.Type == JSONValueType.Object) {
				AS_GachaList.Instance.infoList.Add(ParseGachaInfoObject(keyValue.Value.Obj));
			}
		}
	}
	
	private AS_GachaInfo ParseGachaInfoObject(JSONObject jsonObject){
		// Each call starts from a fresh object, so keys missing from the reply keep their default
		// values.
		AS_GachaInfo gachaInfo = new AS_GachaInfo();
        foreach (KeyValuePair<string, JSONValue> keyValue in jsonObject) {
            if (string.Compare(keyValue.Key, "type", true) == 0) {
				gachaInfo.type = (int)keyValue.Value.Number;
            } else if (string.Compare(keyValue.Key, "name", true) == 0) {
				gachaInfo.name = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "info", true) == 0) {
				gachaInfo.info = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "buttonIcon", true) == 0) {
				gachaInfo.buttonIcon = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "buttonInfo", true) == 0) {
				gachaInfo.buttonInfo = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "startTime", true) == 0) {
				gachaInfo.startTime = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "endTime", true) == 0) {
				gachaInfo.endTime = keyValue.Value.Str;
            } else if (string.Compare(keyValue.Key, "banner", true) == 0) {
				// Cleared first, then filled only with the string elements of an array; any other
				// value leaves the list empty.
				gachaInfo.bannerList.Clear();
                if (keyValue.Value.Type == JSONValueType.Array) {
                    IEnumerator<JSONValue> enumerator = keyValue.Value.Array.GetEnumerator();
                    while (enumerator.MoveNext()) {
						if (enumerator.Current.Type == JSONValueType.String) {
							gachaInfo.bannerList.Add(enumerator.Current.Str);
						}
					}
				}
            } else if (string.Compare(keyValue.Key, "ticket", true) == 0) {
				gachaInfo.useTicket = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "friendPoint", true) == 0) {
				gachaInfo.useFriendPoint = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "exTicketID", true) == 0) {
				gachaInfo.exTicketID = (int)keyValue.Value.Number;
            } else if (string.Compare(keyValue.Key, "exTicketCount", true) == 0) {
				gachaInfo.exTicketCount = (int)keyValue.Value.Number;
            } else if (string.Compare(keyValue.Key, "exTicketCheck", true) == 0) {
				gachaInfo.exTicketCheck = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "friendPointCount", true) == 0) {
				gachaInfo.friendPointCount = (int)keyValue.Value.Number;
            } else if (string.Compare(keyValue.Key, "9Plus1", true) == 0) {
				gachaInfo.is9Plus1 = (int)keyValue.Value.Number != 0;
            } else if (string.Compare(keyValue.Key, "bannerCommand", true) == 0) {
                if (keyValue.Value.Type == JSONValueType.Object) {
                    foreach (KeyValuePair<string, JSONValue> keyValueBannerCommand in keyValue.Value.Obj) {
                        if (string.Compare(keyValueBannerCommand.Key, "type", true) == 0) {
							// The number is cast straight to the banner type enum.
							gachaInfo.bannerCommand.Type = (AS_BannerDefine.BANNER_TYPE)keyValueBannerCommand.Value.Number;
                        } else if (string.Compare(keyValueBannerCommand.Key, "value", true) == 0) {
                            // A numeric value fills value and empties valueStr; a string value
                            // fills valueStr and sets value to 0.
                            gachaInfo.bannerCommand.value = keyValueBannerCommand.Value.Type == JSONValueType.Number ? (int)keyValueBannerCommand.Value.Number : 0;
                            gachaInfo.bannerCommand.valueStr = keyValueBannerCommand.Value.Type == JSONValueType.String ? keyValueBannerCommand.Value.Str : string.Empty;
						}
					}
				}
            } else if (string.Compare(keyValue.Key, "ultraChar", true) == 0) {
                if (keyValue.Value.Type == JSONValueType.Array) {
					// Each element is read as a number and truncated to int.
					for(int i=0; i<keyValue.Value.Array.Length; ++i) {
                        gachaInfo.ultraCharList.Add((int)(keyValue.Value.Array[i].Number));
					}
				}
			}
		}
		return gachaInfo;
	}
}
