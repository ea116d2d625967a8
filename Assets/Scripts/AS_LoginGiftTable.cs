/*
 * Keeps one month of login rewards in a persistent singleton and moves them between the cache file
 * and memory. Instance finds or creates the object, Awake keeps the first one and builds an empty
 * loginGift, and Start calls LoadData. LoadData clears the header fields and flags, then starts
 * GetJSONUpdate. That coroutine reads the text and hands the first object of the "loginGift" array
 * to ParseLoginGiftJSONObject, which fills one AS_LoginGiftInfo per day through
 * ParseInfoJSONObject. SaveData writes the same shape back with short reward keys the parser
 * accepts, so a save followed by a load gives back the fields it keeps.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// アイテム識別番号
public enum AS_LoginGiftType {
	NONE				= -1,
	MONEY				= 0,
	FRIEND_POINT		= 1,
	MAGIC_STONE			= 2,
	CHARACTER			= 3,
	ITEM				= 4,
	GACHA_TICKET		= 5,
	STAMINA_TICKET		= 6,
	CONTINUE_TICKET		= 7,
	ENERGY_TICKET		= 8,
	QUEST_TICKET		= 9,
	/// <summary>
	/// Saved under "gachaEx"; the parser also accepts "exGacha".
	/// </summary>
	GACHA_TICKET_EX		= 10,

	/// <summary>
	/// MAX follows the last value, so it is 11, the number of reward kinds from MONEY on.
	/// </summary>
	MAX
}

/// <summary>
/// Persistent singleton holding one month of login rewards, loaded from and saved to the cache
/// file.
/// </summary>
public class AS_LoginGiftTable : MonoBehaviour {
	private static AS_LoginGiftTable	instance;

	public AS_LoginGift					loginGift;

	public bool 			loaded  = false;
	public bool 			notExist = false;
	readonly string			FILENAME = "/Data/AS_LoginGiftTable.json";
	public string			md5 = string.Empty;

	/// <summary>
	/// Adding the component runs Awake at once, which makes the new object persistent and creates
	/// loginGift, so the result is never null. Its data still loads only from Start.
	/// </summary>
	public static AS_LoginGiftTable Instance
	{
		get
		{
			if( instance == null ) {
				instance = ( AS_LoginGiftTable )UnityEngine.Object.FindObjectOfType( typeof( AS_LoginGiftTable ) );
				if( instance == null ) {
					GameObject obj = new GameObject();
					obj.name = "LoginGiftTable";
					instance = ( AS_LoginGiftTable )obj.AddComponent( typeof( AS_LoginGiftTable ) );
				}
			}
			return instance;
		}
	}

	void Awake() {
		// A duplicate returns before Init, so it never replaces loginGift on the surviving
		// instance.
		if( instance != null && instance != this ) {
			UnityEngine.Object.Destroy( this.gameObject );
			return;
		}
		DontDestroyOnLoad( this.gameObject );
		instance = this;
		Init();
	}

	void Start()
	{
		// Loading waits for Start because Reset, called by LoadData, writes into the loginGift
		// that Init created in Awake.
		LoadData();
	}

	void Init()
	{
		loginGift = new AS_LoginGift();
	}
	
	/// <summary>
	/// Outcomes differ by failure. A failed open, a read error or a timeout sets notExist and
	/// leaves loaded false. A null parse result sets notExist with loaded true. An exception is
	/// only logged, so loaded turns true with notExist false and loginGift holds whatever was
	/// filled before the throw.
	/// </summary>
	IEnumerator GetJSONUpdate()
	{
		string url = Application.persistentDataPath + FILENAME;
		string dataText;
		if( Application.platform == RuntimePlatform.WP8Player ) {

			yield return null;

			StreamReader sr = null;
			try {
				sr = File.OpenText( url );
			} catch( Exception e ) {
				AS_Log.Error( "ERROR: Data parsing error. File:" + url );
				AS_Log.Error( "Exception:" + e.ToString() );
				notExist = true;
				yield break;
			}
			dataText = sr.ReadToEnd();
			sr.Close();
			sr.Dispose();
		} else {
			url = "file://" + url;
			WWW www = new WWW( url );
			float elapsedTime = 0.0f;
			while( !www.isDone ) {
				elapsedTime += Time.deltaTime;
				// On timeout www is left not done, and the check below treats that as a missing
				// file.
				if( elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT ) break;
				yield return null;
			}
			if( !www.isDone || !string.IsNullOrEmpty( www.error ) ) {
				AS_Log.Error( string.Format( "www fail!\n{0}", www.error ) );
				AS_Log.Error( "ERROR: File not exist:" + url );
				notExist = true;
				yield break;
			} else {
				dataText = www.text;
				if( AS_GlobalData.Instance.isDebugShowLoadFileLog ) {
					AS_Log.Log( "Elapased Time: " + elapsedTime + " to load: " + FILENAME );
				}
			}
		}

		// Unlike the other tables, md5 here is not hashed from the file; it comes from the "md5"
		// key in the data.
		try {
			JSONObject jsonObject = JSONObject.Parse( dataText );
			if( jsonObject != null ) {
				ParseLoginGiftTable( jsonObject );
			}
			else {
				notExist = true;
				AS_Log.Error( "ERROR: Fail to parse JSON file:" + url );
			}
			jsonObject = null;
		} catch( Exception e ) {
			AS_Log.Error( "ERROR: Data parsing error. File:" + FILENAME );
			AS_Log.Error( "Exception:" + e.ToString() );
		}
		
		loaded = true;
		AS_Log.Log(">>> login gift load, A size: " + loginGift.totalDay);
	}

	public void ParseLoginGiftTable( JSONObject jsonObject ) {
		// Keys other than "md5" and "loginGift" are ignored. When "md5" is absent the previous md5
		// stays, since Reset does not clear it.
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) {
			// サーバのMD5
			if( string.Compare( kvp.Key, "md5", true ) == 0 ) {
				md5 = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "loginGift", true ) == 0 ) {
				// A "loginGift" value that is not an array, or that holds no object, leaves
				// loginGift as Reset left it.
				if( kvp.Value.Type == JSONValueType.Array ) {
					foreach( JSONValue jValue in kvp.Value.Array ) {
						if( jValue.Type == JSONValueType.Object ) {
							ParseLoginGiftJSONObject( jValue.Obj, loginGift );
							// Only the first object in the "loginGift" array is used.
							break;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Counts the day keys parsed. Year and month are fixed keys; every other key must parse as an
	/// integer, or Convert.ToInt32 throws and the whole load lands in the catch.
	/// </summary>
	public void  ParseLoginGiftJSONObject( JSONObject jsonObject, AS_LoginGift data ) {
		data.totalDay = 0;
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) {
			if( string.Compare( kvp.Key, "year", true ) == 0 ) {
				data.year = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "month", true ) == 0 ) {
				data.month = ( int )kvp.Value.Number;
			}
			else {
				// For example, key "5" fills gift[5] and counts one day, "0" or "32" is skipped,
				// and a non-numeric key such as "note" throws FormatException.
				int day = System.Convert.ToInt32(kvp.Key);
				// Day keys outside 1 to 31 are skipped and not counted. A repeated day key
				// overwrites its slot but is counted twice.
				if( day >= 1 && day <= 31 ) {
					data.gift[day] = ParseInfoJSONObject( kvp.Value.Obj );
					data.totalDay++;
				}
			}
		}
	}

	/// <summary>
	/// For example, {"c": 1203, "count": 2} gives CHARACTER, number 1203 and count 2. A "count" key
	/// sets only count and leaves type alone.
	/// </summary>
	public AS_LoginGiftInfo ParseInfoJSONObject( JSONObject jsonObject ) {
		AS_LoginGiftInfo info = new AS_LoginGiftInfo();
		// If several type keys appear, the last one wins; an object with no type key leaves type
		// at its default of 0, which is MONEY.
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) 
		{
			if( string.Compare( kvp.Key, "m", true ) == 0 || 
			    string.Compare( kvp.Key, "money", true ) == 0 ) {
				info.type = AS_LoginGiftType.MONEY;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "f", true ) == 0 || 
			         string.Compare( kvp.Key, "friendPoint", true ) == 0 ) {
				info.type = AS_LoginGiftType.FRIEND_POINT;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "s", true ) == 0 || 
			         string.Compare( kvp.Key, "magicStone", true ) == 0 ) {
				info.type = AS_LoginGiftType.MAGIC_STONE;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "c", true ) == 0 || 
			         string.Compare( kvp.Key, "char", true ) == 0 ) {
				info.type = AS_LoginGiftType.CHARACTER;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "i", true ) == 0 || 
			         string.Compare( kvp.Key, "item", true ) == 0 ) {
				info.type = AS_LoginGiftType.ITEM;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "gacha", true ) == 0 ) {
				info.type = AS_LoginGiftType.GACHA_TICKET;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "stamina", true ) == 0 ) {
				info.type = AS_LoginGiftType.STAMINA_TICKET;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "continue", true ) == 0 ) {
				info.type = AS_LoginGiftType.CONTINUE_TICKET;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "energy", true ) == 0 || 
			         string.Compare( kvp.Key, "energyTicket", true ) == 0 ) {
				info.type = AS_LoginGiftType.ENERGY_TICKET;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "quest", true ) == 0 || 
			         string.Compare( kvp.Key, "questTicket", true ) == 0 ) {
				info.type = AS_LoginGiftType.QUEST_TICKET;
				info.number = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "count", true ) == 0 ) {
				info.count = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "gachaEx", true ) == 0 ||
				string.Compare( kvp.Key, "exGacha", true ) == 0 ) {
				info.type = AS_LoginGiftType.GACHA_TICKET_EX;
				info.number = ( int )kvp.Value.Number;
			}
		}
		return info;
	}
	
	public void LoadData(){
		// Reset runs before the coroutine starts, so loaded and notExist read false while the load
		// is pending.
		Reset();
		StartCoroutine( GetJSONUpdate() );
	}
	
	/// <summary>
	/// gift entries are not cleared, so slots from an earlier load stay filled until they are
	/// overwritten.
	/// </summary>
	public void Reset(){
		loginGift.year = 0;
		loginGift.month = 0;
		loginGift.totalDay = 0;
		
		loaded = false;
		notExist = false;
	}

	public void SaveData() {
		string url = Application.persistentDataPath + FILENAME;

		JSONObject jObject 					= new JSONObject();
		JSONArray jsonArray = new JSONArray();

		JSONObject jLoginGiftObj = new JSONObject();
		jLoginGiftObj.Add( "year", 			(double)loginGift.year );
		jLoginGiftObj.Add( "month", 		(double)loginGift.month );
		// Walks days 1 to 31, skipping empty slots, until totalDay filled days have been written.
		int saved = 0;
		// For example, with totalDay 3 and gifts on days 1, 2 and 10, days 3 to 9 are skipped and
		// the loop stops after day 10.
		for( int day = 1; day <= 31 && saved < loginGift.totalDay; day++ ) {
			if( loginGift.gift[day] == null ) continue;
			saved++;
			JSONObject jGift = new JSONObject();
			// Only CHARACTER and ITEM write count; for other types count is not saved and reloads
			// as the default of a new AS_LoginGiftInfo. A type without a case, such as NONE,
			// writes an empty object for that day.
			switch( loginGift.gift[day].type )
			{
				case AS_LoginGiftType.MONEY:
					jGift.Add( "m",			(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.FRIEND_POINT:
					jGift.Add( "f",			(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.MAGIC_STONE:
					jGift.Add( "s",			(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.CHARACTER:
					jGift.Add( "c",			(double)loginGift.gift[day].number );
					jGift.Add( "count",		(double)loginGift.gift[day].count );
					break;
				case AS_LoginGiftType.ITEM:
					jGift.Add( "i",			(double)loginGift.gift[day].number );
					jGift.Add( "count",		(double)loginGift.gift[day].count );
					break;
				case AS_LoginGiftType.GACHA_TICKET:
					jGift.Add( "gacha",		(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.STAMINA_TICKET:
					jGift.Add( "stamina",	(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.CONTINUE_TICKET:
					jGift.Add( "continue",	(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.ENERGY_TICKET:
					jGift.Add( "energy",	(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.QUEST_TICKET:
					jGift.Add( "quest",		(double)loginGift.gift[day].number );
					break;
				case AS_LoginGiftType.GACHA_TICKET_EX:
					jGift.Add( "gachaEx",		(double)loginGift.gift[day].number );
					break;
			}
			// The key is the decimal day number, which Convert.ToInt32 turns back into the slot
			// index on load.
			jLoginGiftObj.Add( day.ToString(), jGift );
		}
		jsonArray.Add( jLoginGiftObj );
		// Writes back the md5 taken from the file so that the next load reads the same value.
		jObject["md5"] =	 				md5;
		jObject["loginGift"] = jsonArray;

		// File.WriteAllText replaces any existing file at this path.
		File.WriteAllText( url, jObject.ToTabString() );
	}
}
