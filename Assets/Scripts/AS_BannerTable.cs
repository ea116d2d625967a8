/*
 * Loads banner definitions from a JSON file under the app's persistent data path into BannerList,
 * kept on one instance that survives scene loads. Awake keeps the first instance and calls
 * LoadData, which clears the status flags and starts the GetJSONUpdate coroutine. That coroutine
 * reads the text directly from the file on the WP8 player or through WWW elsewhere, records its
 * MD5, and turns each element of the Banner array into a definition through ParseBannerJSONObject.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Boomlagoon.JSON;

public class AS_BannerTable : MonoBehaviour {

	const string FILENAME = "/Data/AS_BannerDefine.json";	// センドボックスパス

	public bool			loaded = false;
	public bool 		notExist = false;

	public static AS_BannerTable instance;
	public string md5 = string.Empty;

	public List<AS_BannerDefine> BannerList = new List<AS_BannerDefine>();

	void Awake()	{
		if( instance == null ) {
			instance = this;
			DontDestroyOnLoad( gameObject );
			LoadData();
		}
		else {
			Destroy( gameObject );
		}
	}

	public void LoadData()	{
		loaded = false;
		notExist = false;
		StartCoroutine( GetJSONUpdate() );
	}

	IEnumerator GetJSONUpdate()
	{
		string url = Application.persistentDataPath + FILENAME;
		string dataText;
		if( Application.platform == RuntimePlatform.WP8Player ) {

			// yield return null が無いとUnhandled exceptionが発生する事がある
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
			// The loop polls once per frame and adds up frame time in seconds. Passing
			// DEFAULT_READ_TIMEOUT breaks out with isDone still false, so the check below treats a
			// timeout as a missing file.
			while( !www.isDone ) {
				elapsedTime += Time.deltaTime;
				if( elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT ) break;
				yield return null;
			}
			if( !www.isDone || string.IsNullOrEmpty( www.error ) == false ) {
				// On these early exits loaded stays false, and only notExist reports the failure.
				notExist = true;
				yield break;
			}
			dataText = www.text;
		}

		try {
			// The hash is taken before parsing, so md5 changes even when the text is not valid
			// JSON.
			md5 = AS_Define.CalculateMD5( dataText );
			JSONObject jsonObject = JSONObject.Parse( dataText );
			if( jsonObject != null ) {

				// Banner配列
				JSONValue jValue = jsonObject.GetValue( "Banner" );
				BannerList.Clear ();
				if( jValue.Type == JSONValueType.Array ) 
				{
					foreach( JSONValue TotalBannerObj in jValue.Array )
					{	
						BannerList.Add( ParseBannerJSONObject( TotalBannerObj ) );
					}
				}
			}
			else {
				notExist = true;
				AS_Log.Error( "ERROR: Fail to parse JSON file:" + url );
			}
		} catch( Exception e ) {
			AS_Log.Error( "ERROR: Data parsing error. File:" + FILENAME );
			AS_Log.Error( "Exception:" + e.ToString() );
		}
		
		// This line is reached after a successful parse and after a caught exception alike. So
		// loaded can be true while BannerList is empty or only partly filled.
		loaded = true;
	}

	public static AS_BannerDefine ParseBannerJSONObject( JSONValue jValue ) {

		AS_BannerDefine val = new AS_BannerDefine();
		val.week = -1;
		
		foreach( KeyValuePair<string, JSONValue> kvp in jValue.Obj ) 
		{
			if( string.Compare( kvp.Key, "type", true ) == 0 ) 
			{
				val.Type = (AS_BannerDefine.BANNER_TYPE)kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "title", true ) == 0 ) 
			{
				val.title = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "name", true ) == 0 ) 
			{
				val.name = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "value", true ) == 0 ) 
			{
				// Keys match case-insensitively. A number goes to value and leaves valueStr empty;
				// a string goes to valueStr and sets value to 0. For example, 5 gives (5, "") and
				// "abc" gives (0, "abc").
				val.value = kvp.Value.Type == JSONValueType.Number ? ( int )kvp.Value.Number : 0;
				val.valueStr = kvp.Value.Type == JSONValueType.String ? kvp.Value.Str : string.Empty;
			}
			else if( string.Compare( kvp.Key, "startTime", true ) == 0 ) 
			{
				val.startTime = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "endTime", true ) == 0 ) 
			{
				val.endTime = kvp.Value.Str;
			}
			else if( string.Compare( kvp.Key, "week", true ) == 0 ) 
			{
				val.week = ( int )kvp.Value.Number;
			}
			else if( string.Compare( kvp.Key, "platform", true ) == 0 ) 
			{
				val.platform = ( int )kvp.Value.Number;
			}
		}

		return val;
	}
}
