/*
 * Fetches one page of a point event's ranking plus the player's own entry. Execute sends the event
 * id with start and length, which set the slice of the ranking asked for. ParseReply reads the
 * reply flags, then hands the rankSelf object and the rankList array to helpers. Those helpers
 * fill RankSelf and append AS_PointEventRank rows to RankList.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;



/// <summary>
/// One ranking row; any field the reply leaves out stays at its default of 0 or null.
/// </summary>
public class AS_PointEventRank
{
	public int charID ;
	public int charLevel ;
	public string name ;
	public int point ;
	public int rank ;
	public int playerRank ;
}



public class AS_ClientGetPointEventRank : AS_Client 
{
	public bool result = false ;

	public AS_PointEventRank RankSelf = new AS_PointEventRank () ;
	/// <summary>
	/// ParseRankList only adds to this list, so rows from earlier replies stay in it unless the
	/// caller clears it between requests.
	/// </summary>
	public List<AS_PointEventRank> RankList = new List<AS_PointEventRank> () ;

	public string promptMsg = string.Empty;

	
	
	public void Execute( int eventID , int start , int length )
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_point_event_rank.php" ;
		
		isWaiting = true ;
		result = false ;
		
		BuildData() ;
		
		AddField( "eventid" , eventID.ToString() ) ;
		AddField( "start" , start.ToString() ) ;
		AddField( "length" , length.ToString() ) ;
		
		
		
		SendRequest_2 () ;
	}
	
	
	
	public bool CheckReply()
	{
		return InternalCheckReply( false ) ;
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

			else if( string.Compare( para.Key , "rankSelf" , true) == 0 ) {

				if( para.Value.Type == JSONValueType.Object ) {
					ParseRankSelfObject( para.Value.Obj );
				}
			}
			else if( string.Compare( para.Key , "rankList" , true) == 0 ) {
				if( para.Value.Type == JSONValueType.Array ) {
					ParseRankList( para.Value.Array ) ;
				}
			}

		}
		
		return result ;
	}

	/// <summary>
	/// Only point and rank are set here; charID, name and the other RankSelf fields keep whatever
	/// they held before.
	/// </summary>
	void ParseRankSelfObject( JSONObject jsonObject )
	{
		foreach( KeyValuePair<string, JSONValue> para in jsonObject )
		{
			if ( string.Compare( para.Key , "point" , true) == 0 ) {
				RankSelf.point = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "rank" , true) == 0 ) {
				RankSelf.rank = ( int )para.Value.Number ;
			}
		}
	}

	void ParseRankList( JSONArray jsonArray )
	{
		for( int i = 0 ; i < jsonArray.Length ; i ++ ) {
			// Array entries that are not objects are skipped, so RankList can gain fewer rows than
			// the array holds.
			if( jsonArray[ i ].Type == JSONValueType.Object ) {
				RankList.Add( ParseRankObject( jsonArray[ i ].Obj ) ) ;
			}
		}
	}

	AS_PointEventRank ParseRankObject( JSONObject jsonObject )
	{
		AS_PointEventRank data = new AS_PointEventRank () ;

		foreach( KeyValuePair<string, JSONValue> para in jsonObject )
		{
			if ( string.Compare( para.Key , "name" , true) == 0 ) {
				data.name = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "charid" , true) == 0 ) {
				data.charID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "charlevel" , true) == 0 ) {
				data.charLevel = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "point" , true) == 0 ) {
				data.point = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "rank" , true) == 0 ) {
				data.rank = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "level" , true) == 0 ) {
				// The "level" key fills playerRank, while charLevel comes from the separate
				// "charlevel" key; both matches ignore case.
				data.playerRank = ( int )para.Value.Number ;
			}
		}

		return data ;
	}



}
