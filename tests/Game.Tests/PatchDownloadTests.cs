using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// MS_DownLoadPatchClass as the detail card uses it: the files a screen needs, fetched from patchPath
// (here a local folder) into the device's data folder unless already there.
public class PatchDownloadTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "PatchDownloadTests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	[Fact]
	public void MissingFilesAreFetchedHeldOnesKeptAndAFailedFetchStillCounted()
	{
		Directory.CreateDirectory(dir + "/cdn/CharFull");
		Directory.CreateDirectory(dir + "/device/CharFull");
		File.WriteAllText(dir + "/cdn/CharFull/Mon_0001_n.unity3d", "new");
		File.WriteAllText(dir + "/device/CharFull/Mon_0002_n.unity3d", "held");
		GameHost.Boot(dir + "/device");
		GameHost.RunUntilLoaded(300);
		AS_GlobalData.Instance.patchPath = "file://" + dir + "/cdn";
		MS_DownLoadPatchClass downloader = new GameObject().AddComponent<MS_DownLoadPatchClass>();

		downloader.DownLoad(new List<string> { "CharFull/Mon_0001_n", "CharFull/Mon_0002_n", "CharFull/Mon_0003_n" });
		Assert.True(Engine.RunUntil(() => downloader.isBuildList && downloader.downLoadCount == downloader.downLoadTotal, 100));

		Assert.Equal(2, downloader.downLoadTotal);
		Assert.Equal("new", File.ReadAllText(dir + "/device/CharFull/Mon_0001_n.unity3d"));
		Assert.Equal("held", File.ReadAllText(dir + "/device/CharFull/Mon_0002_n.unity3d"));
		Assert.False(File.Exists(dir + "/device/CharFull/Mon_0003_n.unity3d"));
	}
}
