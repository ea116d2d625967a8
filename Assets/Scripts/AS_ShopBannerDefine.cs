/*
 * Loads the shop banner list from a JSON file in the persistent data folder and keeps it in one
 * component that persists across scenes. Awake keeps the first instance, which calls LoadData, and
 * destroys later duplicates. LoadData clears the status flags and runs the GetJSONUpdate
 * coroutine, which reads the file, records its md5 and hands the parsed object to
 * ParseBannerJSONObject. loaded and notExist report the outcome: on success loaded turns true, and
 * on any read or parse failure notExist turns true while loaded stays false.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using Boomlagoon.JSON;
using System.Collections.Generic;

public class AS_ShopBannerDefine : MonoBehaviour 
{
    const string FILENAME = "/Data/AS_ShopBannerDefine.json";
    public static AS_ShopBannerDefine instance = null;
    public bool loaded = false;
    public bool notExist = false;
    public string md5 = string.Empty;
    public string BannerTitle;
    public string BannerImage;
    public AS_BannerDefine Banner = new AS_BannerDefine();
    public List<AS_BannerDefine> BannerList = new List<AS_BannerDefine>();
    
    void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject); // make shop banner not to be destroyed by unity
            LoadData();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void LoadData()
    {
        loaded = false;
        notExist = false;
        // Both flags are false while the coroutine runs, so neither reports a stale result from an
        // earlier load.
        StartCoroutine(GetJSONUpdate());
    }
    
    IEnumerator GetJSONUpdate()
    {
        string url = Application.persistentDataPath + FILENAME;
        string dataText;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {            
            // Waiting one frame means the coroutine does not finish inside the StartCoroutine
            // call.
            yield return null;
            StreamReader sr = null;
            try
            {
                sr = File.OpenText(url);
            }
            catch(System.Exception e)
            {
                AS_Log.Error("ERROR: Data parsing error. File:" + url);
                AS_Log.Error("Exception:" + e.ToString());
                notExist = true;
                yield break;
            }
            dataText = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        else
        {
            url = "file://" + url;
            WWW www = new WWW(url);
            float elapsedTime = 0.0f;
            while (www.isDone == false)
            {
                elapsedTime += Time.deltaTime;
                // Elapsed time builds up frame by frame, so the read gives up once it passes
                // AS_Define.DEFAULT_READ_TIMEOUT seconds.
                if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                {
                    break;
                }
                yield return null;
            }
            if (www.isDone == false || string.IsNullOrEmpty(www.error) == false)
            {
                AS_Log.Log("Error or time out : " + www.error);
                notExist = true;
                yield break;
            }
            dataText = www.text;
        }

        // The md5 is computed before parsing, so it reflects the file text even when parsing then
        // fails.
        md5 = AS_Define.CalculateMD5(dataText);
        
        try
        {
            JSONObject JObj = JSONObject.Parse(dataText);

            ParseBannerJSONObject(JObj);
        }
        catch(System.Exception e)
        {
            AS_Log.Error("ERROR: Data parsing error. File:" + url);
            AS_Log.Error("Exception:" + e.ToString());
            notExist = true;
            yield break;
        }

        loaded = true;
    }

    public void ParseBannerJSONObject(JSONObject JObj)
    {
        // If Shop is not an array, the list is still cleared and stays empty.
        JSONValue shopJVal = JObj.GetValue("Shop");
        BannerList.Clear();
        if(shopJVal.Type == JSONValueType.Array)
        {
            IEnumerator<JSONValue> shopEnum = shopJVal.Array.GetEnumerator();
            while(shopEnum.MoveNext())
            {
                AS_BannerDefine banner = new AS_BannerDefine();
                foreach(KeyValuePair<string, JSONValue> pair in shopEnum.Current.Obj)
                {
                    if (string.Compare(pair.Key, "type", true) == 0)
                    {
                        // This is a separate if, not part of the else-if chain below, so type is
                        // checked on every key as well.
                        banner.Type = (AS_BannerDefine.BANNER_TYPE) pair.Value.Number;
                    }
                    if (string.Compare(pair.Key, "title", true) == 0)
                    {
                        banner.title = pair.Value.Str;
                    }
                    else if (string.Compare(pair.Key, "name", true) == 0)
                    {
                        banner.name = pair.Value.Str;
                    }
                    else if (string.Compare(pair.Key, "value", true) == 0)
                    {
                        // Only one of value and valueStr is filled, e.g. "value": 5 gives value 5
                        // and an empty valueStr, while "value": "x" gives value 0 and valueStr
                        // "x"; fractions are truncated.
                        banner.value = (pair.Value.Type == JSONValueType.Number) ? (int)pair.Value.Number : 0;
                        banner.valueStr = (pair.Value.Type == JSONValueType.String) ? pair.Value.Str : string.Empty;
                    }
                    else if (string.Compare(pair.Key, "startTime", true) == 0)
                    {
                        banner.startTime = pair.Value.Str;
                    }
                    else if (string.Compare(pair.Key, "endTime", true) == 0)
                    {
                        banner.endTime = pair.Value.Str;
                    }

                }

                // A banner is added for every array element, with any field whose key is missing
                // left at its default.
                BannerList.Add(banner);
            }
        }
    }
}
