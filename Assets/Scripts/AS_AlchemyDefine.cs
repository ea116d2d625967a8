/*
 * Loads the alchemy formula table when Start runs and serves lookups by formula id. The Instance
 * property and Awake keep one component that survives scene loads. LoadData starts the
 * GetJSONUpdate coroutine, which reads text from a downloaded asset bundle if it can, and
 * otherwise from the streaming-assets JSON. The coroutine then parses the Formula array into
 * FormulaList and sets loaded last. Callers should wait for loaded before calling Find, since
 * FormulaList is null until the first successful parse.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Boomlagoon.JSON;

public class AS_AlchemyDefine : MonoBehaviour
{
	private const string NAME = "AS_AlchemyDefine";
	public bool	loaded;

	public AS_FormulaDefine[] FormulaList;

	public AS_FormulaDefine dummyFormula;

	private static AS_AlchemyDefine instance;
	/// <summary>
	/// Finds an existing component in the scene, or creates a GameObject named AlchemyDefine that
	/// carries one, so the getter returns an instance even before any scene object has awoken.
	/// </summary>
	public static AS_AlchemyDefine Instance
	{
		get
		{
			if (instance == null) {
				instance = (AS_AlchemyDefine)FindObjectOfType(typeof(AS_AlchemyDefine));
				
				if (instance == null) {
					GameObject container = new GameObject();
					container.name = "AlchemyDefine";
					instance = (AS_AlchemyDefine)container.AddComponent(typeof(AS_AlchemyDefine));
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		// A second copy is destroyed, so only the first component goes on loading data and
		// answering lookups.
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		else {
			DontDestroyOnLoad(gameObject);
			instance = this;
		}
	}

	// Use this for initialization
	void Start ()
	{
		LoadData();
	}

	// Update is called once per frame
	void Update ()
	{
	}

	internal void LoadData()
	{
		loaded = false;
		StartCoroutine(GetJSONUpdate());
	}

	public void Reset()
	{
		FormulaList = null;
		loaded = false;
	}

	/// <summary>
	/// Clears the list and the flag, then starts a fresh load; loaded stays false until the new
	/// parse finishes.
	/// </summary>
	public void Reload()
	{
		Reset();

		GC.Collect();

		LoadData();
	}

	IEnumerator GetJSONUpdate()
	{
		float elapsedTime = 0.0f;
		string dataText = string.Empty;

		// Because && binds tighter than ||, the bundle is tried when the debug flag is set, or
		// when running outside both the macOS and Windows editors.
		if ((AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle) 
		|| (Application.platform != RuntimePlatform.OSXEditor)
		&& (Application.platform != RuntimePlatform.WindowsEditor)) {

			// try asset bundle
			string url;
			url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";

			if (File.Exists(url)) {
				url = "file://" + url;
				WWW www = new WWW(url);
				yield return www;

				if (www.assetBundle != null) {
					TextAsset textAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
					dataText = textAsset.text;

					// Don't delete this asset sets.
					www.assetBundle.Unload(false);

					AS_Log.Log(">>> AS_ChainSkillFactor load asset bundle");
				}
				www.Dispose();
			}
		}

		// Reached when no bundle file existed or the bundle gave no text.
		if (dataText == string.Empty) {
			string url;
			url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

			if (Application.platform == RuntimePlatform.WindowsEditor) {
				yield return null;

				StreamReader sr = null;
				try {
					sr = File.OpenText (url);
				}
				catch (Exception e) {
					AS_Log.Error("ERROR: Data parsing error. File:" + url);
					AS_Log.Error("Exception:" + e.ToString());
					// Ends the coroutine with loaded still false.
					yield break;
				}

				dataText = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
			} else {

				if (Application.platform != RuntimePlatform.Android) {
					url = "file://" + url;
				}
				WWW www = new WWW(url);
				// Polls once per frame and gives up after AS_Define.DEFAULT_READ_TIMEOUT seconds
				// of accumulated deltaTime.
				while (!www.isDone) {
					elapsedTime += Time.deltaTime;
					if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT) {
						// 読み込みに時間がかかり過ぎている
						break;
					}

					yield return null;
				}
				if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
					AS_Log.Error("Error or time out : " + www.error);
					yield break;
				}

				dataText = www.text;
			}
		}

		JSONObject JObj = JSONObject.Parse(dataText);
		JSONValue valueFormula = JObj.GetValue("Formula");
		if (valueFormula.Type == JSONValueType.Array)
		{
			// One slot per JSON entry, filled in array order by count. An entry without id or
			// output leaves that field at its default.
			FormulaList = new AS_FormulaDefine[valueFormula.Array.Length];

			AS_Log.Log("shop list Length " + valueFormula.Array.Length);
			int count = 0;
			foreach (JSONValue shop in valueFormula.Array)
			{
				if (shop.Obj.ContainsKey("id"))
				{	// 整数値
					FormulaList[count].id = (int)shop.Obj.GetValue("id").Number;
				}

				if (shop.Obj.ContainsKey("output"))
				{   // アイテムID
					FormulaList[count].output = (int)shop.Obj.GetValue("output").Number;
				}

				JSONValue valueInput = shop.Obj.GetValue("input");
				FormulaList[count].input = new AS_FormulaDefine.ITEM_INPUT[valueInput.Array.Length];
				int itemCount = 0;
				foreach(JSONValue itemInput in valueInput.Array)
				{
					if (itemInput.Obj.ContainsKey("item"))
					{
						FormulaList[count].input[itemCount].item = (int)itemInput.Obj.GetValue("item").Number;
					}

					if (itemInput.Obj.ContainsKey("count"))
					{
						FormulaList[count].input[itemCount].count = (int)itemInput.Obj.GetValue("count").Number;
					}
					itemCount = itemCount + 1;
				}
				count = count + 1;
			}
		}
		// Set even when Formula is not an array, in which case FormulaList is left as it was.
		loaded = true;
	}

	/// <summary>
	/// Find the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public AS_FormulaDefine Find(int id)
	{
		// Linear scan that returns the first entry whose id matches; a miss returns dummyFormula
		// rather than null.
		foreach (AS_FormulaDefine def in FormulaList)
		{
			if (id == def.id)
			{
				return def;
			}
		}
		return dummyFormula;
	}
}
