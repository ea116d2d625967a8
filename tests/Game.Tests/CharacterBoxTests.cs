using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The character box screens, each driven from the handler that tk2d or the list calls: the tiles
// of a list (SetInfo, ButtonDown/ButtonUp/ButtonClick), the detail card, the heart items, the sort
// menu and the lock upload. Tables load from Assets/; the game server stand-in runs on a loopback
// port that the save's debugServerPath names. Prefabs are not in the tree: where a screen needs
// its inspector references, the test sets them on the blank placeholder prefab as the editor would.
public class CharacterBoxTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "CharacterBoxTests-" + Guid.NewGuid().ToString("N"));
	readonly string replies;
	readonly GameServer server;
	AS_GlobalData g;

	public CharacterBoxTests()
	{
		replies = Path.Combine(dir, "replies");
		Directory.CreateDirectory(replies);
		server = GameServer.Start(0, replies);
		server.Log = TextWriter.Null;
		Boot();
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	void Boot()
	{
		Engine.Reset();
		string root = RepoRoot();
		Application.dataPath = Path.Combine(root, "Assets");
		Application.streamingAssetsPath = Path.Combine(root, "Assets", "StreamingAssets");
		string save = Path.Combine(dir, "save");
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		File.WriteAllText(save + "/AS_SaveData.dat", "{\"debugServerPath\": \"http://127.0.0.1:" + server.Port + "/asserver\"}");
		File.WriteAllText(save + "/AS_BaseData.dat", "{\"UID\": 1234, \"creationTime\": 1600000000, \"checksum\": 4321}");

		GameObject data = new GameObject();
		data.name = "Data";
		data.AddComponent<AS_ProjectSetting>();
		g = data.AddComponent<AS_GlobalData>();
		g.debug1 = g.debug3 = "SaveKeyForTheClientTests32Bytes.";
		g.debug2 = g.debug4 = "SaveIVForTests16";
		using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(GameServer.DefaultSettingsPath)))
		{
			AS_Client.tag1 = settings.RootElement.GetProperty("e1").GetString();
			AS_Client.tag2 = settings.RootElement.GetProperty("e2").GetString();
		}
		g.Load();

		// The table singletons and the scene's icon loader, as the first scene holds them.
		new GameObject().AddComponent<AS_AssetsBundleManageClass>();
		AS_PointEventTableClass points = AS_PointEventTableClass.Instance;
		AS_RaidEventTableClass raids = AS_RaidEventTableClass.Instance;
		Assert.True(Engine.RunUntil(() => AS_CharacterTable.Instance.loaded && AS_LevelTable.Instance.loaded
			&& AS_StringTable.Instance.loaded && AS_SkillTable.Instance.loaded && AS_CharacterExpTable.Instance.loaded
			&& MS_CharHeartSettingTable.Instance.loaded && AS_CharacterFullPosTable.Instance.loaded));
	}

	// The folder holding Game.csproj: this file is in tests/Game.Tests/ under it.
	static string RepoRoot([CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
	}

	void Reply(string endpoint, string text)
	{
		File.WriteAllText(Path.Combine(replies, endpoint + ".json"), text);
	}

	List<JsonElement> Received(string endpoint)
	{
		lock (server.Received)
			return server.Received.Where(r => r.Key == endpoint).Select(r => JsonDocument.Parse(r.Value).RootElement.Clone()).ToList();
	}

	// What tk2dUIItem's SendMessage does: calls the named handler, private or not.
	static void Send(object target, string method)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
	}

	AS_CharData Own(int uid, int id, int level)
	{
		AS_CharData c = new AS_CharData { UID = uid, ID = id, level = level, skillLevel = 1 };
		g.StoreNewCharacter(c);
		return c;
	}

	// The main character list from its placeholder prefab, its tiles copies of the child "Box".
	AS_CharacterListMainClass OpenList()
	{
		GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIPrefabs/CharListLayer", typeof(GameObject)));
		AS_CharacterListMainClass list = obj.GetComponent<AS_CharacterListMainClass>();
		list.DummyBox = obj.transform.Find("ScrollableArea/Content/Box").gameObject;
		list.DummyBox.SetActive(false);
		Engine.RunFrames(1);
		return list;
	}

	static AS_CharacterBoxButtonClass Tile(AS_CharacterListBaseClass list, int uid)
	{
		return list.BoxList.Single(b => b.charUID == uid && b.gameObject.activeSelf);
	}

	// The overlay the tile made from the prefab CharBox/<name>.
	static GameObject Overlay(AS_CharacterBoxButtonClass tile, string name)
	{
		return tile.ButtonGraphic.transform.Find(name + "(Clone)").gameObject;
	}

	static AS_CharStatusClass Hold(AS_CharacterBoxButtonClass tile)
	{
		tile.ButtonDown();
		Engine.RunFrames(20);
		tile.ButtonUp();
		return AS_CharStatusClass.instance;
	}

	static string Text(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		TextMesh tm = t.GetComponent<TextMesh>();
		return tm != null && tm.text != string.Empty ? tm.text : t.GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void TileShowsLevelElementLockAndTheStatOfTheSort()
	{
		Own(11, 1, 2);
		Own(12, 2, 10);
		g.charLockData.Add(11);
		AS_CharacterListMainClass list = OpenList();

		AS_CharacterBoxButtonClass tile = Tile(list, 11);
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(1);
		Assert.Equal(AS_Define.ParseElement(def.element1, def.spCard), tile.ButtonGraphic.transform.Find("Element").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("2", Overlay(tile, "Info_Level").GetComponent<tk2dTextMesh>().text);
		Assert.True(tile.GetLockIcon());
		Assert.False(Tile(list, 12).GetLockIcon());
		// Char 2 is at its maximum level: a red MAX.
		tk2dTextMesh max = Overlay(Tile(list, 12), "Info_Level").GetComponent<tk2dTextMesh>();
		Assert.Equal("MAX", max.text);
		Assert.Equal(0.25f, max.color.g);

		g.charSortType = AS_Define.SORT_ATK;
		list.UpdateCharListBySort();
		tile = Tile(list, 11);
		Assert.Equal(AS_LevelTable.Instance.GetLevelTable(1).stat[2].ATK.ToString(), Overlay(tile, "Info_Atk").GetComponent<tk2dTextMesh>().text);
		Assert.False(Overlay(tile, "Info_Level").activeSelf);
	}

	[Fact]
	public void HoldOpensTheDetailCardWithTheCharactersStatsAndSkills()
	{
		Own(11, 1, 2);
		AS_CharacterListMainClass list = OpenList();
		AS_CharacterBoxButtonClass tile = Tile(list, 11);

		// A press let go before 0.5 s is no hold.
		tile.ButtonDown();
		Engine.RunFrames(5);
		tile.ButtonUp();
		Engine.RunFrames(20);
		Assert.True(AS_CharStatusClass.instance == null);

		AS_CharStatusClass card = Hold(tile);

		Assert.NotNull(card);
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(1);
		AS_LevelStat stat = AS_LevelTable.Instance.GetLevelTable(1).stat[2];
		GameObject layer = card.CharStatusLayer;
		Assert.Equal(ST.s(600001), Text(layer, "Header/Name"));
		Assert.Equal("No. 001", Text(layer, "Header/No"));
		Assert.Equal(def.cost.ToString(), Text(layer, "Header/Cost"));
		Assert.Equal("2/" + def.maxLevel, Text(layer, "Status/Level"));
		Assert.Equal(stat.HP + "\n" + stat.ATK + "\n" + stat.DEF + "\n" + stat.HEL, Text(layer, "Status/Value"));
		Assert.Equal("Lv.1/" + def.maxSkillLevel + " " + def.SP.ToString().PadLeft(5), Text(layer, "Skill/SkillLevel"));
		Assert.Equal(ST.s(1000000 + def.skill), layer.transform.Find("Skill/SkillName").GetComponent<TextMesh>().text);
		Assert.Equal(ST.s(300000 + def.leaderSkill), layer.transform.Find("Skill/LeaderSkillName").GetComponent<TextMesh>().text);
		Assert.True(layer.transform.Find("Status/LockButton").gameObject.activeSelf);

		// While the card is open a tap on a tile selects nothing.
		tile.ButtonClick();
		Assert.Equal(0, list.SelectedID);
	}

	[Fact]
	public void LockAndUnlockOnTheCardReachTheServerWhenTheListCloses()
	{
		Own(11, 1, 2);
		Reply("as_update_char_lock_list", "{\"result\": 1}");
		AS_CharacterListMainClass list = OpenList();
		AS_CharStatusClass card = Hold(Tile(list, 11));

		Send(card, "LockButton");

		Assert.True(g.GetLockChar(11));
		Assert.True(Tile(list, 11).GetLockIcon());
		Assert.Equal("Icon_Lock", card.CharStatusLayer.transform.Find("Status/LockButton/ButtonGraphic").GetComponent<tk2dSprite>().CurrentSprite.name);

		UnityEngine.Object.Destroy(list.gameObject);
		Assert.True(Engine.RunUntil(() => g.charLockDirty.Count == 0, 600));
		Assert.Equal(11, Received("as_update_char_lock_list").Single().GetProperty("lockList")[0].GetInt32());

		Send(card, "LockButton");
		Assert.False(g.GetLockChar(11));
		AS_CharLockUploadClass.UpdateLoad();
		Assert.True(Engine.RunUntil(() => g.charUnlockDirty.Count == 0, 600));
		JsonElement sent = Received("as_update_char_lock_list").Last();
		Assert.Equal(11, sent.GetProperty("unlockList")[0].GetInt32());
		Assert.Equal(0, sent.GetProperty("lockList").GetArrayLength());
	}

	[Fact]
	public void LockUploadRetriesThreeTimesThenKeepsTheChanges()
	{
		Own(11, 1, 2);
		Reply("as_update_char_lock_list", "not json");
		g.LockChar(11);

		AS_CharLockUploadClass.UpdateLoad();
		Assert.True(Engine.RunUntil(() => GameObject.FindObjectOfType(typeof(AS_CharLockUploadClass)) == null, 2000));

		Assert.Equal(4, Received("as_update_char_lock_list").Count);
		Assert.Equal(new[] { 11 }, g.charLockDirty);
	}
}
