/*
 * Requests notices from the server and merges the reply into the shared AS_NoticeTable. Execute
 * sets the endpoint and waiting state, then sends the request. ParseReply reads the reply object,
 * and its result becomes both the return value and the table's notExist flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetNotice : AS_Client {
	public bool result = false;
	public int update = 0;
	public string promptMsg = string.Empty;

	public AS_ClientGetNotice() : base() {}

	public void Execute() {
		url		= AS_GlobalData.Instance.serverPath + "/as_get_notice.php";

		isWaiting = true;
		result 	= false;

		BuildData();
		SendRequest_2();
	}
	
	public bool CheckReply() {
		return InternalCheckReply( false );
	}

	protected override bool ParseReply( JSONObject jsonObject ) {
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) {
			if( string.Compare( kvp.Key, "result", true ) == 0 )
			{
				result = ( ( int )kvp.Value.Number != 0 );
			}
			else if( string.Compare( kvp.Key, "serverParseError", true ) == 0 ) {
				// This member must be process in AS_Client
				serverParseError 	= ( ( int )kvp.Value.Number != 0 );
			}
			else if( string.Compare( kvp.Key, "versionFail", true ) == 0 ) {
				// This member must be process in AS_Client
				versionFail			= ( ( int )kvp.Value.Number != 0 );
			}
			else if( string.Compare( kvp.Key, "promptMsg", true ) == 0 ) {
				promptMsg			= kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "UID", true ) == 0 ) {
				continue;
			}
			else if( string.Compare( kvp.Key, "update", true ) == 0 ) {
				update = ( int )kvp.Value.Number;
				if( update != 0 ) {
					// The list is cleared when this key comes up in the loop. Notices added from a
					// notice key that came earlier in the loop are therefore removed too. When
					// update is 0, new notices are added to the existing list.
					AS_NoticeTable.Instance.noticeMap.Clear ();
				}
			}
			else if( string.Compare( kvp.Key, "notice", true ) == 0 ) {
				if( kvp.Value.Type == JSONValueType.Array ) {
					foreach( JSONValue jValue in kvp.Value.Array ) {
						if( jValue.Type == JSONValueType.Object ) {
							AS_Notice notice = new AS_Notice();
							AS_NoticeTable.Instance.ParseNoticeJSONObject( jValue.Obj, notice );
							AS_NoticeTable.Instance.noticeMap.Add( notice );
						}
					}
				}
			}
		}

		// Only a reply with update set marks the table loaded and rewrites its file. For example,
		// update 1 with two notices saves exactly those two.
		if( update != 0 ) {
			AS_NoticeTable.Instance.loaded = true;
			AS_NoticeTable.Instance.SaveData();
		}

		AS_NoticeTable.Instance.notExist = !result;

		return result;
	}
}
