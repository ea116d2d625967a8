/*
 * Boots the game host on a new temporary folder for each test and checks what AS_GlobalData holds
 * once the first scene has loaded. Each test starts from one of three states: no save, a
 * hand-written plain JSON save with its base file, or an unreadable save. It then calls
 * Engine.Quit or Engine.Pause and reads the save and backup files back from disk. Dispose resets
 * the engine so later tests boot from scratch.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start: the host's first scene, and AS_GlobalData loading, saving and backing up the save.
public class StartTests : IDisposable
{
	const string PlainSave = @"{
		""name"": ""Tester"", ""rank"": 12, ""money"": 500, ""partyTeamLimit"": 3, ""curParty"": 1,
		""party"": [ { ""charLeader"": 0, ""charUID"": [ 11, 0, 0, 0, 0, 0, 0, 0, 0 ] },
		             { ""charLeader"": 1, ""friendSlot"": 7, ""charUID"": [ 0, 11, 12, 0, 0, 0, 0, 0, 0 ] },
		             { ""charUID"": [ 12 ] }, { ""charUID"": [ 13 ] } ],
		""char"": [ { ""UID"": 11, ""ID"": 101, ""level"": 5 }, { ""UID"": 12, ""ID"": 102, ""level"": 1 } ],
		""item"": [ { ""itemID"": 3, ""count"": 7 } ],
		""friend"": [ { ""UID"": 77, ""name"": ""Pal"" } ],
		""debugServerPath"": ""http://127.0.0.1:5123/asserver""
	}";

	/// <summary>
	/// A new GUID for each test instance keeps separate runs from sharing save files.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));

	string SavePath { get { return Path.Combine(dir, "AS_SaveData.dat"); } }
	string BackupPath { get { return Path.Combine(dir, "AS_SaveDataBackup.dat"); } }

	public void Dispose()
	{
		// Engine state is reset so each test boots the host from scratch. The recursive delete
		// also removes the data folders that the boot created.
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	AS_GlobalData Start()
	{
		GameHost.Boot(dir);
		// Runs at most 300 frames. The bool result is ignored here; the callers' asserts on the
		// returned data show whether loading finished.
		GameHost.RunUntilLoaded(300);
		return AS_GlobalData.Instance;
	}

	void WriteHandWrittenSave()
	{
		Directory.CreateDirectory(dir);
		// The player's UID comes from this base file, not from the save, which is why 1234 is
		// asserted below.
		File.WriteAllText(Path.Combine(dir, "AS_BaseData.dat"), @"{ ""UID"": 1234, ""creationTime"": 1500000000 }");
		File.WriteAllText(SavePath, PlainSave);
	}

	static void AssertHandWrittenSave(AS_GlobalData data)
	{
		Assert.True(data.loaded);
		Assert.True(data.baseLoaded);
		Assert.Equal(1234, data.playerData.UID);
		Assert.Equal("Tester", data.playerData.playerName);
		Assert.Equal(12, data.playerData.playerRank);
		Assert.Equal(500, data.playerData.playerMoney);
		// The party list is as long as the player's team limit: the fourth party is dropped.
		Assert.Equal(3, data.partyData.Count);
		Assert.Equal(1, data.curParty);
		Assert.Equal(new[] { 0, 11, 12, 0, 0, 0, 0, 0, 0 }, data.partyData[1].charUID);
		Assert.Equal(7, data.partyData[1].friendSlot);
		Assert.Equal(12, data.partyData[2].charUID[0]);
		Assert.Equal(2, data.charData.Count);
		Assert.Equal(101, data.FindCharByUID(11).ID);
		Assert.Equal(7, data.GetItemData(3).count);
		Assert.True(data.CheckFriend(77));
		Assert.Equal("http://127.0.0.1:5123/asserver", data.debugServerPath);
		// When the save has a debug server path, serverPath takes that value instead of the
		// default asserted in the first-start test.
		Assert.Equal(data.debugServerPath, data.serverPath);
	}

	[Fact]
	public void FirstStartWithNoSaveGivesFreshDataAndMakesTheDataFolders()
	{
		// Console.Error is captured so the log can be searched for table load errors. It is
		// restored before any assert, so a failing assert does not leave it redirected.
		TextWriter stderr = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		GameHost.Boot(dir);
		bool loaded = GameHost.RunUntilLoaded();
		Console.SetError(stderr);
		Assert.True(loaded);
		AS_GlobalData data = AS_GlobalData.Instance;
		// The shipped data holds every skill file that the skill table reads.
		Assert.DoesNotContain("AS_Skill", log.ToString());

		Assert.False(data.loaded);
		Assert.Equal(0, data.playerData.UID);
		// With nothing loaded, the party list falls back to MAX_PARTY_DEFAULT entries.
		Assert.Equal(AS_Define.MAX_PARTY_DEFAULT, data.partyData.Count);
		Assert.Equal("http://lb.example/asserver", data.serverPath);
		Assert.Equal(data.e1, AS_Client.tag1);
		Assert.True(data.started);
		foreach (string folder in new[] { "Data", "Image", "CharFull", "GameData", "Voice", "Drama" })
			Assert.True(Directory.Exists(Path.Combine(dir, folder)), folder);

		// Nothing was loaded, so quitting saves nothing.
		Engine.Quit();
		Assert.False(File.Exists(SavePath));
	}

	[Fact]
	public void AHandWrittenPlainJsonSaveStartsAndQuitWritesItEncryptedWithABackupThatTheNextStartReadsBack()
	{
		WriteHandWrittenSave();
		AssertHandWrittenSave(Start());

		Engine.Quit();

		// Quitting writes the save encrypted: the test expects Parse to give null for it and the
		// player's name not to appear in clear text.
		string saved = File.ReadAllText(SavePath);
		Assert.Null(Boomlagoon.JSON.JSONObject.Parse(saved));
		Assert.DoesNotContain("Tester", saved);
		// The backup is the save file as it stood before this quit, here the plain JSON the test
		// wrote.
		Assert.Equal(PlainSave, File.ReadAllText(BackupPath));
		Assert.Null(Boomlagoon.JSON.JSONObject.Parse(File.ReadAllText(Path.Combine(dir, "AS_BaseData.dat"))));

		// The second start reads the encrypted save back to the same values the plain one gave.
		AssertHandWrittenSave(Start());
		Engine.Quit();
		// After the second quit, the backup holds the encrypted file written by the first quit.
		Assert.Equal(saved, File.ReadAllText(BackupPath));
	}

	[Fact]
	public void ASaveThatIsNeitherJsonNorDecryptableIsNotLoadedAndStaysAsItIs()
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(SavePath, "this is not a save");

		AS_GlobalData data = Start();

		Assert.False(data.loaded);
		Assert.Equal(0, data.playerData.UID);
		Assert.Equal(AS_Define.MAX_PARTY_DEFAULT, data.partyData.Count);
		Engine.Quit();
		// A save that could not be loaded is not overwritten, yet quitting still copies it
		// unchanged to the backup.
		Assert.Equal("this is not a save", File.ReadAllText(SavePath));
		Assert.Equal("this is not a save", File.ReadAllText(BackupPath));
	}

	[Fact]
	public void PausingSavesAndResumingDoesNot()
	{
		WriteHandWrittenSave();
		Start();

		// Pause(false) resumes and leaves the save untouched. Pause(true) backs up the old save
		// and writes a new one over it.
		Engine.Pause(false);
		Assert.Equal(PlainSave, File.ReadAllText(SavePath));

		Engine.Pause(true);
		Assert.Equal(PlainSave, File.ReadAllText(BackupPath));
		Assert.NotEqual(PlainSave, File.ReadAllText(SavePath));
	}
}
