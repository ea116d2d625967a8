/*
 * Asks the server for the player's score and rank in one point event and keeps them both on this
 * client and in the shared global data. Execute prepares the request with the event id and sends
 * it. CheckReply is the polling entry point, and ParseReply, which overrides the base class's
 * parse hook, reads the reply fields and returns the result flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetPointEvent : AS_Client 
{
	public string promptMsg = string.Empty;

	public int EventPoint ;
	public int EventRank ;

	public bool result = false ;
	
	
	public void Execute( int eventID )
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_point_event.php" ;
		
		isWaiting = true ;
		result = false ;
		
		BuildData() ;

		AddField( "eventid" , eventID.ToString() ) ;

		
		SendRequest_2 () ;
	}
	
	
	
	public bool CheckReply()
	{
		return InternalCheckReply( false );
	}
	

	protected override bool ParseReply( JSONObject jsonObject )
	{
		foreach( KeyValuePair<string, JSONValue> para in jsonObject )
		{
			// Keys are matched ignoring case and unknown keys are skipped, so the reply may list
			// its fields in any order.
			if ( string.Compare( para.Key , "result" , true) == 0 ) {
				result = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "serverParseError" , true) == 0 ) {
				serverParseError = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "versionFail" , true) == 0 ) {
				versionFail = ( ( int )para.Value.Number != 0 ) ;
			}
			else if( string.Compare( para.Key , "promptMsg" , true) == 0 ) {
				promptMsg = para.Value.Str ;
			}

			else if( string.Compare( para.Key , "pointEvent" , true) == 0 ) {

				// A pointEvent value that is not an object is ignored, leaving EventPoint,
				// EventRank and the global copies at their earlier values.
				if( para.Value.Type == JSONValueType.Object ) {
					foreach( KeyValuePair<string, JSONValue> obj in para.Value.Obj ) {
						if ( string.Compare( obj.Key , "Point" , true) == 0 ) {
							EventPoint = AS_GlobalData.Instance.PointEventPoint = ( int )obj.Value.Number ;
						}
						else if( string.Compare( obj.Key , "Rank" , true) == 0 ) {
							EventRank = ( int )obj.Value.Number ;
							AS_GlobalData.Instance.PointEventRank = ( int )obj.Value.Number ;
						}
					}
				}
			}


		}

		return result ;
	}

}
