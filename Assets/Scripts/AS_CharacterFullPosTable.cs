/*
 * Loads three character position tables, keyed by id, from JSON and can write them back. Awake
 * keeps one persistent instance and creates the dictionaries, then Start calls LoadData.
 * LoadData's coroutine GetJSONUpdate takes the text from an asset bundle under persistent data,
 * else from Resources, else from streaming assets, and hands the parsed object to ParseJson.
 * ParseJson reads Version first and fills each table with the flat per-key parser when it is 100
 * or less, or with the packed "data" array parser above 100. SaveData writes the flat form as
 * version 100 and SaveDataNew the packed form as version 101, so each reloads with its own parser.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_CharacterFullPosTable : MonoBehaviour {
	/// <summary>
	/// Base file name used for every source and save path: the asset bundle "&lt;NAME&gt;.unity3d",
	/// the resource "GameData/&lt;NAME&gt;", and "&lt;NAME&gt;.json" in streaming assets and the
	/// patch folder.
	/// </summary>
	readonly string NAME = "AS_CharacterFullPosDefine";
	static AS_CharacterFullPosTable instance;
	/// <summary>
	/// Taken from the JSON "Version" key and left unchanged when the key is missing. A file without
	/// one is then parsed by the previous value, which starts at 0 and so selects the flat parser.
	/// </summary>
	public int version;
	
	/// <summary>
	/// PosTable, PosMTable and PosLTable hold the CharFullPos, CharFullMPos and CharFullLPos
	/// arrays; both parsers store only entries with a positive id.
	/// </summary>
	public Dictionary<int, AS_CharPosDefine> PosTable;
	public Dictionary<int, AS_CharPosDefine> PosMTable;
	public Dictionary<int, AS_CharPosDefine> PosLTable;
    public JSONObject jsonObject;
	/// <summary>
	/// False from LoadData until GetJSONUpdate reaches its parse step. It turns true even when
	/// parsing fails, but stays false if the file cannot be opened or the streaming read times out
	/// or errors.
	/// </summary>
	public bool loaded;
    /// <summary>
    /// Set when the streaming read fails or times out, or when the text parses to null; Reset
    /// clears it, but LoadData does not.
    /// </summary>
    public bool notExist;
	
	//-----------------------------------------------------------------------------------------------------------------
	public static AS_CharacterFullPosTable Instance {
		get {
			if( instance == null ) {
				instance = (AS_CharacterFullPosTable)FindObjectOfType(typeof(AS_CharacterFullPosTable));

				if( instance == null ) {
					GameObject go = new GameObject();
					go.name = "CharacterFullPosTable";
					instance = (AS_CharacterFullPosTable)go.AddComponent(typeof(AS_CharacterFullPosTable));
				}
			}

			return instance;
		}
	}
	
	void Awake() {
		// A later copy destroys its own GameObject, so only the first copy is kept across scene
		// loads and creates the dictionaries.
		if( instance != null && instance != this ) {
			Destroy( gameObject );
		} else {
			DontDestroyOnLoad( gameObject );
			instance = this;
			Init();
		}	
	}
	
	/// <summary>
	/// Loading starts here rather than in Awake, after Init has created the dictionaries that
	/// ParseJson fills.
	/// </summary>
	void Start () {
		LoadData();
	}
	
	//-----------------------------------------------------------------------------------------------------------------	
	public void Reset() {
        PosTable.Clear();
        PosMTable.Clear();
        PosLTable.Clear();

		loaded = false;
        notExist = false;
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	public void Reload() {
		// The tables stay empty until the new coroutine fills them, which callers can track
		// through loaded.
		Reset();
		GC.Collect();
		LoadData();
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	public void Init() {
        PosTable = new Dictionary<int, AS_CharPosDefine>();
        PosMTable = new Dictionary<int, AS_CharPosDefine>();
        PosLTable = new Dictionary<int, AS_CharPosDefine>();
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	IEnumerator GetJSONUpdate() {
		float elapsedTime = 0;
		string dataText = string.Empty;
		
		// && binds tighter than ||, so the bundle is tried whenever the debug flag is set or the
		// code is not running in the macOS or Windows editor.
		if( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor ) {
			string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";
			// A missing bundle file leaves dataText empty, so control falls through to the
			// Resources step.
			if( File.Exists(url) ) {
				url = "file://" + url;
				WWW www = new WWW(url);
				yield return www;
				if( www.assetBundle != null ) {
					TextAsset tt = (TextAsset)www.assetBundle.mainAsset;
					dataText = tt.text;
					// Unload(false) frees the bundle but keeps the loaded TextAsset, whose text is
					// already held in dataText.
					www.assetBundle.Unload(false);
                    AS_Log.Log( ">>> AS_CharacterFullPosTable load asset bundle");
				}
				www.Dispose();
			}
		}

		// Each fallback runs only while dataText is still empty, so an empty text resource counts
		// the same as a missing one.
		if( string.IsNullOrEmpty(dataText) ) {
			TextAsset tta = (TextAsset)Resources.Load( "GameData/" + NAME );
			if( tta != null ) {
				dataText = tta.text;
			}
			else {
                AS_Log.Log("File no find : " + NAME);
			}
		}
		
		if( string.IsNullOrEmpty(dataText) ) {
			string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";
			if( Application.platform == RuntimePlatform.WindowsEditor ) {
				yield return null;
				StreamReader sr = null;
				try {
			        // If the file cannot be opened, the coroutine ends in the catch, leaving
			        // loaded false and notExist unset.
			        sr = File.OpenText(url);
		        } catch (Exception e) {
                    AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
		            AS_Log.Error("Exception:" + e.ToString());
                    yield break;
		        }
                dataText = sr.ReadToEnd();
                sr.Close();
				sr.Dispose();
			}
			else {
				if( Application.platform != RuntimePlatform.Android ) {
					url = "file://" + url;
				}
				WWW www = new WWW(url);
		        // Polls once per frame, adding each frame's delta time, until the request is done
		        // or the total exceeds AS_Define.DEFAULT_READ_TIMEOUT.
		        while( !www.isDone ) {
					elapsedTime += Time.deltaTime;
					if(elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT) {
						break;
					}
					yield return null; // wait frame
				}
				
				// A timed-out or failed read sets notExist and ends without setting loaded.
				if(!www.isDone || !string.IsNullOrEmpty(www.error)) {
                    AS_Log.Log("Error or time out : " + www.error);
                    notExist = true;
					yield break;
				}
				
                dataText = www.text;
            }
        }
        // A parse exception is only logged, and the tables keep whatever entries were added before
        // the throw; loaded is still set below.
        try {
            JSONObject JObj = JSONObject.Parse(dataText);
            if (JObj != null)
            {
                ParseJson(JObj);
            }
            else
            {
                notExist = true;
                AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
            }
        } catch (Exception e) {
            AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
            AS_Log.Error("Exception:" + e.ToString());
        }

        loaded = true;
    }
	
	//-----------------------------------------------------------------------------------------------------------------
    void ParseJson(JSONObject JObj)
    {
        JSONValue val = JObj.GetValue("Version");
        if (val != null)
        {
            version = (int)val.Number;
        }

        val = JObj.GetValue("CharFullPos");
        if (val != null && val.Type == JSONValueType.Array)
        {
            AS_Log.Log("CharFullPos list Length " + val.Array.Length);
            if (val.Array.Length > 0)
            {
                PosTable.Clear();
                // A version above 100, such as the 101 written by SaveDataNew, selects the packed
                // "data" form. The 100 written by SaveData, or a missing Version with version
                // still 0, selects the flat form.
                if (version > 100)
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObjectNew(jValue.Obj, PosTable);
                    }
                }
                else
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObject(jValue.Obj, PosTable);
                    }
                }
            }
        }

        val = JObj.GetValue("CharFullMPos");
        if (val != null && val.Type == JSONValueType.Array)
        {
            AS_Log.Log("CharFullMPos list Length " + val.Array.Length);
            if (val.Array.Length > 0)
            {
                PosMTable.Clear();
                if (version > 100)
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObjectNew(jValue.Obj, PosMTable);
                    }
                }
                else
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObject(jValue.Obj, PosMTable);
                    }
                }
            }
        }

        val = JObj.GetValue("CharFullLPos");
        if (val != null && val.Type == JSONValueType.Array)
        {
            AS_Log.Log("CharFullMPos list Length " + val.Array.Length);
            if (val.Array.Length > 0)
            {
                PosLTable.Clear();
                if (version > 100)
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObjectNew(jValue.Obj, PosLTable);
                    }
                }
                else
                {
                    foreach (JSONValue jValue in val.Array)
                    {
                        ParsePosTableJSONObject(jValue.Obj, PosLTable);
                    }
                }
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    void ParsePosTableJSONObject(JSONObject jsonObject, Dictionary<int, AS_CharPosDefine> list)
    {
        AS_CharPosDefine data = new AS_CharPosDefine();
        foreach (KeyValuePair<String, JSONValue> pair in jsonObject)
        {
            if (0 == String.Compare(pair.Key, "id", true))
            {
                data.id = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "Pos", true))
            {
                data.Pos = new Vector3((float)pair.Value.Array[0].Number, (float)pair.Value.Array[1].Number, (float)pair.Value.Array[2].Number);
            }
            else if (0 == String.Compare(pair.Key, "PosBG", true))
            {
                data.PosBG = new Vector3((float)pair.Value.Array[0].Number, (float)pair.Value.Array[1].Number, (float)pair.Value.Array[2].Number);
            }
            else if (0 == String.Compare(pair.Key, "PosShd", true))
            {
                data.PosShd = new Vector3((float)pair.Value.Array[0].Number, (float)pair.Value.Array[1].Number, (float)pair.Value.Array[2].Number);
            }
            else if (0 == String.Compare(pair.Key, "Scale", true))
            {
                data.Scale = new Vector3((float)pair.Value.Array[0].Number, (float)pair.Value.Array[1].Number, (float)pair.Value.Array[2].Number);
            }
            else if (0 == String.Compare(pair.Key, "ScaleShd", true))
            {
                data.ScaleShd = new Vector3((float)pair.Value.Array[0].Number, (float)pair.Value.Array[1].Number, (float)pair.Value.Array[2].Number);
            }

            // Checked with a separate if rather than in the else chain, but it still matches only
            // its own key.
            if (0 == String.Compare(pair.Key, "ShadowEnable", true))
            {
                data.ShadowEnable = pair.Value.Boolean;
            }
        }

        if (data.id > 0)
        {
            try
            {
                list.Add(data.id, data);
            }
            catch (Exception e)
            {
                AS_Log.Error("ERROR: File : " + NAME + " ID: " + data.id);
                AS_Log.Error("Exception:" + e.ToString());
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------
    IEnumerator WaitDataAndStart()
	{
		StartCoroutine( GetJSONUpdate() );

        yield return null;
	}
	
	//-----------------------------------------------------------------------------------------------------------------
	public void LoadData () {
		loaded = false;
		// Started by name, so this string must match the coroutine method's name.
		StartCoroutine( "WaitDataAndStart" );
	}

    //-----------------------------------------------------------------------------------------------------------------
    public void SaveData()
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject["Version"] = 100;

        List<AS_CharPosDefine> list = new List<AS_CharPosDefine>();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosTable)
        {
            if (pair.Key > 0)
            {
                list.Add(pair.Value);
            }
        }
        list.Sort(delegate(AS_CharPosDefine a, AS_CharPosDefine b) {
            return a.id.CompareTo(b.id);
        });

        JSONArray jArray = new JSONArray();
        for (int i = 0; i < list.Count; ++i)
        {
            jArray.Add(ParesObject(list[i]));
        }
        jsonObject["CharFullPos"] = jArray;

        //-------------
        list.Clear();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosMTable)
        {
            if (pair.Key > 0)
            {
                list.Add(pair.Value);
            }
        }
        list.Sort(delegate(AS_CharPosDefine a, AS_CharPosDefine b) {
            return a.id.CompareTo(b.id);
        });
        jArray = new JSONArray();
        for (int i = 0; i < list.Count; ++i)
        {
            jArray.Add(ParesObject(list[i]));
        }
        jsonObject["CharFullMPos"] = jArray;

        //-------------
        list.Clear();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosLTable)
        {
            if (pair.Key > 0)
            {
                list.Add(pair.Value);
            }
        }
        list.Sort(delegate(AS_CharPosDefine a, AS_CharPosDefine b) {
            return a.id.CompareTo(b.id);
        });
        jArray = new JSONArray();
        for (int i = 0; i < list.Count; ++i)
        {
            jArray.Add(ParesObject(list[i]));
        }
        jsonObject["CharFullLPos"] = jArray;

        //-------------
        string file = Application.streamingAssetsPath + "/Data/" + NAME + ".json";
        File.WriteAllText(file, jsonObject.ToTabString());
        file = Application.dataPath + "/Patch/GameData/" + NAME + ".json";
        File.WriteAllText(file, jsonObject.ToTabString());
    }

    //-----------------------------------------------------------------------------------------------------------------
    JSONObject ParesObject(AS_CharPosDefine data)
    {
        return ParesObject(new KeyValuePair<int, AS_CharPosDefine>(data.id, data));
    }

    //-----------------------------------------------------------------------------------------------------------------
    JSONObject ParesObject(KeyValuePair<int, AS_CharPosDefine> pair)
    {
        JSONObject jsonObj = new JSONObject();
        jsonObj["id"] = pair.Key;
        JSONArray jArray = new JSONArray();
        jArray.Add(pair.Value.Pos.x);
        jArray.Add(pair.Value.Pos.y);
        jArray.Add(pair.Value.Pos.z);
        jsonObj["Pos"] = jArray;
        jArray = new JSONArray();
        jArray.Add(pair.Value.PosBG.x);
        jArray.Add(pair.Value.PosBG.y);
        jArray.Add(pair.Value.PosBG.z);
        jsonObj["PosBG"] = jArray;
        jArray = new JSONArray();
        jArray.Add(pair.Value.PosShd.x);
        jArray.Add(pair.Value.PosShd.y);
        jArray.Add(pair.Value.PosShd.z);
        jsonObj["PosShd"] = jArray;
        jArray = new JSONArray();
        jArray.Add(pair.Value.Scale.x);
        jArray.Add(pair.Value.Scale.y);
        jArray.Add(pair.Value.Scale.z);
        jsonObj["Scale"] = jArray;
        jArray = new JSONArray();
        jArray.Add(pair.Value.ScaleShd.x);
        jArray.Add(pair.Value.ScaleShd.y);
        jArray.Add(pair.Value.ScaleShd.z);
        jsonObj["ScaleShd"] = jArray;
        jsonObj["ShadowEnable"] = pair.Value.ShadowEnable;
        return jsonObj;
    }

    /// <summary>
    /// Reads the packed form, where "data" must hold at least sixteen values in fixed order:
    /// indexes 0-2 Pos, 3-5 PosBG, 6-8 PosShd, 9-11 Scale, 12-14 ScaleShd and 15 ShadowEnable.
    /// Unlike the flat parser, it does not catch a repeated id. Add's exception then ends ParseJson
    /// and is logged by GetJSONUpdate, leaving later entries and tables unread.
    /// </summary>
    void ParsePosTableJSONObjectNew(JSONObject jsonObject, Dictionary<int, AS_CharPosDefine> list)
    {
        AS_CharPosDefine data = new AS_CharPosDefine();
        foreach (KeyValuePair<String, JSONValue> pair in jsonObject)
        {
            if (0 == String.Compare(pair.Key, "id", true))
            {
                data.id = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "data", true))
            {
                JSONArray jArray = pair.Value.Array;
                data.Pos = new Vector3((float)jArray[0].Number, (float)jArray[1].Number, (float)jArray[2].Number);
                data.PosBG = new Vector3((float)jArray[3].Number, (float)jArray[4].Number, (float)jArray[5].Number);
                data.PosShd = new Vector3((float)jArray[6].Number, (float)jArray[7].Number, (float)jArray[8].Number);
                data.Scale = new Vector3((float)jArray[9].Number, (float)jArray[10].Number, (float)jArray[11].Number);
                data.ScaleShd = new Vector3((float)jArray[12].Number, (float)jArray[13].Number, (float)jArray[14].Number);
                data.ShadowEnable = jArray[15].Boolean;
            }
        }

        if (data.id > 0)
        {
            list.Add(data.id, data);
        }
    }

    /// <summary>
    /// Writes the packed form tagged version 101, so ParseJson reads it back with the packed
    /// parser. Entries go out in dictionary order, with no sorting or id filter, to the same two
    /// paths as SaveData.
    /// </summary>
    public void SaveDataNew()
    {
        JSONObject jsonObject = new JSONObject();
        jsonObject["Version"] = 101;

        JSONArray jArray = new JSONArray();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosTable)
        {
            jArray.Add(ParesObjectNew(pair));
        }
        jsonObject["CharFullPos"] = jArray;

        //-------------
        jArray = new JSONArray();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosMTable)
        {
            jArray.Add(ParesObjectNew(pair));
        }
        jsonObject["CharFullMPos"] = jArray;

        //-------------
        jArray = new JSONArray();
        foreach (KeyValuePair<int, AS_CharPosDefine> pair in PosLTable)
        {
            jArray.Add(ParesObjectNew(pair));
        }
        jsonObject["CharFullLPos"] = jArray;

        //-------------
        string file = Application.streamingAssetsPath + "/Data/" + NAME + ".json";
        File.WriteAllText(file, jsonObject.ToTabString());
        file = Application.dataPath + "/Patch/GameData/" + NAME + ".json";
        File.WriteAllText(file, jsonObject.ToTabString());
    }

    /// <summary>
    /// The value order here must match the indexes that ParsePosTableJSONObjectNew reads.
    /// </summary>
    JSONObject ParesObjectNew(KeyValuePair<int, AS_CharPosDefine> pair)
    {
        JSONObject jsonObj = new JSONObject();
        jsonObj["id"] = pair.Key;
        JSONArray jArray = new JSONArray();
        jArray.Add(pair.Value.Pos.x);
        jArray.Add(pair.Value.Pos.y);
        jArray.Add(pair.Value.Pos.z);
        jArray.Add(pair.Value.PosBG.x);
        jArray.Add(pair.Value.PosBG.y);
        jArray.Add(pair.Value.PosBG.z);
        jArray.Add(pair.Value.PosShd.x);
        jArray.Add(pair.Value.PosShd.y);
        jArray.Add(pair.Value.PosShd.z);
        jArray.Add(pair.Value.Scale.x);
        jArray.Add(pair.Value.Scale.y);
        jArray.Add(pair.Value.Scale.z);
        jArray.Add(pair.Value.ScaleShd.x);
        jArray.Add(pair.Value.ScaleShd.y);
        jArray.Add(pair.Value.ScaleShd.z);
        jArray.Add(pair.Value.ShadowEnable);
        jsonObj["data"] = jArray;
        return jsonObj;
    }
}
