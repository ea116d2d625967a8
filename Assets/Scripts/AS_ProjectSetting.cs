/*
 * Defines language and server enums and a persistent singleton holding the chosen localization and
 * server. When it has to create itself, it places its object under a GameObject named "Data".
 */
using UnityEngine;



//------
public enum			AS_Localization
//------
{
	eLang_English = 0,
	eLang_SimplifiedChinese,
	eLang_TraditionalChinese,
	eLang_Japanese,
	eLang_Korean,
	
	/// <summary>
	/// Equals the number of languages listed above it (5), so it can serve as a count or array
	/// size.
	/// </summary>
	eLang_Max
}

public enum			AS_ServerType
{
	SERVER_TEST = 0,			// test server
	SERVER_REAL,				// real service server
	SERVER_TEMP,				// real test server
	
	SERVER_MAX
}


public class AS_ProjectSetting : MonoBehaviour
{
	public static AS_ProjectSetting Instance
	{
		get
		{
			if ( instance == null )
			{
				instance = (AS_ProjectSetting)FindObjectOfType( typeof( AS_ProjectSetting ) );
				
				if ( instance == null )
				{
					GameObject go = new GameObject();
					
					go.name = "ProjectSetting";
					
					instance = (AS_ProjectSetting)go.AddComponent( typeof( AS_ProjectSetting ) );
					// Requires an active GameObject named "Data"; otherwise Find returns null and
					// this line throws NullReferenceException.
					go.transform.parent = GameObject.Find( "Data" ).transform;
				}
			}
			
			return instance;
		}
	}
	
	private static AS_ProjectSetting instance = null;
	
	public AS_Localization			localization;
	public AS_ServerType 			server;
	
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
		}
    }
}
