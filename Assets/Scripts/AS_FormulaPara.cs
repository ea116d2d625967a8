/*
 * Holds the eight upgrade formula parameters in one object kept across scene loads, filled from
 * the AS_FormulaPara table file. Instance finds the object or creates it. Start then reads the
 * file through AS_DataFile as a coroutine, and ParseFormulaPara copies the numbers in and sets
 * loaded. The values are only final once loaded is true.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton parameters of the upgrade formulas in AS_CharacterUpgrade: c1-c4 for the experience, b1-b4 for the cost.
/// </summary>
public class AS_FormulaPara : MonoBehaviour
{
	public static AS_FormulaPara instance;

	public float c1;
	public float c2;
	public float c3;
	public float c4;
	public float b1;
	public float b2;
	public float b3;
	public float b4;

	private readonly string NAME = "AS_FormulaPara";

	public bool loaded = false;

	public static AS_FormulaPara Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_FormulaPara) FindObjectOfType(typeof(AS_FormulaPara));
				// Adding the component runs its Awake at once, which already registers it as
				// instance.
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "FormulaPara";
					instance = (AS_FormulaPara) go.AddComponent(typeof(AS_FormulaPara));
				}
			}

			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// A second copy destroys its own GameObject, so the first instance keeps serving.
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
		// Stays false from here until ParseFormulaPara has run.
		loaded = false;
		StartCoroutine(AS_DataFile.Read(NAME, ParseFormulaPara));
	}

	/// <summary>
	/// { "c1": n, ..., "b4": n }, keys matched ignoring case; a parameter missing from the file keeps
	/// its current (inspector) value.
	/// </summary>
	void ParseFormulaPara(string dataText)
	{
		JSONObject jsonObject = JSONObject.Parse(dataText);
		if (jsonObject == null)
		{
			// The parameters keep their earlier values here, yet loaded is still set below, so a
			// failed read also ends the wait.
			AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
		}
		else
		{
			foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
			{
				float value = (float)pair.Value.Number;
				if (string.Compare(pair.Key, "c1", true) == 0)
				{
					c1 = value;
				}
				else if (string.Compare(pair.Key, "c2", true) == 0)
				{
					c2 = value;
				}
				else if (string.Compare(pair.Key, "c3", true) == 0)
				{
					c3 = value;
				}
				else if (string.Compare(pair.Key, "c4", true) == 0)
				{
					c4 = value;
				}
				else if (string.Compare(pair.Key, "b1", true) == 0)
				{
					b1 = value;
				}
				else if (string.Compare(pair.Key, "b2", true) == 0)
				{
					b2 = value;
				}
				else if (string.Compare(pair.Key, "b3", true) == 0)
				{
					b3 = value;
				}
				else if (string.Compare(pair.Key, "b4", true) == 0)
				{
					b4 = value;
				}
			}
		}

		loaded = true;
	}
}
