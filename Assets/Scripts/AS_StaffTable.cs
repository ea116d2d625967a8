/*
 * Loads the whole staff text into Stuff and converts CRLF line endings to LF. Start calls
 * LoadData, which runs WaitDataAndStart, which starts GetJSONUpdate. That coroutine first tries a
 * Resources asset. If none exists, it reads the .dat file from streaming assets, directly in the
 * editors and through WWW on devices. loaded is set only after text has been stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Boomlagoon.JSON;
using UnityEngine;

public class AS_StaffTable : MonoBehaviour
{
    public String Stuff;

	public bool loaded = false;

    private static AS_StaffTable instance;
    /// <summary>
    /// Resources.Load takes a path without an extension, so the resource name drops .dat while the
    /// streaming-assets file keeps it.
    /// </summary>
    private readonly String NAME = "AS_StaffDefine.dat";
    private readonly String NAME2 = "AS_StaffDefine";

    public static AS_StaffTable Instance
    {
        get {
            if (instance == null) {
                instance = (AS_StaffTable)FindObjectOfType(typeof(AS_StaffTable));

                // if is still not loaded, create new go
                if (instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = "StaffTable";
                    instance = (AS_StaffTable)obj.AddComponent(typeof(AS_StaffTable));
                }
            }
            return instance;
        }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            DestroyObject(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        instance = this;

        Init();
    }

    void Start()
    {
        LoadData();
    }

	/// <summary>
	/// Only the flag is cleared; Stuff keeps the old text until a new load replaces it.
	/// </summary>
	public void Reset()
	{
		loaded = false;
	}

	public void Reload()
	{
		Reset();
		GC.Collect();
		LoadData();
	}

    public void Init()
    {
    }

	
	private IEnumerator GetJSONUpdate()
	{
		float elapsedTime = 0;

        TextAsset t = (TextAsset)Resources.Load("GameData/" + NAME2);

        if (t != null)
        {
            // For example, "a\r\nb" becomes "a\nb", so line splitting gives the same result
            // whatever line endings the source had.
            Stuff = t.text.Replace("\r\n", "\n");
            loaded = true;
	        yield break;
        }

		string url = Application.streamingAssetsPath + "/Data/" + NAME;

		// Loads from Normal Path
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			yield return null;

			StreamReader sr = null;
			try {
				sr = File.OpenText(url);
			}
			catch (Exception ex) {
				AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
				AS_Log.Error("Exception:" + ex.ToString());
				// An open failure exits with loaded still false and Stuff unchanged.
				yield break;
			}
			Stuff = sr.ReadToEnd().Replace("\r\n", "\n");
			sr.Close();
			sr.Dispose();
		} else {
			if (Application.platform != RuntimePlatform.Android){
				url = "file://" + url;
			}
			WWW www = new WWW(url);
			
			while (!www.isDone) {
				elapsedTime += Time.deltaTime;
				if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT) {
					break;
				}
				yield return null;
			}
			// A timeout or an error leaves loaded false and logs only at Log level, which on
			// devices prints only when logLevel is DEBUG.
			if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
				AS_Log.Log("Error or time out : " + www.error);
				yield break;
			}
			Stuff = www.text.Replace("\r\n", "\n");
		}

		loaded = true;
	}

    /// <summary>
    /// Polls Instance.loaded once per frame and finishes only when it becomes true; no work follows
    /// the wait.
    /// </summary>
    IEnumerator WaitDataAndStart()
    {
        StartCoroutine(GetJSONUpdate());

        while (true)
        {
            if( Instance.loaded)
            {
                break;
            }
            yield return null;
        }
    }

    public void LoadData()
    {
        loaded = false;
        StartCoroutine("WaitDataAndStart");
    }
}
