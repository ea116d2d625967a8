/*
 * Loads the entertainment banner list from a JSON file in persistent data when the first instance
 * wakes; later copies destroy themselves. Callers check loaded and notExist: a missing file, a
 * failed read or a file that will not parse sets notExist. ParseBannerJSONObject replaces
 * BannerList with one AS_BannerDefine for each element of the Banner array.
 */
using UnityEngine;
using System.IO;
using Boomlagoon.JSON;
using System.Collections.Generic;
using System.Collections;
using System;

public class AS_EntertainBannerTable : MonoBehaviour 
{
	
	/// <summary>
	/// Appended to persistentDataPath, so this reads downloaded data and not the file shipped in
	/// streaming assets.
	/// </summary>
	const string FILENAME = @"/Data/AS_EntertainBannerDefine.json";
	public bool loaded = false;
	public bool notExist = false;
	public static AS_EntertainBannerTable instance;

	public List<AS_BannerDefine> BannerList = new List<AS_BannerDefine>();

	// Use this for initialization

	void Awake ()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			LoadData();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void LoadData()
	{
		// Both flags are cleared before the coroutine starts, so stale values from an earlier load
		// are not seen while this one runs.
		loaded = false;
		notExist = false;
		StartCoroutine(GetJSONUpdate());
	}
	
	private IEnumerator GetJSONUpdate()
	{
		string url = Application.persistentDataPath + FILENAME;
		string dataText;

		// Loads for Windows Editor
		if (Application.platform == RuntimePlatform.WindowsEditor)
		{
			yield return null;

			StreamReader sr = null;
			// A missing file counts as having no banners: both flags are set and no error is
			// logged.
			if (!File.Exists(url)) {
				loaded = true;
				notExist = true;
				yield break;
			}
			try {
				sr = File.OpenText(url);
			}
			catch (Exception ex) {
				AS_Log.Error("ERROR: Data parsing error. File:" + url);
				AS_Log.Error("Exception:" + ex.ToString());
				notExist = true;
				yield break;
			}
			dataText = sr.ReadToEnd();
			sr.Close();
			sr.Dispose();
		} else {
			// Loads from Normal Path
			url = "file://" + url;
			WWW www = new WWW(url);
			float elapsedTime = 0;
			while(!www.isDone){
				
				elapsedTime += Time.deltaTime;
				if( elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
				{
					break;
				}
				yield return null;
			}
			
			// A timeout or a read error marks the data as absent and finished, and BannerList
			// keeps its previous contents.
			if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
				notExist = true;
				loaded = true;
				yield break;
			}
			
			dataText = www.text;
		}

		try {
			JSONObject jsonObject = JSONObject.Parse(dataText);
			
			if (jsonObject != null)
			{
				ParseBannerJSONObject( jsonObject );
			}
			else
			{
				notExist = true;
				AS_Log.Error("ERROR: Fail to parse JSON file:" + url);
			}
		}
		catch (Exception ex) {
			// loaded is still set after this, but notExist is not, and BannerList may hold only
			// the entries parsed before the exception.
			AS_Log.Error("ERROR: Data parsing error. File:/Data/AS_EntertainBannerDefine.json");
			AS_Log.Error("Exception:" + ex.ToString());
		}
		
		loaded = true;
	}
	
	public void ParseBannerJSONObject(JSONObject JObj){
		
		JSONValue bannerObj = JObj.GetValue("Banner");
		// Cleared before filling, so a reload replaces the list instead of adding to it.
		BannerList.Clear();
		if (bannerObj.Type == JSONValueType.Array)
		{
			foreach (JSONValue _objJsonVal in bannerObj.Array)
			{
				AS_BannerDefine tmpBanner = new AS_BannerDefine();
				// Each array element is read as an object, and any key that is not listed is
				// ignored.
				foreach(var pair in _objJsonVal.Obj)
				{
					if(String.Compare(pair.Key, "type", true) == 0)
						tmpBanner.Type     = (AS_BannerDefine.BANNER_TYPE)(int)pair.Value.Number;
					else if(String.Compare(pair.Key, "title", true) == 0)
						tmpBanner.title    = pair.Value.Str;
					else if(String.Compare(pair.Key, "name", true) == 0)
						tmpBanner.name     = pair.Value.Str;
					else if(String.Compare(pair.Key, "value", true) == 0){
						
						// A value may be a number or a string, and the other field is reset. For
						// example, "value": "abc" gives value 0 and valueStr "abc".
						tmpBanner.value    = (pair.Value.Type == JSONValueType.Number) ? (int)pair.Value.Number : 0;
						tmpBanner.valueStr = (pair.Value.Type == JSONValueType.String) ? pair.Value.Str : String.Empty;
					}
					else if(String.Compare(pair.Key, "startTime", true) == 0)
						tmpBanner.startTime = pair.Value.Str;
					else if(String.Compare(pair.Key, "endTime", true) == 0)
						tmpBanner.endTime  = pair.Value.Str;
					
				}
				BannerList.Add(tmpBanner);
			}

		}
	}
}
