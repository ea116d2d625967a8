using UnityEngine;
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Reads one table file from the same places the tables read theirs: the downloaded bundle
/// persistentDataPath/GameData/NAME.unity3d outside the editor (or when the debug flag asks for
/// bundles), else StreamingAssets/Data/NAME.json. The text goes to done, empty when neither source
/// gave any.
/// </summary>
public class AS_DataFile
{
	public static IEnumerator Read(string name, Action<string> done)
	{
		string dataText = string.Empty;

		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor))
		{
			string url = Application.persistentDataPath + "/GameData/" + name + ".unity3d";
			if (File.Exists(url))
			{
				WWW www = new WWW("file://" + url);
				yield return www;

				if (www.assetBundle != null)
				{
					TextAsset textAsset = (TextAsset)UnityEngine.Object.Instantiate(www.assetBundle.mainAsset);
					dataText = textAsset.text;
					www.assetBundle.Unload(false);
				}
				www.Dispose();
			}
		}

		if (dataText == string.Empty)
		{
			string url = Application.streamingAssetsPath + "/Data/" + name + ".json";

			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				yield return null;

				if (File.Exists(url))
				{
					dataText = File.ReadAllText(url);
				}
				else
				{
					AS_Log.Error("ERROR: File not found:" + url);
				}
			}
			else
			{
				if (Application.platform != RuntimePlatform.Android)
				{
					url = "file://" + url;
				}

				WWW www = new WWW(url);
				float elapsedTime = 0;
				while (!www.isDone && elapsedTime < AS_Define.DEFAULT_READ_TIMEOUT)
				{
					elapsedTime += Time.deltaTime;
					yield return null;
				}

				if (www.isDone && string.IsNullOrEmpty(www.error))
				{
					dataText = www.text;
				}
				else
				{
					AS_Log.Error(string.Format("www fail!\n{0}", www.error));
				}
			}
		}

		done(dataText);
	}
}
