using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Downloads missing data files; isBuildList turns true once the list of files to fetch is known,
/// then downLoadCount counts up to downLoadTotal.
/// </summary>
public class MS_DownLoadPatchClass : MonoBehaviour {

	public bool isBuildList = false;
	public int downLoadCount = 0;
	public int downLoadTotal = 0;

	/// <summary>
	/// Fetches each file (a path such as "CharFull/Mon_0001_n") that is not yet at
	/// persistentDataPath/file.unity3d from patchPath/file.unity3d. A failed fetch is counted too, so
	/// a waiter goes on and finds the file missing.
	/// </summary>
	public void DownLoad(List<string> fileList)
	{
		isBuildList = false;
		downLoadCount = 0;
		downLoadTotal = 0;
		StartCoroutine(coDownLoad(fileList));
	}

	IEnumerator coDownLoad(List<string> fileList)
	{
		List<string> list = fileList.FindAll(x => !File.Exists(LocalPath(x)));
		downLoadTotal = list.Count;
		isBuildList = true;

		foreach (string file in list)
		{
			WWW www = new WWW(AS_GlobalData.Instance.patchPath + "/" + file + ".unity3d");
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				string path = LocalPath(file);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);
			}
			else
			{
				AS_Log.Error("DownLoad fail : " + file + " " + www.error);
			}
			www.Dispose();
			downLoadCount++;
		}
	}

	static string LocalPath(string file)
	{
		return Application.persistentDataPath + "/" + file + ".unity3d";
	}
}
