using System;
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

	public void DownLoad(List<string> fileList)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
