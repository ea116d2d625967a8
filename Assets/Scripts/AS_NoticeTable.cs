/*
 * Keeps the list of notices, loading it from a JSON file under the persistent data path and
 * writing it back through SaveData. Instance finds or creates the single table. Awake makes it
 * persistent and allocates noticeMap. Start calls LoadData, which clears the list and flags and
 * then runs GetJSONUpdate; that coroutine reads the file, stores its MD5 and adds each notice
 * object through ParseNoticeJSONObject. The server reply handler uses the same parser, and
 * SaveData writes the format the loader reads back.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AS_NoticeTable : MonoBehaviour
{
	private static AS_NoticeTable instance;

	public List<AS_Notice>	noticeMap;

	public bool 			loaded  = false;
	public bool 			notExist = false;
	readonly string			FILENAME = "/Data/AS_NoticeTable.json";
	public string			md5 = string.Empty;

	public static AS_NoticeTable Instance
	{
		get
		{
			// If no table exists, a new GameObject gets the component. AddComponent runs Awake at
			// once, which allocates noticeMap, so the list can be used when this getter returns.
			// Start later reloads the list from the file.
			if( instance == null ) {
				instance = ( AS_NoticeTable )UnityEngine.Object.FindObjectOfType( typeof( AS_NoticeTable ) );
				if( instance == null ) {
					GameObject obj = new GameObject();
					obj.name = "NoticeTable";
					instance = ( AS_NoticeTable )obj.AddComponent( typeof( AS_NoticeTable ) );
				}
			}
			return instance;
		}
	}

	void Awake() {
		// A second table destroys its own GameObject and leaves the existing instance in place.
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
		LoadData();
	}

	void Init()
	{
		noticeMap = new List<AS_Notice>();
	}
	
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
				// This check uses >=, so reaching exactly DEFAULT_READ_TIMEOUT seconds already
				// counts as a timeout and ends in the notExist branch.
				if( elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT ) break;
				yield return null;
			}
			// Early exits here leave loaded false, and notExist alone reports the failure.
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

		try {
			md5 = AS_Define.CalculateMD5( dataText );

			JSONObject jsonObject = JSONObject.Parse( dataText );
			if( jsonObject != null ) {
				ParseNoticeTable( jsonObject );
			}
			else {
				notExist = true;
				AS_Log.Error( "ERROR: Fail to parse JSON file:" + url );
			}
		} catch( Exception e ) {
			AS_Log.Error( "ERROR: Data parsing error. File:" + FILENAME );
			AS_Log.Error( "Exception:" + e.ToString() );
		}
		
		// loaded is set even after a caught parse exception, so noticeMap may hold only the
		// notices parsed before the error.
		loaded = true;
	}

	/// <summary>
	/// Adds to the list rather than replacing it, and relies on Reset in LoadData to empty the list
	/// first. Array elements that are not objects are skipped.
	/// </summary>
	void ParseNoticeTable( JSONObject jsonObject ) {
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) {
			if( string.Compare( kvp.Key, "notice", true ) == 0 && kvp.Value.Type == JSONValueType.Array ) {
				foreach( JSONValue jValue in kvp.Value.Array ) {
					if( jValue.Type == JSONValueType.Object ) {
						AS_Notice notice = new AS_Notice();
						ParseNoticeJSONObject( jValue.Obj, notice );
						noticeMap.Add( notice );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Fills an existing AS_Notice in place. Keys match case-insensitively, unknown keys are
	/// ignored, and a repeated key overwrites the earlier value.
	/// </summary>
	public void ParseNoticeJSONObject( JSONObject jsonObject, AS_Notice notice ) {
		foreach( KeyValuePair<string, JSONValue> kvp in jsonObject ) {
			if( string.Compare( kvp.Key, "id", true ) == 0 ) {
				notice.ID = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "title", true ) == 0 ) {
				notice.title = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "summary", true ) == 0 ) {
				notice.summary = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "image", true ) == 0 ) {
				notice.image = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "content", true ) == 0 ) {
				notice.content = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "group", true ) == 0 ) {
				notice.group = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "new", true ) == 0 ) {
				// Any positive number counts as new: for example, 2 gives true, while 0 or -1 give
				// false.
				notice.IsNew = kvp.Value.Number > 0;
			}
			else if( string.Compare( kvp.Key, "platform", true ) == 0 ) {
				notice.platform = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "startTime", true ) == 0 ) {
				notice.startTime = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "week", true ) == 0 ) {
				notice.week = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "endTime", true ) == 0 ) {
				notice.endTime = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "type", true ) == 0 ) 
			{
				notice.Type =  ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "value", true ) == 0 ) 
			{
				notice.value = kvp.Value.Type == JSONValueType.Number ? ( int )kvp.Value.Number : 0;
				notice.valueStr = kvp.Value.Type == JSONValueType.String ? kvp.Value.Str : string.Empty;
			}
		}
	}

	public void LoadData(){
		Reset();
		StartCoroutine( GetJSONUpdate() );
	}
	
	public void Reset(){
		noticeMap.Clear();
		
		loaded = false;
		notExist = false;
	}

	/// <summary>
	/// Writes id, title, summary, image, content, group, new, platform, startTime, week, endTime,
	/// type and value, so a save and reload keeps every parsed field.
	/// </summary>
	public void SaveData() {
		string url = Application.persistentDataPath + FILENAME;

		JSONObject jObject 					= new JSONObject();
		JSONArray jsonArray = new JSONArray();

		foreach( AS_Notice notice in noticeMap ) {
			JSONObject jData		= new JSONObject();
			jData.Add( "id", 		   (double)notice.ID );
			jData.Add( "title", 	   notice.title );
			jData.Add( "summary", 	   notice.summary );
			jData.Add( "image", 	   notice.image );
			jData.Add( "content", 	   notice.content );
			jData.Add( "group", 	   (double)notice.group );
			jData.Add( "new", 		   (double)( notice.IsNew ? 1 : 0 ) );
			jData.Add( "platform", 	   (double)notice.platform );
			jData.Add( "startTime",    notice.startTime );
			jData.Add( "week", 		   (double)notice.week );
			jData.Add( "endTime",      notice.endTime );
			jData.Add( "type", 		   (double)notice.Type );
			// A non-empty valueStr is written as a string, otherwise value is written as a number,
			// matching how the parser split them.
			if( !string.IsNullOrEmpty( notice.valueStr ) ) {
				jData.Add( "value", 	   notice.valueStr );
			} else {
				jData.Add( "value", 	   (double)notice.value );
			}

			jsonArray.Add( jData );
		}

		jObject["notice"] = jsonArray;

		// Overwrites the whole file with the current list; an empty list is saved as an empty
		// notice array.
		File.WriteAllText( url, jObject.ToTabString() );
	}
}
