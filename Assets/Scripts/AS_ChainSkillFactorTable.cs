/*
 * Loads chain-skill damage factors from one JSON source into a dictionary keyed by id, in a
 * persistent singleton that starts loading from Start. On devices, or with the debug download
 * flag, a bundle in persistent data is tried first; otherwise the text comes from
 * streamingAssets/Data. Entries under the "chainSkill" key become AS_ChainSkillFactor objects
 * holding their damageUp arrays. Unknown ids get a shared empty factor.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.IO;

using UnityEngine;
using Boomlagoon.JSON;


public class AS_ChainSkillFactor
{
	public int	id;
	/// <summary>
	/// Holds the numbers from the "damageUp" array in file order; it is empty when the key is
	/// absent.
	/// </summary>
	public List< float >	damageUp = new List<float>();
}

public class AS_ChainSkillFactorTable : MonoBehaviour
{
	public static AS_ChainSkillFactorTable	Instance
	{
		get
		{
			if ( instance == null )
			{
				instance = (AS_ChainSkillFactorTable)FindObjectOfType( typeof( AS_ChainSkillFactorTable ) );
				
				if ( instance == null )
				{
					GameObject go = new GameObject();
					
					go.name = "ChainSkillFactor";
					instance = (AS_ChainSkillFactorTable)go.AddComponent( typeof( AS_ChainSkillFactorTable ) );
				}
			}
			
			return instance;
		}
	}
	
	private static AS_ChainSkillFactorTable instance = null;
	
	private readonly string NAME = "AS_ChainSkillFactor";
	
	public Dictionary< int, AS_ChainSkillFactor > chainSkillFactorMap = null;
	private AS_ChainSkillFactor emptyChainSkillFactor = new AS_ChainSkillFactor();
	
	public bool loaded = false;
	
	
    private void Awake()
    {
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
	
	private void Start()
	{
		LoadData();
	}
    
    private void Init()
	{
		chainSkillFactorMap = new Dictionary< int, AS_ChainSkillFactor >();
	}

	private IEnumerator GetJSONUpdate()
	{
		float	elapsedTime = 0;
		string dataText = string.Empty;

		//	if file exist in Persistent Data path then directly read this file.
		//	else read in streamingAssets path
		if ( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			 Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor )
		{
			string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";
			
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
						AS_Log.Log( ">>> AS_ChainSkillFactor load asset bundle" );
					}
				}
			}
		}
		
		if ( dataText == string.Empty )
		{
			string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

			if ( Application.platform == RuntimePlatform.WindowsEditor )
			{
            yield return null;
            
            StreamReader sr = null;	
	        try
	        {
		        sr = File.OpenText( url );
	        }
	        catch( Exception e )
	        {
		        AS_Log.Error( "ERROR: Data parsing error. File:" + url );
		        AS_Log.Error( "Exception:" + e.ToString() );

            // These failure exits end the coroutine before `loaded` is set, so code polling
            // `loaded` keeps waiting.
            yield break;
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
			
			WWW www = new WWW( url );

			while ( www.isDone == false )
			{
				elapsedTime += Time.deltaTime;
				
				// Elapsed time comes from frame deltas, so the timeout counts game time spent in
				// this loop.
				if ( elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT )	
					break;				//	read file isDone is false when play but read file isDone is true when stop playing. 
				
				yield return null;
			}	

			if ( www.isDone == false || String.IsNullOrEmpty( www.error ) == false )
			{
				AS_Log.Error( string.Format( "www fail!\n{0}", www.error ) );
				
				yield break;
			}
				
			dataText = www.text;
		}
	    }
				
		if ( AS_GlobalData.Instance.isDebugShowLoadFileLog )
		{
			AS_Log.Log( "Elapased Time: " + elapsedTime + " to load: " + NAME );
	    }
				
		JSONObject jsonObject = JSONObject.Parse(dataText);
				
		if ( jsonObject != null)
		{
			ParseTable( jsonObject );
		}
		else
		{
			AS_Log.Error( "Invalid file: " + NAME );
		}

		jsonObject = null;
		
		// Reached only once text was obtained; a parse failure still marks the table as loaded.
		loaded = true;
	}

	private void ParseTable( JSONObject jsonObject )
	{
		foreach( KeyValuePair< string, JSONValue > item in jsonObject )
		{
			if ( string.Compare( item.Key, "chainSkill", true ) == 0 )
			{
				ParseAllJSONObject( item.Value.Obj );
			}
		}
	}
	
	private void ParseAllJSONObject( JSONObject jsonObject )
	{
		foreach( KeyValuePair< string, JSONValue > item in jsonObject )
		{
			if ( item.Value.Type == JSONValueType.Object )
			{
				// Keys are decimal ids; a non-numeric key throws FormatException.
				int id = Convert.ToInt32( item.Key );
				
				AS_ChainSkillFactor factor = new AS_ChainSkillFactor();
				factor.id = id;
				
				ParseFactorJSONObject( item.Value.Obj, factor );
				
				// Add throws ArgumentException on an id already present, so the map must be empty
				// before a load; Reload empties it through Reset.
				chainSkillFactorMap.Add( id, factor );
			}
		}
	}
	
	public void ParseFactorJSONObject( JSONObject jsonObject, AS_ChainSkillFactor factor )
	{
		foreach( KeyValuePair< string, JSONValue > item in jsonObject )
		{
			if ( string.Compare( item.Key, "damageUp", true ) == 0 && item.Value.Type == JSONValueType.Array )
			{
				IEnumerator< JSONValue > it = item.Value.Array.GetEnumerator();
				
				while( it.MoveNext() )
				{
					factor.damageUp.Add( (float)it.Current.Number );					
				}
			}				
		}
    }

	public void LoadData()
	{
		loaded = false;
		StartCoroutine( GetJSONUpdate() );
	}
	
	/// <summary>
	/// Swaps in a new dictionary rather than clearing, so references taken earlier keep the old
	/// entries.
	/// </summary>
	public void Reset()
	{
		chainSkillFactorMap = new Dictionary< int, AS_ChainSkillFactor >();
		loaded = false;
	}

	public void Reload()
	{
		Reset();
		GC.Collect();

		LoadData();
	}
	
	/// <summary>
	/// A missing id logs and returns one shared factor with id 0 and an empty damageUp list.
	/// </summary>
	public AS_ChainSkillFactor GetChainSkillFactor( int id )
	{
		AS_ChainSkillFactor factor = null;
		
		if ( chainSkillFactorMap.TryGetValue( id, out factor ) == true )
		{
			return factor;
		}
		
		AS_Log.Log( "ChainSkillFactor " + id + " not find !" );
		
		return emptyChainSkillFactor;
	}
}
