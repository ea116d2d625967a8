using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton loader of one drama's script. LoadDrama starts loading; loaded turns true when it has finished, and notExist tells that the drama was not found.
/// </summary>
public class MS_DramaTableClass : MonoBehaviour
{
	public static MS_DramaTableClass instance;

	public bool loaded = false;
	public bool notExist = false;

	// The loaded drama, one line a row: who speaks and what is said.
	public List<string> speaker = new List<string>();
	public List<string> text = new List<string>();

	void Awake()
	{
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

	/// <summary>
	/// Loads Drama/&lt;drama&gt;.json of the streaming assets: {"Drama":[{"name":..,"text":..}]}.
	/// </summary>
	public void LoadDrama(string drama)
	{
		loaded = false;
		notExist = false;
		speaker.Clear();
		text.Clear();
		string path = Application.streamingAssetsPath + "/Drama/" + drama + ".json";
		JSONObject JObj = File.Exists(path) ? JSONObject.Parse(File.ReadAllText(path)) : null;
		JSONValue val = (JObj != null) ? JObj.GetValue("Drama") : null;
		if (val != null && val.Type == JSONValueType.Array)
		{
			foreach (JSONValue v in val.Array)
			{
				JSONValue name = v.Obj.GetValue("name");
				speaker.Add(name != null ? name.Str : string.Empty);
				text.Add(v.Obj.GetValue("text").Str);
			}
		}
		else
		{
			AS_Log.Log("Drama not found: " + drama);
			notExist = true;
		}
		loaded = true;
	}
}
