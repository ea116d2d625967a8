using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The start: does the engine's part of the first scene. It sets the paths, creates the scene's
/// objects with their inspector values (host/settings.json) and the table singletons, runs frames
/// until the tables report loaded.
/// </summary>
public static class GameHost
{
	public static string RepoRoot = FindRepoRoot();

	// The tables the start waits for: a table is done when loaded, or when it reports its file missing.
	static readonly (string name, Func<bool> done, Func<int> rows)[] tables = {
		("AS_CharacterTable", () => AS_CharacterTable.Instance.loaded, () => AS_CharacterTable.Instance.GetCharacterTable().Count),
		("AS_LevelTable", () => AS_LevelTable.Instance.loaded, () => Count(AS_LevelTable.Instance, "levelTable")),
		("AS_CharacterExpTable", () => AS_CharacterExpTable.Instance.loaded, () => Count(AS_CharacterExpTable.Instance, "expMap")),
		("AS_SyncRateTable", () => AS_SyncRateTable.Instance.loaded, () => Count(AS_SyncRateTable.Instance, "syncRateMap")),
		("AS_FormulaPara", () => AS_FormulaPara.Instance.loaded, () => typeof(AS_FormulaPara).GetFields().Count(f => f.FieldType == typeof(float) && (float)f.GetValue(AS_FormulaPara.Instance) != 0)),
		("AS_SkillTable", () => AS_SkillTable.Instance.loaded, () => AS_SkillTable.Instance.skillMap.Count),
		("AS_AbilityTable", () => AS_AbilityTable.Instance.loaded, () => AS_AbilityTable.Instance.abilityMap.Count),
		("AS_ActionTable", () => AS_ActionTable.Instance.loaded, () => AS_ActionTable.Instance.actionMap.Count),
		("AS_BattleBodyEffectTable", () => AS_BattleBodyEffectTable.Instance.loaded, () => AS_BattleBodyEffectTable.Instance.effectTable.Count),
		("AS_EnemyTable", () => AS_EnemyTable.Instance.loaded, () => AS_EnemyTable.Instance.enemyMap.Count),
		("AS_HitDropTable", () => AS_HitDropTable.Instance.loaded, () => AS_HitDropTable.Instance.hitDropMap.Count),
		("AS_ChainSkillFactorTable", () => AS_ChainSkillFactorTable.Instance.loaded, () => AS_ChainSkillFactorTable.Instance.chainSkillFactorMap.Count),
		("AS_TerrainStateTable", () => AS_TerrainStateTable.Instance.loaded, () => AS_TerrainStateTable.Instance.dataMap.Count),
		("AS_ItemDataDefine", () => AS_ItemDataDefine.GetInstance().loaded, () => AS_ItemDataDefine.GetInstance().itemList.Count),
		("AS_PlayerRankTable", () => AS_PlayerRankTable.Instance.loaded, () => AS_PlayerRankTable.Instance.rankTable.Count(r => r.rank > 0)),
		("AS_QuestInfoTable", () => AS_QuestInfoTable.Instance.loaded, () => AS_QuestInfoTable.Instance.questMap.Count),
		("AS_StringTable", () => AS_StringTable.Instance.loaded, () => AS_StringTable.Instance.stringMap.Count),
		("AS_LoginGiftTable", () => AS_LoginGiftTable.Instance.loaded || AS_LoginGiftTable.Instance.notExist, () => AS_LoginGiftTable.Instance.loginGift == null ? 0 : AS_LoginGiftTable.Instance.loginGift.totalDay),
		("AS_NoticeTable", () => AS_NoticeTable.Instance.loaded || AS_NoticeTable.Instance.notExist, () => AS_NoticeTable.Instance.noticeMap.Count),
		("AS_StaffTable", () => AS_StaffTable.Instance.loaded, () => string.IsNullOrEmpty(AS_StaffTable.Instance.Stuff) ? 0 : AS_StaffTable.Instance.Stuff.Split('\n').Length),
		("AS_AchievementsTable", () => AS_AchievementsTable.Instance.loaded || AS_AchievementsTable.Instance.notExist, () => AS_AchievementsTable.Instance.normal.table.Count + AS_AchievementsTable.Instance.timeLimit.table.Count + AS_AchievementsTable.Instance.achEvent.table.Count),
		("AS_GiftExchangeTable", () => AS_GiftExchangeTable.Instance.loaded, () => AS_GiftExchangeTable.Instance.dataList == null ? 0 : AS_GiftExchangeTable.Instance.dataList.Count),
		("MS_GiftExchangeTable", () => MS_GiftExchangeTable.Instance.loaded, () => MS_GiftExchangeTable.Instance.ShopList.Count),
		("AS_CharacterFullPosTable", () => AS_CharacterFullPosTable.Instance.loaded || AS_CharacterFullPosTable.Instance.notExist, () => AS_CharacterFullPosTable.Instance.PosTable.Count),
		("AS_AlchemyDefine", () => AS_AlchemyDefine.Instance.loaded, () => AS_AlchemyDefine.Instance.FormulaList == null ? 0 : AS_AlchemyDefine.Instance.FormulaList.Length),
		("AS_PointEventTableClass", () => AS_PointEventTableClass.Instance.loaded || AS_PointEventTableClass.Instance.notExist, () => AS_PointEventTableClass.Instance.CharList.Count),
		("AS_RaidEventTableClass", () => AS_RaidEventTableClass.Instance.loaded || AS_RaidEventTableClass.Instance.notExist, () => AS_RaidEventTableClass.Instance.CharList.Count),
		("AS_PatchListClass", () => AS_PatchListClass.Instance.loaded, () => AS_PatchListClass.Instance.GameDataTableLocal.Count),
		("MS_CharHeartSettingTable", () => MS_CharHeartSettingTable.Instance.loaded || MS_CharHeartSettingTable.Instance.notExist, () => MS_CharHeartSettingTable.Instance.heartExp.Count),
		("MS_CharDramaTable", () => MS_CharDramaTable.Instance.loaded || MS_CharDramaTable.Instance.notExist, () => MS_CharDramaTable.Instance.dramaMap.Count),
		("AS_BannerTable", () => AS_BannerTable.instance.loaded || AS_BannerTable.instance.notExist, () => AS_BannerTable.instance.BannerList.Count),
		("AS_EntertainBannerTable", () => AS_EntertainBannerTable.instance.loaded || AS_EntertainBannerTable.instance.notExist, () => AS_EntertainBannerTable.instance.BannerList.Count),
		("AS_GachaBannerDefine", () => AS_GachaBannerDefine.instance.loaded || AS_GachaBannerDefine.instance.notExist, () => AS_GachaBannerDefine.instance.BannerList.Count),
		("AS_ShopBannerDefine", () => AS_ShopBannerDefine.instance.loaded || AS_ShopBannerDefine.instance.notExist, () => AS_ShopBannerDefine.instance.BannerList.Count),
	};

