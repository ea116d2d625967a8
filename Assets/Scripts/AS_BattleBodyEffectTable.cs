/*
 * Loads per-character body-effect lists from JSON into a dictionary keyed by character id, kept in
 * a singleton component that survives scene loads. LoadData resets the table and waits for the
 * character table, the level table and tipsWait. It then reads one packed bundle holding every
 * character (on devices, or in the editor with the debug download flag), or otherwise one JSON
 * file per character from the project's asdata folder. Each parsed object becomes an
 * AS_BattleBodyEffectList through ParseBodyEffectList, and `loaded` turns true when a load
 * coroutine finishes. The upgrade path re-reads per-character files and writes them back as
 * tab-formatted JSON.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;

using UnityEngine;

using Boomlagoon.JSON;


//	Just for bodyEffect
public class AS_BattleBodyEffectTable : MonoBehaviour
{
	/// <summary>
	/// Lazy singleton: reuses a component already in the scene, otherwise creates a GameObject
	/// named "BodyEffect". AddComponent runs Awake on the new component, and Awake registers the
	/// instance and calls Init before this getter assigns it.
	/// </summary>
	public static AS_BattleBodyEffectTable	Instance
	{
		get
		{
			if ( instance == null )
			{
				instance = (AS_BattleBodyEffectTable)FindObjectOfType( typeof( AS_BattleBodyEffectTable ) );
				
				if ( instance == null )
				{
					GameObject go = new GameObject();
					
					go.name = "BodyEffect";
					instance = (AS_BattleBodyEffectTable)go.AddComponent( typeof( AS_BattleBodyEffectTable ) );
				}
			}
			
			return instance;
		}
	}
	
	private static AS_BattleBodyEffectTable instance = null;
	
	public Dictionary<int, AS_BattleBodyEffectList> effectTable = null;
	
	private AS_BattleBodyEffectList				emptyTable = null;

	public JSONObject jsonObject = null;
	
	public  bool loaded = false;
	
	#region INITIAL
    private void Awake()
    {
		// A second copy destroys its whole GameObject, so only the first survivor allocates the
		// dictionary and persists across scenes.
		if ( instance != null && instance != this )
		{
			Destroy( this.gameObject );
		}
		else
		{
			DontDestroyOnLoad( this.gameObject );
			instance = this;
			
			Init();
		}
    }
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Must run before any parse or GetEffectTable call, because effectTable is null until then.
	/// </summary>
	public void Init()
	{
		effectTable = new Dictionary<int, AS_BattleBodyEffectList>();
		emptyTable = new AS_BattleBodyEffectList();
	}
	
	#endregion
	
	/// <summary>
	/// Reads the single bundle "AS_AllBodyEffect", whose main asset is a TextAsset containing every
	/// character. A copy in persistent data wins over the streamingAssets copy, which is in folder
	/// "/2/" on iPhone and "/1/" elsewhere.
	/// </summary>
	IEnumerator GetPackJSONUpdate()
	{
		AS_Tracer tracer = new AS_Tracer( "AS_BattleBodyEffectTable.GetPackJSONUpdate" );
		string fname = "AS_AllBodyEffect";
		float	elapsedTime = 0;
		string dataText = string.Empty;

		if ( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			 Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor )
		{
			string url = Application.persistentDataPath + "/GameData/" + fname + ".unity3d";
			
			if ( File.Exists( url ) == true )
			{
				url = "file://" + url;
				
				//	direct read in Persistent Data Folder
				using( WWW www = new WWW( url ) )
				{
					yield return www;

					if ( www.assetBundle != null )
					{
						// Instantiate copies the text asset, so its text stays readable after
						// Unload(false) releases the bundle.
						TextAsset textAsset = (TextAsset)Instantiate( www.assetBundle.mainAsset );
						dataText = textAsset.text;
	
						www.assetBundle.Unload( false );
						AS_Log.Log( ">>> " + fname + " load asset bundle" );
					}
				}
			}
		}

		// Still empty means there was no persistent copy, the platform test skipped it, or its
		// bundle failed to load.
		if ( dataText == string.Empty )
		{
			string url = Application.streamingAssetsPath + "/1/" + fname + ".unity3d";

			if ( Application.platform == RuntimePlatform.IPhonePlayer )
			{
				url = Application.streamingAssetsPath + "/2/" + fname + ".unity3d";
			}
			
			AS_Log.Log( "Load: url:" + url );
			if ( Application.platform != RuntimePlatform.Android )
			{
				url = "file://" + url;
			}

			WWW www = null;	
			try
			{
				www = new WWW( url );
			}
			catch( Exception e )
			{
				AS_Log.Warning( "ERROR: GetJSONUpdate fail. File:" + url );
				AS_Log.Warning( "Exception:" + e.ToString() );
			}
			
			yield return www;

			if ( www.assetBundle != null )
			{
				TextAsset textAsset = (TextAsset)Instantiate( www.assetBundle.mainAsset );
				dataText = textAsset.text;

				www.assetBundle.Unload( false );
				AS_Log.Log( ">>> " + fname + " load asset bundle in streamingAssets" );
			}
			
			www.Dispose();
		}

		jsonObject = JSONObject.Parse(dataText);
		
		if ( jsonObject != null )
		{
			ParseAllBodyEffectList( jsonObject );
			
		}
		else
		{
			AS_Log.Error( "Invalid file: " + fname );
		}		
		
		tracer.Exit();
		tracer = null;
			
		// Set even when parsing failed, so anything polling `loaded` continues with an empty or
		// partial table.
		loaded = true;
	}
	
	/// <summary>
	/// Editor path. It reads files synchronously through LoadSingleBodyEffect for id 0 and every
	/// positive character id, and yields only once, after everything is loaded.
	/// </summary>
	IEnumerator GetRawJSONUpdate()
	{
		AS_Tracer tracer = new AS_Tracer( "AS_BattleBodyEffectTable.GetRawJSONUpdate" );
			
		List<int> charIDList = new List<int>();
		
		charIDList.Add( 0 );			//	for commoner
		
        foreach( KeyValuePair< int, AS_CharacterDefine > kvp in AS_CharacterTable.Instance.GetCharacterTable() )
        {
            int charID = kvp.Key;
            
            // Skipping ids at or below zero keeps id 0 from being loaded twice, since it is
            // already first in the list.
            if ( charID <= 0 )
            	continue;
            
            charIDList.Add( charID );
        }

		foreach( int charID in charIDList )
		{
			LoadSingleBodyEffect( charID ); 
		}
		
		tracer.Exit();
		tracer = null;
			
		loaded = true;
		
		yield return null;
	}
	
	/// <summary>
	/// For each character it tries the persistent bundle first, then
	/// streamingAssets/Data/&lt;name&gt;.json. A file that is missing, times out or reports an
	/// error skips only that character. The jsonObject field is overwritten on each pass and ends
	/// holding the last parsed file.
	/// </summary>
	IEnumerator GetJSONUpdate()
	{
		AS_Tracer tracer = new AS_Tracer( "AS_BattleBodyEffectTable.GetJSONUpdate" );
			
		List<int> charIDList = new List<int>();
		
		charIDList.Add( 0 );			//	for commoner
		
        foreach( KeyValuePair< int, AS_CharacterDefine > kvp in AS_CharacterTable.Instance.GetCharacterTable() )
        {
            int charID = kvp.Key;
            
            if ( charID <= 0 )
            	continue;
            
            charIDList.Add( charID );
        }

		foreach( int charID in charIDList )
		{
			// D4 pads to four digits, e.g. charID 12 gives "AS_BodyEffect0012".
			string fname = "AS_BodyEffect" + string.Format( "{0:D4}", charID );
			float	elapsedTime = 0;
			string dataText = string.Empty;

			//	if file exist in Persistent Data path then directly read this file.
			//	else read in streamingAssets path
			if ( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
				 Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor )
			{
				string url = Application.persistentDataPath + "/GameData/" + fname + ".unity3d";
				
				if ( File.Exists( url ) == true )
				{
					url = "file://" + url;
					
					//	direct read in Persistent Data Folder
					using( WWW www = new WWW( url ) )
					{
						yield return www;

						if ( www.assetBundle != null )
						{
							TextAsset textAsset = (TextAsset)Instantiate( www.assetBundle.mainAsset );
							dataText = textAsset.text;
		
							www.assetBundle.Unload( false );
							AS_Log.Log( ">>> " + fname + " load asset bundle" );
						}
					}
				}
			}
			
			if ( dataText == string.Empty )
			{
				string url = Application.streamingAssetsPath + "/Data/" + fname + ".json";

				// Both editors read the JSON directly from disk; a file that cannot be opened
				// skips that character.
				if ( Application.platform == RuntimePlatform.WindowsEditor ||
						Application.platform == RuntimePlatform.OSXEditor )
				{
					yield return null;
					
					StreamReader sr = null;	
					try
					{
						sr = File.OpenText( url );
					}
					catch( Exception e )
					{
						continue;
					}
					dataText = sr.ReadToEnd();
					sr.Close();
					sr.Dispose();
				}
				else
				{
					if ( Application.platform != RuntimePlatform.Android )
					{
						url = "file://" + url;
					}

					WWW www = null;	
					
					try
					{
						www = new WWW( url );
					}
					catch( Exception e )
					{
						AS_Log.Warning( "ERROR: GetJSONUpdate fail. File:" + url );
						AS_Log.Warning( "Exception:" + e.ToString() );
					}
					
					// elapsedTime is declared inside the loop, so each character gets its own
					// DEFAULT_READ_TIMEOUT budget, accumulated from frame deltas.
					while ( !www.isDone )
					{
						elapsedTime += Time.deltaTime;
				
						if ( elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT )	
							break;				//	read file isDone is false when play but read file isDone is true when stop playing. 
							
						yield return null;
					}	

					if ( !www.isDone || !String.IsNullOrEmpty( www.error ) )
					{
						if ( AS_GlobalData.Instance.isDebugSkipLoadFileError == false )
						{
							AS_Log.Warning( string.Format( "www fail!\n{0}", www.error ) );
						}

						continue;
					}
					
					dataText = www.text;
				}
				
				if ( AS_GlobalData.Instance.isDebugShowLoadFileLog )
				{
					AS_Log.Log( "Elapased Time: " + elapsedTime + " to load " + fname );
				}
		    }

			
			jsonObject = JSONObject.Parse(dataText);
			
			if ( jsonObject != null )
			{
				ParseBodyEffectList( jsonObject, charID );
				
			}
			else
			{
				AS_Log.Error( "Invalid file: " + fname );
			}
		}
	
		tracer.Exit();
		tracer = null;
			
		loaded = true;
	}
	
	/// <summary>
	/// Top-level keys are character ids in decimal, e.g. "3" becomes 3. Convert.ToInt32 throws
	/// FormatException on a non-numeric key, which ends the coroutine. Values that are not objects
	/// are ignored.
	/// </summary>
	private void ParseAllBodyEffectList( JSONObject jsonObject )
	{
		foreach( KeyValuePair<string, JSONValue> item in jsonObject )
		{
			int charID = Convert.ToInt32( item.Key );
			
			if ( item.Value.Type == JSONValueType.Object )
			{
				ParseBodyEffectList( item.Value.Obj, charID );
			}
		}
	}

	/// <summary>
	/// Builds a fresh list, matching keys case-insensitively and ignoring unknown keys. Effect
	/// entries are appended in array order, and array items that are not objects are skipped.
	/// </summary>
	protected void ParseBodyEffectList( JSONObject jsonObject, int charID )
	{
		AS_BattleBodyEffectList effectList = new AS_BattleBodyEffectList();
		
		foreach( KeyValuePair<string, JSONValue> item in jsonObject )
		{
			if ( string.Compare( item.Key, "effectFile1", true ) == 0 )
			{
				effectList.SetEffectFile( 1, item.Value.Str );
			}
			else
			if ( string.Compare( item.Key, "effectFile2", true ) == 0 )
			{
				effectList.SetEffectFile( 2, item.Value.Str );
			}
			else
			if ( string.Compare( item.Key, "effect", true ) == 0 && item.Value.Type == JSONValueType.Array )
			{
				IEnumerator<JSONValue> it = item.Value.Array.GetEnumerator();
				while ( it.MoveNext() )
				{
					if ( it.Current.Type == JSONValueType.Object )
					{
						ParseBodyEffectJSONObject( it.Current.Obj, effectList );
					}
				}
			}
		}
		
		// Replaces any earlier list for the same id; a negative id is parsed but never stored.
		if ( charID >= 0 )
		{
			effectTable[ charID ] = effectList;
		}
	}
	
	/// <summary>
	/// The effect is added to the list before its fields are read, so keys missing from the object
	/// leave the effect's own defaults.
	/// </summary>
	protected void ParseBodyEffectJSONObject( JSONObject jsonObject, AS_BattleBodyEffectList effectList )
	{
		AS_BattleBodyEffect effect = new AS_BattleBodyEffect();
		
		effectList.dataList.Add( effect );
		
		foreach( KeyValuePair<string, JSONValue> item in jsonObject )
		{
			if ( string.Compare( item.Key, "mode", true ) == 0 )
			{
				// The int cast truncates toward zero, e.g. 2.7 becomes 2.
				effect.mode = (int)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "effectType", true ) == 0 )
			{
				effect.effectType = (AS_EffectType)(int)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "effectFileID", true ) == 0 )
			{
				effect.effectFileID = (int)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "particleName", true ) == 0 )
			{
				effect.particleName = item.Value.Str;
			}
			else
			if ( string.Compare( item.Key, "effect", true ) == 0 )
			{
				effect.effect = (int)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "posX", true ) == 0 )
			{
				effect.posX = (float)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "posY", true ) == 0 )
			{
				effect.posY = (float)item.Value.Number;
			}
			else
			if ( string.Compare( item.Key, "posZ", true ) == 0 )
			{
				effect.posZ = (float)item.Value.Number;
			}
		}
	}

   	/// <summary>
   	/// Writes the same key names that ParseBodyEffectJSONObject reads, with numbers as doubles, so
   	/// an effect written here parses back with the same values.
   	/// </summary>
   	public JSONObject BuildBodyEffectJSONObject( AS_BattleBodyEffect bodyEffect )
	{
		JSONObject jsonObject = new JSONObject();
		
		jsonObject.Add( "mode" , (double)bodyEffect.mode );
		jsonObject.Add( "effectType" , (double)(int)bodyEffect.effectType );
		jsonObject.Add( "effectFileID" , (double)bodyEffect.effectFileID );
		jsonObject.Add( "effect" , (double)bodyEffect.effect );
		jsonObject.Add( "particleName" , bodyEffect.particleName );

		jsonObject.Add( "posX" , (double)bodyEffect.posX);
		jsonObject.Add( "posY" , (double)bodyEffect.posY);
		jsonObject.Add( "posZ" , (double)bodyEffect.posZ);
		
		return jsonObject;
	}

	/// <summary>
	/// Polls once per frame. The raw path enumerates the character table's ids, so that table has
	/// to be loaded before either loader starts.
	/// </summary>
	IEnumerator WaitDataAndStart()
	{
		while ( true )
		{
			if ( AS_CharacterTable.Instance.loaded && AS_LevelTable.Instance.loaded && AS_GlobalData.Instance.tipsWait == false )
				break;
					
			yield return null;				//	must wait a frame then continue
		}
	
		if ( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			 (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		   )
		{
			StartCoroutine( GetPackJSONUpdate() );
		}
		else
		{
			StartCoroutine( GetRawJSONUpdate() );
		}
	}
	
	public void LoadData()
	{
		Reset();
		StartCoroutine( "WaitDataAndStart" );
	}
	
	/// <summary>
	/// Empties each list, then the dictionary, and replaces emptyTable, so lists that
	/// GetEffectTable handed out earlier are no longer the current fallback.
	/// </summary>
	public void Reset()
	{
		loaded = false;
		
		if ( effectTable != null )
		{
			foreach ( KeyValuePair<int, AS_BattleBodyEffectList> item in effectTable )
			{
				AS_BattleBodyEffectList effectList = item.Value;
				effectList.Reset();
			}
		}
		
		effectTable.Clear();
		emptyTable = new AS_BattleBodyEffectList();
	}

	public void Reload()
	{
		Reset();
		GC.Collect();

		LoadData();
	}
	
	/// <summary>
	/// Loads through GetJSONUpdate directly, without waiting for other tables. Reset first sets
	/// `loaded` to false, so WaitLoadBodyEffectAndUpgrade cannot pass on a stale true before the
	/// new load finishes.
	/// </summary>
	public void UpgradeBodyEffectFile()
	{
		Reset();
		GC.Collect();

		StartCoroutine( GetJSONUpdate() );

		StartCoroutine( WaitLoadBodyEffectAndUpgrade() );
	}

	//	Upgrade BodyEffect JSON file
	IEnumerator WaitLoadBodyEffectAndUpgrade()
	{
		while ( true )
		{
			if ( loaded == true )		
				break;
					
			yield return null;				//	must wait a frame then continue
		}
		
		AS_Log.Warning( "##################################" );
		AS_Log.Warning( "AS_BattleBodyEffectTable: UPGRADE START" );
			
		//	for commoner
		UpgradeSingleBodyEffect( 0 );
			
		//	for characters
	    foreach( KeyValuePair< int, AS_CharacterDefine > kvp in AS_CharacterTable.Instance.GetCharacterTable() )
	    {
	        int charID = kvp.Key;
	        
	        if ( charID <= 0 )
	        	continue;
	        
	        UpgradeSingleBodyEffect( charID );
	    }
				
		AS_Log.Warning( "##################################" );
		AS_Log.Warning( "AS_BattleBodyEffectTable: UPGRADE COMPLETE" );
	}
	
	/// <summary>
	/// The dictionary indexer throws KeyNotFoundException for an id whose file was not loaded. The
	/// effect-file names come from the character definition, not from the loaded list. Output goes
	/// to the same asdata/Effect folder that LoadSingleBodyEffect reads.
	/// </summary>
	void UpgradeSingleBodyEffect( int charID )
	{
		AS_BattleBodyEffectList table = effectTable[ charID ];
		
		string fname = "AS_BodyEffect" + string.Format( "{0:D4}", charID );
		string path = Application.dataPath + "/asdata/Effect/" + fname + ".json";
		
		JSONObject root = new JSONObject();    			//	force create	jsonObject
		root[ "id" ] = (double)charID;
		root[ "effect" ] = table.BuildJSONObject();
		root[ "effectFile1" ] = AS_CharacterTable.Instance.GetCharDefine( charID ).GetEffectFile( 1 );
		root[ "effectFile2" ] = AS_CharacterTable.Instance.GetCharDefine( charID ).GetEffectFile( 2 );
		
		File.WriteAllText( path, root.ToTabString() );
	}
	
	//------------
	//	BodyEffect
	//------------
	public void SaveSingleBodyEffect( int charID, AS_BattleBodyEffectList curEffectList )
	{
		AS_BattleBodyEffectList table = curEffectList;
		
		string fname = "AS_BodyEffect" + string.Format( "{0:D4}", charID );
		string path = Application.dataPath + "/asdata/Effect/" + fname + ".json";
		
		JSONObject root = new JSONObject();    			//	force create	jsonObject
		root[ "id" ] = (double)charID;
		root[ "effect" ] = table.BuildJSONObject();
		root[ "effectFile1" ] = curEffectList.GetEffectFile( 1 );
		root[ "effectFile2" ] = curEffectList.GetEffectFile( 2 );
		
		File.WriteAllText( path, root.ToTabString() );
	}

	/// <summary>
	/// Any open or read exception is swallowed and leaves dataText empty. A successful parse
	/// overwrites the table entry for charID.
	/// </summary>
	public void LoadSingleBodyEffect( int charID )
	{
		string fname = "AS_BodyEffect" + string.Format( "{0:D4}", charID );
		
		float		elapsedTime = 0;
		string dataText = string.Empty;

		string url = Application.dataPath + "/asdata/Effect/" + fname + ".json";
		StreamReader sr = null;	
		
		try
		{
			sr = File.OpenText( url );
			dataText = sr.ReadToEnd();
			sr.Close();
			sr.Dispose();
		}
		catch( Exception )
		{
			
		}

		if ( AS_GlobalData.Instance.isDebugShowLoadFileLog )
		{
			AS_Log.Log( "Elapased Time: " + elapsedTime + " to load " + fname );
	    }
		
		jsonObject = JSONObject.Parse( dataText );
				
		if ( jsonObject != null )
		{
			ParseBodyEffectList( jsonObject, charID );
		}
	}

	/// <summary>
	/// A missing id logs a warning and returns the shared emptyTable. A caller that modifies it
	/// changes the fallback seen by every later miss, until Reset replaces it.
	/// </summary>
	public AS_BattleBodyEffectList	GetEffectTable( int charID )
	{
		AS_BattleBodyEffectList result = null;
		
		if ( effectTable.TryGetValue( charID, out result ) == false )
		{
			AS_Log.Warning( "ERROR: Fail to get effectTable CharID:" + charID );
			
			return emptyTable;
		}
		
		return result;
	}
}
