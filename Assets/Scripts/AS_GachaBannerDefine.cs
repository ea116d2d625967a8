/*
 * Reads the gacha banner file from the persistent data folder on the first instance's Awake and
 * rebuilds BannerList from it. LoadData clears the flags and starts GetJSONUpdate, which reads the
 * text, hashes it into md5 and passes the parsed object to ParseBannerJSONObject. Callers poll
 * loaded and notExist to learn the outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Boomlagoon.JSON;

/// <summary>
/// Loads the gacha banner list from the "Gacha" array; it has the same singleton and read flow as
/// AS_BannerTable.
/// </summary>
public class AS_GachaBannerDefine : MonoBehaviour {

	const string FILENAME = "/Data/AS_GachaBannerDefine.json";	// センドボックスパス

	public bool			loaded = false;
	public bool 		notExist = false;

	public string		BannerTitle;
	public string		BannerImage;

	/// <summary>
	/// Set only by the first Awake, and there is no lazy creator, so it stays null until an object
	/// with this component has woken.
	/// </summary>
	public static AS_GachaBannerDefine instance;
	public AS_BannerDefine Banner	= new AS_BannerDefine();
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

	/// <summary>
	/// Calling this again reloads the file. The flags go back to false at once, and BannerList
	/// keeps its old entries until a parse reaches Clear.
	/// </summary>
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
			while( !www.isDone ) {
				elapsedTime += Time.deltaTime;
				// On timeout the loop exits with www not done, which the next check treats as a
				// failed read.
				if( elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT ) break;
				yield return null;
			}
			if( !www.isDone || string.IsNullOrEmpty( www.error ) == false ) {
				AS_Log.Log( "Error or time out : " + www.error );
				notExist = true;
				yield break;
			}
			dataText = www.text;
		}
		
		// If parsing throws, the coroutine stops with loaded still false and notExist set to true.
		try {
			// The hash covers the raw text, so any changed byte, whitespace included, changes md5.
			md5 = AS_Define.CalculateMD5( dataText );
			JSONObject JObj = JSONObject.Parse( dataText );
			// If Parse returns null, GetValue inside ParseBannerJSONObject throws on it, so that
			// case also ends in the catch.
			ParseBannerJSONObject( JObj );
		} catch( Exception e ) {
			AS_Log.Error( "ERROR: Data parsing error. File:" + url );
			AS_Log.Error( "Exception:" + e.ToString() );
			notExist = true;
			yield break;
		}
		loaded = true;
	}

	public void ParseBannerJSONObject( JSONObject JObj )
	{
		JSONValue KeyBanner = JObj.GetValue ("Gacha");
		// Clearing comes before the type check, so a "Gacha" value that is not an array leaves the
		// list empty.
		BannerList.Clear ();
		if (KeyBanner.Type == JSONValueType.Array) {
			foreach (JSONValue BannerObj in KeyBanner.Array) {
				AS_BannerDefine aBanner = new AS_BannerDefine();
				// Only type, title, name, value, startTime and endTime are read here; week and
				// platform keep the defaults of a new AS_BannerDefine.
				foreach (KeyValuePair<string, JSONValue> kvp in BannerObj.Obj) 
				{ 
					// A plain if, not else-if, so a "type" key also goes on to the chain below
					// without matching anything there.
					if (string.Compare (kvp.Key, "type", true) == 0) {
							aBanner.Type = (AS_BannerDefine.BANNER_TYPE)kvp.Value.Number;
					}
					if (string.Compare (kvp.Key, "title", true) == 0) {
						aBanner.title = kvp.Value.Str;
					} else if (string.Compare (kvp.Key, "name", true) == 0) {
						aBanner.name = kvp.Value.Str;
					} else if (string.Compare (kvp.Key, "value", true) == 0) {
						aBanner.value = kvp.Value.Type == JSONValueType.Number ? (int)kvp.Value.Number : 0;
						aBanner.valueStr = kvp.Value.Type == JSONValueType.String ? kvp.Value.Str : string.Empty;
					} else if (string.Compare( kvp.Key, "startTime", true) == 0) {
						aBanner.startTime = kvp.Value.Str;
					} else if (string.Compare(kvp.Key, "endTime", true) == 0) {
						aBanner.endTime = kvp.Value.Str;
					}
				}	
				BannerList.Add(aBanner);
			}
		}
	}
}
