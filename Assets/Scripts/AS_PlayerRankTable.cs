/*
 * Loads the player rank table from JSON into a fixed-size array held by a singleton component that
 * persists across scenes. Start runs a coroutine that tries a downloaded asset bundle in
 * persistentDataPath first, then falls back to the JSON in streamingAssets. It parses the
 * "RankTable" array into rankTable and then sets loaded. Callers should wait for loaded before
 * reading rankTable or calling GetNextRankExp.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class AS_PlayerRankTable : MonoBehaviour
{
	private static AS_PlayerRankTable instance;

	/// <summary>
	/// Indexed directly by the "rank" value read from JSON, so each rank in the data must be below
	/// PLAYER_RANK_TABLE_SIZE.
	/// </summary>
	public AS_PlayerRankDefine[] rankTable = new AS_PlayerRankDefine[AS_Define.PLAYER_RANK_TABLE_SIZE];

	public bool loaded = false;

	private readonly string NAME = "AS_PlayerRank";
	
	/// <summary>
	/// Fills every slot so ranks absent from the JSON read as default entries instead of null.
	/// </summary>
	private AS_PlayerRankTable()
	{
		for (int i = 0; i < AS_Define.PLAYER_RANK_TABLE_SIZE; ++i)
		{
			rankTable[i] = new AS_PlayerRankDefine();
		}
	}

	/// <summary>
	/// Finds an existing component in the scene, or else creates a new GameObject carrying one;
	/// Awake then keeps it across scene loads.
	/// </summary>
	public static AS_PlayerRankTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_PlayerRankTable) GameObject.FindObjectOfType(typeof (AS_PlayerRankTable));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "PlayerRankTable";
					instance = (AS_PlayerRankTable) go.AddComponent(typeof (AS_PlayerRankTable));
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		// A second copy destroys its whole GameObject, so only the first registered instance
		// survives.
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
	}

	void Start()
	{
		LoadData();
	}

	public void LoadData()
	{
		loaded = false;
		StartCoroutine(GetJSONUpdate());
	}

	public void Reset()
	{
		// Only clears the flag; entries keep their old values until the next parse overwrites them
		// field by field.
		loaded = false;
	}

	public void Reload()
	{
		Reset();
		LoadData();
	}

	IEnumerator GetJSONUpdate()
	{
		float elapsedTime = 0;
		string dataText = "";

		// load from asset bundle outside the editor (or when the debug flag asks for it)
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor))
		{
			string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";

			if (System.IO.File.Exists(url))
			{
				url = "file://" + url;
				WWW www = new WWW(url);

				yield return www;

				if (www.assetBundle != null)
				{
					// The bundle's main asset is cast to TextAsset, so the bundle must hold the
					// table as text.
					TextAsset textAsset = (TextAsset) Instantiate(www.assetBundle.mainAsset);

					dataText = textAsset.text;

					// Unload(false) frees the bundle but keeps the instantiated text asset whose
					// text was already copied.
					www.assetBundle.Unload(false);

					AS_Log.Log(">>> AS_ChainSkillFactor load asset bundle");
				}
					
				www.Dispose();
			}
		}

		// An empty dataText means no bundle was read, so the JSON shipped in streamingAssets is
		// used.
		if (dataText == string.Empty)
		{
			string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				yield return null; // Important: Allow file sync
					
				System.IO.StreamReader sr = null;
				
				try
				{
					sr = System.IO.File.OpenText(url);
				}
				catch (Exception e)
				{
					AS_Log.Error("ERROR: Data parsing error. File:" + url);
					
					AS_Log.Error("Exception:" + e.ToString());
				
					yield break;
				}
			
				dataText = sr.ReadToEnd();
				
				sr.Close();
				sr.Dispose();
			}
			else
			{
				// Add "file://" if NOT on Android
				if(Application.platform != RuntimePlatform.Android)
				{
					url = "file://" + url;
				}	
				
				WWW www = new WWW(url);
			
				// Polls once per frame, adding frame time until DEFAULT_READ_TIMEOUT; a timeout
				// leaves isDone false and is treated as a failure below.
				while( !www.isDone) 
				{
					elapsedTime += Time.deltaTime;
					
					if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
					{
						break;
					}
					
					yield return null;
				}
			
				if ( !www.isDone || !string.IsNullOrEmpty(www.error) ) 
				{
					AS_Log.Error( string.Format("www fail!\n{0}", www.error) );
					yield break;
				}
				
				dataText = www.text;
			}
		}
		
		if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
		{
			AS_Log.Log("Elapased Time: " + elapsedTime + " to load " + NAME);
		}

		try 
		{
			JSONObject jsonObject = JSONObject.Parse(dataText);
			if (jsonObject != null)
			{
				ParsePlayerRankTable(jsonObject);
			}
			else
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}

			jsonObject = null;	
		}
		catch (Exception e) 
		{
			AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
			
			AS_Log.Error("Exception:" + e.ToString());
		}
		
		// Set after a parse error too, but not when a read fails and the coroutine exits early
		// with yield break.
		loaded = true;
	}
	
	void ParsePlayerRankTable(JSONObject jsonObject)
	{
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
			if (string.Compare(pair.Key, "RankTable", true) == 0)
			{
                if (pair.Value.Type == JSONValueType.Array)
				{
	                foreach (JSONValue item in pair.Value.Array)
		            {
						if (item.Type == JSONValueType.Object)
						{
						    ParsePlayerRankJSONObject(item.Obj);
						}
					}
				}
			}
        }
    }

    void ParsePlayerRankJSONObject(JSONObject jsonObject)
    {
		// Fields are written into rankTable[rank] as keys are met, so "rank" must come first in
		// each object or earlier values land in entry 0.
		int rank = 0;
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if (string.Compare(pair.Key, "rank", true) == 0)
            {
				rank = (int)pair.Value.Number;
                rankTable[rank].rank = rank;
            }
			else if (string.Compare(pair.Key, "cost", true) == 0)
            {
				rankTable[rank].cost = (int)pair.Value.Number;
            }
			else if (string.Compare(pair.Key, "stamina", true) == 0)
            {
				rankTable[rank].stamina = (int)pair.Value.Number;
            }
			else if (string.Compare(pair.Key, "friend", true) == 0)
            {
				rankTable[rank].friend = (int)pair.Value.Number;
            }
			else if (string.Compare(pair.Key, "exp", true) == 0)
            {
				rankTable[rank].exp = (int)pair.Value.Number;
            }
        }
    }

	/// <summary>
	/// Returns the difference of the next and current exp entries, and 0 at or above
	/// MAX_PLAYER_RANK; for example, exp 100 at rank 3 and 250 at rank 4 gives 150.
	/// </summary>
	public int GetNextRankExp(int curRank)
	{
		if (curRank >= AS_Define.MAX_PLAYER_RANK)
		{
			return 0;
		}

		int nextRank = curRank + 1;

		return rankTable[nextRank].exp - rankTable[curRank].exp;
	}
}