	/// <summary>
	/// Engine.Reset(), the paths, the "Data" object with AS_ProjectSetting and AS_GlobalData set from
	/// the settings, the title screen's background and the table singletons; runs no frame.
	/// </summary>
	public static void Boot(string persistentPath)
	{
		Engine.Reset();
		Application.dataPath = Path.Combine(RepoRoot, "Assets");
		Application.streamingAssetsPath = Path.Combine(RepoRoot, "Assets", "StreamingAssets");
		Application.persistentDataPath = persistentPath;
		Directory.CreateDirectory(persistentPath);

		JsonElement settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(RepoRoot, "host", "settings.json"))).RootElement;

		// The scene's objects get their inspector values before Awake, as a scene load gives them.
		GameObject data = new GameObject { name = "Data" };
		data.SetActive(false);
		AS_ProjectSetting project = data.AddComponent<AS_ProjectSetting>();
		project.localization = Enum.Parse<AS_Localization>(settings.GetProperty("localization").GetString());
		project.server = Enum.Parse<AS_ServerType>(settings.GetProperty("server").GetString());
		AS_GlobalData global = data.AddComponent<AS_GlobalData>();
		global.debug1 = settings.GetProperty("debug1").GetString();
		global.debug2 = settings.GetProperty("debug2").GetString();
		global.debug3 = settings.GetProperty("debug3").GetString();
		global.debug4 = settings.GetProperty("debug4").GetString();
		global.e1 = settings.GetProperty("e1").GetString();
		global.e2 = settings.GetProperty("e2").GetString();
		global.m1 = settings.GetProperty("m1").GetInt32();
		global.m2 = settings.GetProperty("m2").GetInt32();
		global.m3 = settings.GetProperty("m3").GetInt32();
		data.SetActive(true);

		// The title screen's background and the item table, which the scene holds (GetInstance does not create it).
		GameObject title = new GameObject { name = "TitleBG" };
		title.AddComponent<AS_TitleBGClass>().meshTitleBG = title.AddComponent<MeshRenderer>();
		new GameObject { name = "ItemDataDefine" }.AddComponent<AS_ItemDataDefine>();
		// The banner tables too (no Instance of their own); they load their cache files in Awake.
		new GameObject { name = "BannerTable" }.AddComponent<AS_BannerTable>();
		new GameObject { name = "EntertainBannerTable" }.AddComponent<AS_EntertainBannerTable>();
		new GameObject { name = "GachaBanner" }.AddComponent<AS_GachaBannerDefine>();
		new GameObject { name = "ShopBanner" }.AddComponent<AS_ShopBannerDefine>();
		// The drama loader, which the screens reach through its static instance field.
		new GameObject { name = "DramaTable" }.AddComponent<MS_DramaTableClass>();
		// The asset bundle manager, which the screens reach through its static instance field.
		new GameObject { name = "AssetsBundleManage" }.AddComponent<AS_AssetsBundleManageClass>();
		// The gacha list, whose Start empties it: made now, not by the first list fetched a frame before.
		new GameObject { name = "GachaList" }.AddComponent<AS_GachaList>();

		// The tables: reading a table's flags goes through its Instance, which creates it; most load
		// in Start, and the ones that nothing in the tree starts load through their own LoadData.
		foreach (var table in tables)
			table.done();
		AS_AbilityTable.Instance.LoadData();
		AS_ActionTable.Instance.LoadData();
		AS_BattleBodyEffectTable.Instance.LoadData();
		AS_EnemyTable.Instance.LoadData();
		AS_PointEventTableClass.Instance.LoadData();
		AS_RaidEventTableClass.Instance.LoadData();
	}

	/// <summary>
	/// Runs frames until every table reports loaded; false when maxFrames pass first.
	/// </summary>
	public static bool RunUntilLoaded(int maxFrames = 20000)
	{
		return Engine.RunUntil(() => tables.All(t => t.done()), maxFrames);
	}

	/// <summary>
	/// Prints the player's UID and rank and each table's row count.
	/// </summary>
	public static void Report(TextWriter output)
	{
		AS_PlayerData player = AS_GlobalData.Instance.playerData;
		output.WriteLine("player UID " + player.UID + ", rank " + player.playerRank + (AS_GlobalData.Instance.loaded ? "" : " (no save loaded)"));
		foreach (var table in tables)
		{
			int rows = table.done() ? table.rows() : -1;
			output.WriteLine(table.name + ": " + (rows < 0 ? "not loaded" : rows == 1 ? "1 row" : rows + " rows"));
		}
	}

	// Rows of a table that keeps them in a private map.
	static int Count(MonoBehaviour table, string field)
	{
		return ((System.Collections.ICollection)table.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(table)).Count;
	}

	static string FindRepoRoot()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			if (File.Exists(Path.Combine(dir.FullName, "Game.csproj")))
				return dir.FullName;
		// Built into an artifacts folder outside the repository: the folder it was built from.
		return typeof(GameHost).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "RepoRoot").Value;
	}
}
