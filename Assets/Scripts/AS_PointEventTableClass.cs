/*
 * Loads the static description of the current point event from a local file and keeps it in one
 * persistent component. LoadData clears every field, then runs the GetJSONUpdate coroutine. That
 * coroutine picks an asset bundle or a raw JSON file by platform, reads its text and hands the
 * root object to ParseEvent. ParseEvent sends each top-level section to its own parser, which
 * fills the event info fields, the gift, rank gift, button and help lists, and the character
 * table. loaded turns true when the coroutine ends, whatever the outcome, and notExist tells
 * whether the file was missing or unparsable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class AS_PointEventTableClass : MonoBehaviour
{
	/// <summary>
	/// Backing field for the singleton, set by Awake or by the Instance getter.
	/// </summary>
	public static AS_PointEventTableClass instance ;

	public int EventID ;
	public string EventBG ;
	public string EventBG2 ;
	public string EventButton ;
	public string EventEndButton ;
	public string EventRank ;
	public string EventHelp ;
	public string EventReward ;
	public string EventChar ;
	public string EventResultNPC ;

	public string startTime ;
	public string endTime ;

	/// <summary>
	/// Maps a character id, taken from the JSON key, to a number read as a float.
	/// </summary>
	public Dictionary<int , float> CharList = new Dictionary<int, float> ();
	public List<AS_PointEventGift> GiftList = new List<AS_PointEventGift> () ;
	public List<AS_PointEventGiftRank> GiftRankList = new List<AS_PointEventGiftRank> () ;
	public List<AS_PointEventButton> ButtonList = new List<AS_PointEventButton> () ;
	public List<string> HelpList = new List<string> () ;

	public bool HaveRank ;

	/// <summary>
	/// The default of 10000 applies when the event data has no RankDisplayLimit key; Reset restores
	/// it before each load.
	/// </summary>
	public int RankDisplayLimit = 10000 ;

	/// <summary>
	/// loaded marks the end of a load attempt and notExist marks a failed one. A pointEventID of 0
	/// ends with loaded true and notExist false.
	/// </summary>
	public bool loaded ;
	public bool notExist ;

	public string md5 = string.Empty;


	/// <summary>
	/// File name prefix. The event id is appended, so event 12 loads AS_PointEvent12.unity3d or
	/// AS_PointEvent12.json.
	/// </summary>
	private readonly string FILENAME = "AS_PointEvent" ;



	//========//
	// STATIC //
	//========//

	public static AS_PointEventTableClass Instance
	{
		get
		{
			// On first use, an existing component in the scene is reused. A new GameObject named
			// EventTableClass is created with this component added only if none exists.
			if ( instance == null )
			{
				instance = (AS_PointEventTableClass)FindObjectOfType( typeof(AS_PointEventTableClass) ) ;
				
				if ( instance == null )
				{
					GameObject obj = new GameObject() ;
					obj.name = "EventTableClass" ;
					instance = (AS_PointEventTableClass)obj.AddComponent(typeof(AS_PointEventTableClass)) ;
				}
			}
			
			return instance ;
		}
	}



	//============//
	// UNIT STATE //
	//============//

	void Awake()
	{
		// A second copy destroys its own GameObject and returns before touching instance, so the
		// first one stays. The one that stays is kept across scene loads.
		if ( instance != null && instance != this )
		{
			GameObject.Destroy( this.gameObject ) ;
			return;
		}
		else
			DontDestroyOnLoad( this.gameObject );
		
		instance = this ;
		Init() ;
	}



	//===================//
	// GENERAL FUNCTIONS //
	//===================//
	
	void Init()
	{
	}
	
	public void Reload()
	{
		LoadData () ;
	}
	

	/// <summary>
	/// Reset runs first, so stale tables are gone and loaded reads false while the new load is in
	/// progress.
	/// </summary>
	public void LoadData()
	{
		Reset () ;
		// Stopping by name before starting means a reload cancels a load still running, so two
		// coroutines never fill the same lists. The string form is needed because StopCoroutine by
		// name only stops coroutines started by name.
		StopCoroutine ("GetJSONUpdate");
		StartCoroutine ("GetJSONUpdate");
	}




	
	public void Reset()
	{
		loaded = false ;
		notExist = false ;
		
		EventID = 0 ;
		EventBG = string.Empty ;
		EventBG2 = string.Empty ;
		EventButton = string.Empty ;
		EventEndButton = string.Empty ;
		EventRank = string.Empty ;
		EventHelp = string.Empty ;
		EventReward = string.Empty ;
		EventChar = string.Empty ;
		EventResultNPC = string.Empty ;

		startTime = string.Empty ;
		endTime = string.Empty ;

		HaveRank = false ;
		RankDisplayLimit = 10000 ;


		GiftList.Clear () ;
		GiftRankList.Clear () ;
		ButtonList.Clear () ;
		HelpList.Clear () ;
		CharList.Clear () ;
	}



	IEnumerator GetJSONUpdate ()
	{
		string url = string.Empty ;
		string dataText = string.Empty ;

		// An event id of 0 means there is no event to load: the coroutine finishes at once with
		// empty tables, notExist false and loaded true.
		if (AS_GlobalData.Instance.pointEventID == 0) {
			notExist = false ;
			loaded = true ;
			yield break ;
		}

		// Outside the Windows and macOS editors, or when the debug flag is set, the event comes
		// from an asset bundle under persistentDataPath. Otherwise, inside the editor, it is read
		// as plain JSON from StreamingAssets.
		if( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle
		   || ( Application.platform != RuntimePlatform.WindowsEditor
		   && Application.platform != RuntimePlatform.OSXEditor ))
		{
			url = Application.persistentDataPath
				+ "/GameData/"
				+ FILENAME + AS_GlobalData.Instance.pointEventID + ".unity3d" ;
			url = "file://" + url ;
		}
		else
		{
			url = Application.streamingAssetsPath
				+ "/Data/"
				+ FILENAME + AS_GlobalData.Instance.pointEventID + ".json" ;
			url = "file:///" + url ;
		}

		WWW www = new WWW (url);
		yield return www;

		// A load error sets both flags and stops, leaving every table empty from the earlier
		// Reset.
		if (!string.IsNullOrEmpty (www.error)) 
		{
			AS_Log.Error (string.Format ("www fail!\n{0}", www.error));
			AS_Log.Error ("ERROR: File not exist:" + url);

			notExist = true ;
			loaded = true ;

			yield break ;
		} 
		else {
			AS_Log.Log ("www load file complete : " + url);
			
			if( www.assetBundle != null ) {
				if( www.assetBundle.mainAsset != null )
				{
					// The bundle's main asset supplies the text through ToString. Unload(false)
					// then frees the bundle but keeps the loaded asset objects.
					dataText = www.assetBundle.mainAsset.ToString() ;
				}
				
				www.assetBundle.Unload(false);
			}
			else if( Application.platform == RuntimePlatform.WindowsEditor
			        || Application.platform == RuntimePlatform.OSXEditor )
			{
				// Without a bundle, the raw text is used only in the editor. Elsewhere dataText
				// stays empty and is passed to the parser as it is.
				if(www.text != null)
				{
					dataText = www.text ;
				}
			}
			
			www.Dispose();
		}

		yield return null ;
		
		try {
			JSONObject rootNode = JSONObject.Parse(dataText);
			
			// A null parse result counts as a missing event, and the tables stay empty.
			if ( rootNode == null )
			{
				notExist = true ;
				AS_Log.Error("ERROR: Fail to parse JSON file:" + url);
			}
			else
			{
				ParseEvent( rootNode ) ;
			}

			rootNode = null ;
		}
		catch( System.Exception exec ) {
			// An exception is logged but does not set notExist. Sections parsed before the throw
			// keep their data, so a partial table still ends up marked as loaded.
			AS_Log.Error("ERROR: Data parsing error. File:" + FILENAME);
			AS_Log.Error("Exception:" + exec.ToString() );
		}
		
		// Reached on every path that did not stop early, so loaded is true whether parsing worked,
		// failed or threw.
		loaded = true ;
		yield break ;
	}





	void ParseEvent( JSONObject jsonObj )
	{


		// Top-level keys are matched ignoring case and can come in any order; unknown keys are
		// ignored. Only the "event" value is read as an object without checking its type; the
		// other sections check their own.
		foreach( KeyValuePair<string, JSONValue> para in jsonObj )
		{
			if (string.Compare( para.Key , "event" , true) == 0) {
				ParseEventInfo( para.Value.Obj ) ;
			}
			else if( string.Compare( para.Key , "gift" , true) == 0 ) {
				ParseEventGiftTable( para.Value ) ;
			}
			else if( string.Compare( para.Key , "rankgift" , true) == 0 ) {
				ParseEventRankGiftTable( para.Value ) ;
			}
			else if( string.Compare( para.Key , "button" , true) == 0 ) {
				ParseEventButtonTable( para.Value ) ;
			}
			else if( string.Compare( para.Key , "help" , true) == 0 ) {
				ParseHelpTable( para.Value ) ;
			}
			else if( string.Compare( para.Key , "char" , true) == 0 ) {
				ParseCharTable( para.Value ) ;
			}

		}

	}


	void ParseEventInfo( JSONObject jsonObj )
	{
		foreach( KeyValuePair<string, JSONValue> para in jsonObj )
		{
			if (string.Compare( para.Key , "eventID" , true) == 0 ) {
				EventID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "bg" , true) == 0 ) {
				EventBG = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "bg2" , true) == 0 ) {
				EventBG2 = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "button" , true) == 0 ) {
				EventButton = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "endButton" , true) == 0 ) {
				EventEndButton = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "rank" , true) == 0 ) {
				EventRank = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "help" , true) == 0 ) {
				EventHelp = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "charList" , true) == 0 ) {
				// The "charList" key fills the EventChar string. The per-character numbers come
				// from the separate "char" section into CharList.
				EventChar = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "reward" , true) == 0 ) {
				EventReward = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "ResultNPC" , true) == 0 ) {
				EventResultNPC = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "startTime" , true) == 0 ) {
				startTime = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "endTime" , true) == 0 ) {
				endTime = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "RankDisplayLimit" , true) == 0 ) {
				RankDisplayLimit = ( int )para.Value.Number ;
			}
		}
	}




	public void ParseEventGiftTable( JSONValue jsonValue )
	{
		// Each list parser clears and refills its list only when the value is an array; any other
		// type keeps the list as it was.
		if ( jsonValue.Type == JSONValueType.Array )
		{
			GiftList.Clear() ;
			
			for ( IEnumerator<JSONValue> jsonEnum = jsonValue.Array.GetEnumerator() ; jsonEnum.MoveNext() ; )
			{
				if ( jsonEnum.Current.Type == JSONValueType.Object )
				{
					ParseEventGiftJSONObject( jsonEnum.Current.Obj ) ;
				}
			}
		}
	}
	
	/// <summary>
	/// Each reward key sets both the gift type and its number, so an entry holds one reward; if
	/// several reward keys appear, the last one read wins. For example, {"cd":100,"s":5,"count":2}
	/// gives Condition 100, type MAGIC_STONE, number 5 and count 2.
	/// </summary>
	public void ParseEventGiftJSONObject( JSONObject jsonObj )
	{
		AS_PointEventGift data = new AS_PointEventGift() ;
		
		foreach( KeyValuePair<string, JSONValue> para in jsonObj )
		{
			if( string.Compare( para.Key , "cd" , true) == 0 )
			{
				data.Condition = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "txt" , true) == 0 )
			{
				data.ConditionString = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "Receive" , true) == 0 )
			{
				data.Receive = (( int )para.Value.Number != 0) ;
			}
			else if( string.Compare( para.Key , "m" , true ) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.MONEY ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "f" , true) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.FRIEND_POINT ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "s" , true) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.MAGIC_STONE ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "c" , true) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.CHARACTER ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "i" , true) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.ITEM ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "gacha" , true) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.GACHA_TICKET ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "stamina" , true ) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.STAMINA_TICKET ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "continue" , true ) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.CONTINUE_TICKET ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "energy" , true ) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.ENERGY_TICKET ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "quest" , true ) == 0 )
			{
				data.Gift.type = AS_LoginGiftType.QUEST_TICKET ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "count" , true ) == 0 )
			{
				data.Gift.count = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "gachaEx" , true) == 0 || string.Compare( para.Key , "exGacha" , true) == 0 ) {
				// The spellings gachaEx and exGacha, and their count keys, are treated alike.
				data.Gift.type = AS_LoginGiftType.GACHA_TICKET_EX ;
				data.Gift.number = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "gachaExCount" , true) == 0 || string.Compare( para.Key , "exGachaCount" , true) == 0 ) {
				data.Gift.count = ( int )para.Value.Number ;
			}
			
		}
		
		GiftList.Add( data ) ;
	}









	public void ParseEventRankGiftTable( JSONValue jsonValue )
	{
		if ( jsonValue.Type == JSONValueType.Array )
		{
			GiftRankList.Clear() ;
			
			for ( IEnumerator<JSONValue> jsonEnum = jsonValue.Array.GetEnumerator() ; jsonEnum.MoveNext() ; )
			{
				if ( jsonEnum.Current.Type == JSONValueType.Object )
				{
					ParseEventRankGiftJSONObject( jsonEnum.Current.Obj ) ;
				}
			}
		}
	}

	/// <summary>
	/// Unlike event gifts, each key here fills its own field of the reward, so one rank entry can
	/// carry money, stones, items and tickets together alongside its RangeBegin and RangeEnd. Only
	/// the gachaEx spellings are read here, not exGacha.
	/// </summary>
	public void ParseEventRankGiftJSONObject( JSONObject jsonObj )
	{
		AS_PointEventGiftRank data = new AS_PointEventGiftRank() ;
		
		foreach( KeyValuePair<string, JSONValue> para in jsonObj )
		{
			if( string.Compare( para.Key , "begin" , true) == 0 )
			{
				data.RangeBegin = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "end" , true) == 0 )
			{
				data.RangeEnd = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "txt" , true) == 0 )
			{
				data.ConditionString = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "m" , true ) == 0 )
			{
				data.Gift.money = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "f" , true) == 0 )
			{
				data.Gift.friendPoint = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "s" , true) == 0 )
			{
				data.Gift.magicStone = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "c" , true) == 0 )
			{
				data.Gift.charID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "cc" , true) == 0 )
			{
				data.Gift.charCount = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "i" , true) == 0 )
			{
				data.Gift.itemID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "ic" , true) == 0 )
			{
				data.Gift.itemCount = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "gacha" , true) == 0 )
			{
				data.Gift.gachaTicket = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "stamina" , true ) == 0 )
			{
				data.Gift.staminaTicket = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "continue" , true ) == 0 )
			{
				data.Gift.continueTicket = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "energy" , true ) == 0 )
			{
				data.Gift.energyTicket = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "quest" , true ) == 0 )
			{
				data.Gift.questTicket = ( int )para.Value.Number ;
			}

			else if( string.Compare( para.Key , "gachaEx" , true) == 0 ) {
				data.Gift.exTicketID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "gachaExCount" , true) == 0 ) {
				data.Gift.exTicketCount = ( int )para.Value.Number ;
			}
			
		}
		
		GiftRankList.Add( data ) ;
	}
	




	public void ParseEventButtonTable( JSONValue jsonValue )
	{
		if ( jsonValue.Type == JSONValueType.Array )
		{
			ButtonList.Clear() ;
			
			for ( IEnumerator<JSONValue> jsonEnum = jsonValue.Array.GetEnumerator() ; jsonEnum.MoveNext() ; )
			{
				if ( jsonEnum.Current.Type == JSONValueType.Object )
				{
					ParseEventButtonJSONObject( jsonEnum.Current.Obj ) ;
				}
			}
		}
	}
	
	public void ParseEventButtonJSONObject( JSONObject jsonObj )
	{
		AS_PointEventButton data = new AS_PointEventButton() ;
		
		foreach( KeyValuePair<string, JSONValue> para in jsonObj )
		{
			if( string.Compare( para.Key , "eventID" , true) == 0 )
			{
				data.EventID = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "questId" , true) == 0 )
			{
				data.QuestId = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "zoneId" , true) == 0 )
			{
				data.ZoneId = ( int )para.Value.Number ;
			}
			else if( string.Compare( para.Key , "icon" , true) == 0 )
			{
				data.ButtonIcon = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "startTime" , true) == 0 ) {
				data.startTime = para.Value.Str ;
			}
			else if( string.Compare( para.Key , "endTime" , true) == 0 ) {
				data.endTime = para.Value.Str ;
			}
		}
		
		ButtonList.Add( data ) ;
	}








	public void ParseHelpTable( JSONValue jsonValue )
	{
		if ( jsonValue.Type == JSONValueType.Array )
		{
			HelpList.Clear() ;
			
			for ( IEnumerator<JSONValue> jsonEnum = jsonValue.Array.GetEnumerator() ; jsonEnum.MoveNext() ; )
			{
				// Each element is taken as a string without a type check.
				HelpList.Add( jsonEnum.Current.Str ) ;
			}
		}
	}




	public void ParseCharTable( JSONValue jsonValue )
	{
		if ( jsonValue.Type == JSONValueType.Object )
		{
			CharList.Clear() ;

			foreach( KeyValuePair<string, JSONValue> para in jsonValue.Obj )
			{
				int id ;

				// A key that is not a whole number makes TryParse leave id at 0, so it is logged
				// and skipped like an id of 0 or a repeat. Keys "7" and "07" both parse to 7, so
				// the second one is rejected.
				int.TryParse( para.Key , out id ) ;

				if( id == 0 || CharList.ContainsKey( id ))
				{
					AS_Log.Error( "Error AS_PointEventTableClass , duplicate ID : " + id ) ;
				}
				else
				{
					// The value is stored as a float: {"105":1.5} gives CharList[105] = 1.5.
					CharList.Add( id , ( float )para.Value.Number ) ;
				}
			}
		}
	}







}
