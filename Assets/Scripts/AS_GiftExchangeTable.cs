/*
 * Loads the gift exchange table, recycle points per character and banners from one JSON text, held
 * in a single object that survives scene loads. Instance finds or creates that object, and Awake
 * destroys any later copy. LoadData replaces the containers and starts a coroutine that looks for
 * the text in a downloaded asset bundle, then Resources, then StreamingAssets. The coroutine then
 * parses recyclePoint, giftExchange and banner in that order.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AS_GiftExchangeTable : MonoBehaviour
{
    /// <summary>
    /// Base name for all three sources: the bundle file, the Resources path and the StreamingAssets
    /// JSON file.
    /// </summary>
    private readonly string NAME = "AS_GiftExchangeDefine";
    /// <summary>
    /// Set true when the coroutine ends, even after a parse error. It stays false if the
    /// StreamingAssets read fails or times out.
    /// </summary>
    public bool loaded = false;
    public static AS_GiftExchangeTable instance = null;
    public List<AS_GiftExchangeDefine> dataList = null;
    public Dictionary<int, int> charList = null;
    /// <summary>
    /// Unlike the other containers, LoadData does not replace this list; ParseJsonBanner clears it
    /// before filling it.
    /// </summary>
    public List<AS_BannerDefine> BannerList = new List<AS_BannerDefine>();

    public static AS_GiftExchangeTable Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AS_GiftExchangeTable)FindObjectOfType(typeof(AS_GiftExchangeTable));
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = "GiftExchangeTable";
                    instance = (AS_GiftExchangeTable)obj.AddComponent(typeof(AS_GiftExchangeTable));
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        // The first instance claims the static field and is kept across scenes; any later instance
        // destroys its own GameObject.
        if (instance == null || instance == this)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        LoadData();
    }

    public void LoadData()
    {
        loaded = false;
        // Fresh containers are made before the coroutine starts because the parse methods add to
        // them without creating them.
        dataList = new List<AS_GiftExchangeDefine>();
        charList = new Dictionary<int, int>();
        StartCoroutine(GetJSONUpdate());
    }

    private IEnumerator GetJSONUpdate()
    {
        float elapsedTime = 0.0f;

        string dataText = string.Empty;

        // step 1 : Read downloaded file outside the Editor
        if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
            Application.platform != RuntimePlatform.OSXEditor &&
            Application.platform != RuntimePlatform.WindowsEditor)
        {
            string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";
            if (File.Exists(url))
            {
                url = "file://" + url;
                WWW www = new WWW(url);
                yield return www;
                if (www.assetBundle != null)
                {
                    // The bundle's main asset is copied as a TextAsset; Unload(false) then frees
                    // the bundle and keeps the copy.
                    TextAsset ta = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                    dataText = ta.text;
                    www.assetBundle.Unload(false);
                    AS_Log.Log(">>> " + NAME + " load asset bundle");
                }
                www.Dispose();
            }
        }

        // step 2 : Read file from resource
        if (string.IsNullOrEmpty(dataText))
        {
            AS_Log.Log(">>> " + NAME + " load asset bundle from Resources");
            TextAsset ta = (TextAsset)Resources.Load("GameData/" + NAME);
            if (ta != null)
            {
                dataText = ta.text;
            }
            else
            {
                AS_Log.Log("File no find : " + NAME);
            }
        }

        // step 3 : Read from StreamingAsstes
        if (string.IsNullOrEmpty(dataText))
        {
            string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                yield return null;
                StreamReader sr = null;
                try
                {
                    sr = File.OpenText(url);
                }
                catch (Exception e)
                {
                    AS_Log.Error("ERROR: Data parsing error. File:" + url);
                    AS_Log.Error("Exception:" + e.ToString());
                    // Stopping here leaves loaded false and the containers empty.
                    yield break;
                }
                dataText = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else
            {
                if (Application.platform != RuntimePlatform.Android)
                {
                    url = "file://" + url;
                }
                WWW www = new WWW(url);

                // elapsedTime sums frame durations, so the wait ends after
                // AS_Define.DEFAULT_READ_TIMEOUT seconds of game time.
                while (false == www.isDone)
                {
                    elapsedTime += Time.deltaTime;

                    if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                    {
                        break;
                    }
                    yield return null;
                }

                // A timeout leaves isDone false; both cases end the coroutine without parsing, so
                // loaded stays false.
                if (false == www.isDone || false == string.IsNullOrEmpty(www.error))
                {
                    AS_Log.Log("Error or time out : " + www.error);
                    yield break;
                }

                dataText = www.text;
            }
        }

        // All three parsers share one try, so an exception in recyclePoint parsing leaves the gift
        // and banner data unparsed.
        try
        {
            JSONObject JObj = JSONObject.Parse(dataText);
            if (null != JObj)
            {
                ParseJsonChar(JObj);
                ParseJson(JObj);
                ParseJsonBanner(JObj);
            }
            else
            {
                AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
            }
        }
        catch (Exception e)
        {
            AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
            AS_Log.Error("Exception:" + e.ToString());
        }

        loaded = true;
    }

    public void ParseJson(JSONObject JObj)
    {
        JSONValue gEValue = JObj.GetValue("giftExchange");
        if (gEValue.Type == JSONValueType.Array)
        {
            foreach (JSONValue data in gEValue.Array)
            {
                AS_GiftExchangeDefine gED = new AS_GiftExchangeDefine();

                // Keys match case-insensitively, unknown keys are ignored and numbers are
                // truncated to int.
                foreach (KeyValuePair<string, JSONValue> kvPair in data.Obj)
                {
                    if (string.Compare(kvPair.Key, "id", true) == 0)
                    {
                        gED.id = (int)kvPair.Value.Number;
                    }
                    else if (string.Compare(kvPair.Key, "money", true) == 0)
                    {
                        gED.money = (int)kvPair.Value.Number;
                    }
                    else if (string.Compare(kvPair.Key, "exchangePoint", true) == 0)
                    {
                        gED.exchangePoint = (int)kvPair.Value.Number;
                    }
                    else if (string.Compare(kvPair.Key, "discount", true) == 0)
                    {
                        gED.discount = (int)kvPair.Value.Number;
                    }
                    else if (string.Compare(kvPair.Key, "maxCount", true) == 0)
                    {
                        gED.maxCount = (int)kvPair.Value.Number;
                    }
                    else if (string.Compare(kvPair.Key, "startTime", true) == 0)
                    {
                        gED.startTime = kvPair.Value.Str;
                    }
                    else if (string.Compare(kvPair.Key, "endTime", true) == 0)
                    {
                        gED.endTime = kvPair.Value.Str;
                    }
                    else if (string.Compare(kvPair.Key, "gift", true) == 0)
                    {
                        gED.gift = new AS_Gift();
                        AS_GlobalData.Instance.ParseGiftJSONObject(kvPair.Value.Obj, gED.gift);
                    }
                }

                // Entries whose id is not positive never enter dataList.
                if (0 < gED.id)
                {
                    dataList.Add(gED);
                }
            }
        }
    }

    public void ParseJsonChar(JSONObject JObj)
    {
        JSONValue RPArray = JObj.GetValue("recyclePoint");

        foreach (KeyValuePair<string, JSONValue> kvPair in RPArray.Obj)
        {
            int charID = 0;
            // A key that is not an integer parses to 0 and is rejected like a repeat. Example:
            // {"101": 5, "x": 3} stores 101 -> 5 and logs ID 0 for "x".
            int.TryParse(kvPair.Key, out charID);
            if (charID == 0 || charList.ContainsKey(charID))
            {
                AS_Log.Error("Error AS_GiftExchangeDefine , duplicate ID : " + charID);
                continue;
            }
            charList.Add(charID, (int)kvPair.Value.Number);
        }
    }

	public void ParseJsonBanner(JSONObject JObj)
    {
		JSONValue bJson = JObj.GetValue("banner");

        // Cleared before filling, so a reload replaces banners instead of appending, even when
        // banner is missing or not an array.
        BannerList.Clear();
        if (bJson.Type == JSONValueType.Array)
        {
            foreach (JSONValue data in bJson.Array)
            {
                BannerList.Add(AS_BannerTable.ParseBannerJSONObject(data));
            }
        }
    }

    /// <summary>
    /// Only dataList is cleared here; charList and BannerList are replaced or cleared when the next
    /// load runs.
    /// </summary>
    public void Reset()
    {
        dataList.Clear();
        loaded = false;
    }

    public void Reload()
    {
        Reset();
        System.GC.Collect();
        LoadData();
    }
}
