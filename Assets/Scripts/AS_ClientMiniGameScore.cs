/*
 * Reports a mini game score to the server and records whether it was accepted. Execute goes
 * through InternalExecute to set the URL, clear result, build the base fields and send. ParseReply
 * reads result, serverParseError, versionFail and promptMsg and returns result.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class AS_ClientMiniGameScore : AS_Client 
{
	public string promptMsg = string.Empty;
	
	public bool result = false ;
	
	public void Execute( int score )
	{
		InternalExecute(score) ;
	}
	
	private void InternalExecute( int score )
	{
		url = AS_GlobalData.Instance.serverPath + "/as_mini_game_score.php" ;
		
		isWaiting = true ;
		result = false ;
		
		BuildData() ;
		
		// The score goes in as an int rather than as a string, through AddField's int overload.
		AddField( "score" , score ) ;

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
		}
		
		return result ;
	}
	
}
