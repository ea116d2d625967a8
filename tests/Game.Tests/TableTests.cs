/*
 * Checks that each data table the host loads at startup fills in and answers lookups, including
 * what a lookup returns for an id missing from the data. The theory runs once per job name from
 * Jobs. Each case boots the host, sometimes after writing server-style cache files into the
 * persistent folder, and sets a ready predicate and a check action. The shared tail runs engine
 * frames until the predicate holds, then calls the check. Two further tests cover tables whose
 * files are missing and the upgrade sums that combine formula parameters with character data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class TableTests : IDisposable
{
	/// <summary>
	/// Per-instance temporary folder used as the persistent data path. Dispose deletes it after
	/// resetting the engine.
	/// </summary>
	readonly string persistent = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(persistent, true);
	}

	// The start as the host makes it, with the cache files that server replies would have
	// written put in first; no frame run yet.
	void Boot(Dictionary<string, string> cacheFiles = null)
	{
		// The Data folder is made first because several cache file keys sit under Data/, and
		// File.WriteAllText does not create missing folders.
		Directory.CreateDirectory(Path.Combine(persistent, "Data"));
		if (cacheFiles != null)
			foreach (KeyValuePair<string, string> file in cacheFiles)
				File.WriteAllText(Path.Combine(persistent, file.Key), file.Value);
		// Boot sets up the host but runs no frame, so callers can still change global state or
		// asset paths before any table loads.
		GameHost.Boot(persistent);
	}

	const string Banner = "[ { \"type\": 1, \"title\": \"Banner 1\", \"value\": 3 } ]";

	/// <summary>
	/// xUnit's MemberData needs a static source of object arrays, one array per theory run, each
	/// holding the job name.
	/// </summary>
	public static IEnumerable<object[]> Jobs()
	{
		foreach (string job in new[] { "character", "skill", "level", "enemy", "action", "bodyEffect", "chainSkill", "terrain",
			"ability", "item", "playerRank", "hitDrop", "quest", "string", "loginGift", "banner", "entertainBanner", "gachaBanner",
			"shopBanner", "notice", "staff", "achievements", "giftExchange", "fullPos", "alchemy", "pointEvent", "raidEvent", "patchList",
			"expTable", "syncRate" })
			yield return new object[] { job };
	}

	[Theory]
	[MemberData(nameof(Jobs))]
	public void TableLoadsFromTheStartAndLooksUpARowById(string job)
	{
		// Every case assigns both delegates, and the default case throws. So both are definitely
		// assigned by the time the shared tail uses them.
		Func<bool> ready;
		Action check;
		switch (job)
		{
		case "character":
			Boot();
			ready = () => AS_CharacterTable.Instance.loaded;
			check = () => {
				AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(1);
				Assert.Equal("Char 1", def.name);
				Assert.Equal(AS_Element.ELE_FIRE, def.element1);
				Assert.Equal(AS_UnitType.BALANCE, def.type1);
				Assert.Equal(new[] { 1 }, def.abilityList);
				Assert.Equal("Voice0001", def.Voice.Appear[0]);
				Assert.Equal("Effect02Prefab", def.GetEffectFile(1));
				Assert.Equal(5, AS_CharacterTable.Instance.GetCharacterTable().Count);
				// Character 2 resolves its full picture alias to character 1, while character 1001
				// resolves to itself.
				Assert.Equal(1, AS_CharacterTable.Instance.ResolveCharFullPicAlias(AS_CharacterTable.Instance.GetCharDefine(2)));
				Assert.Equal(1001, AS_CharacterTable.Instance.ResolveCharFullPicAlias(AS_CharacterTable.Instance.GetCharDefine(1001)));
				// An unknown character id gives null. The skill, terrain and ability tables below
				// instead give an empty define with ID 0.
				Assert.Null(AS_CharacterTable.Instance.GetCharDefine(99));
			};
			break;
		case "skill":
			Boot();
			ready = () => AS_SkillTable.Instance.loaded;
			check = () => {
				AS_SkillDefine skill = AS_SkillTable.Instance.GetSkillDefine(1);
				Assert.Equal(AS_SkillType.ATTACK, skill.skillType);
				Assert.Equal(2f, skill.damageOverride.values["Element"]);
				Assert.Equal(0, AS_SkillTable.Instance.GetSkillDefine(99).ID);
			};
			break;
		case "level":
			Boot();
			ready = () => AS_LevelTable.Instance.loaded;
			check = () => {
				// A level row is picked by table id and then by index. An unknown id still yields
				// a row whose entry at index 2 has HP 0.
				Assert.Equal(110, AS_LevelTable.Instance.GetLevelTable(1).stat[2].HP);
				Assert.Equal(0, AS_LevelTable.Instance.GetLevelTable(99).stat[2].HP);
			};
			break;
		case "enemy":
			Boot();
			ready = () => AS_EnemyTable.Instance.loaded;
			check = () => {
				// Enemies are looked up by id and level together, so 1001 at level 2 is found
				// while 1001 at level 3 is not.
				AS_EnemyDefine enemy = AS_EnemyTable.Instance.GetEnemyDefine(1001, 2);
				Assert.Equal(350, enemy.hp);
				Assert.Equal(1001, enemy.deadDrop.eggID);
				Assert.Equal(5, AS_EnemyTable.Instance.GetEnemyDefine(1003, 5).level);
				Assert.Null(AS_EnemyTable.Instance.GetEnemyDefine(1001, 3));
			};
			break;
		case "action":
			Boot();
			ready = () => AS_ActionTable.Instance.loaded;
			check = () => {
				AS_ActionDefine action = AS_ActionTable.Instance.GetAction(1, 1);
				Assert.Equal(2, action.hit.Count);
				Assert.Equal(10, action.hit[1].frame);
				// The total ratio is compared to three decimal places to allow for float rounding.
				Assert.Equal(1f, action.totalRatio, 3);
				Assert.Null(AS_ActionTable.Instance.GetAction(1, 2));
			};
			break;
		case "bodyEffect":
			Boot();
			ready = () => AS_BattleBodyEffectTable.Instance.loaded;
			check = () => {
				AS_BattleBodyEffectList list = AS_BattleBodyEffectTable.Instance.GetEffectTable(1);
				Assert.Equal("Body01", list.dataList[0].particleName);
				Assert.Equal(0.5f, list.dataList[0].posY);
				Assert.Equal("Effect02Prefab", list.GetEffectFile(1));
				Assert.Equal("Body00", AS_BattleBodyEffectTable.Instance.GetEffectTable(0).dataList[0].particleName);
				// After LoadData's Reset an unknown id still gives the shared empty list.
				Assert.Empty(AS_BattleBodyEffectTable.Instance.GetEffectTable(99).dataList);
			};
			break;
		case "chainSkill":
			Boot();
			ready = () => AS_ChainSkillFactorTable.Instance.loaded;
			check = () => {
				Assert.Equal(1.25f, AS_ChainSkillFactorTable.Instance.GetChainSkillFactor(1).damageUp[2]);
				// An unknown id gives a factor whose damageUp list is empty, not a null factor.
				Assert.Empty(AS_ChainSkillFactorTable.Instance.GetChainSkillFactor(99).damageUp);
			};
			break;
		case "terrain":
			Boot();
			ready = () => AS_TerrainStateTable.Instance.loaded;
			check = () => {
				AS_TerrainStateDefine state = AS_TerrainStateTable.Instance.Find(1);
				Assert.Equal("Terrain01", state.effectFile);
				Assert.True(state.InResistCharList(1001));
				Assert.True(state.HaveModifier());
				Assert.Equal(0, AS_TerrainStateTable.Instance.Find(99).ID);
			};
			break;
		case "ability":
			Boot();
			ready = () => AS_AbilityTable.Instance.loaded;
			check = () => {
				AS_AbilityDefine ability = AS_AbilityTable.Instance.GetAbilityDefine(1);
				Assert.Equal(AS_AbilityApplyType.ATTACK, ability.applyType);
				Assert.Equal(2f, ability.damageOverride.values["power"]);
				Assert.Equal(0, AS_AbilityTable.Instance.GetAbilityDefine(99).ID);
			};
			break;
		case "item":
			Boot();
			ready = () => AS_ItemDataDefine.GetInstance().loaded;
			check = () => {
				Assert.Equal("Item 1", AS_ItemDataDefine.GetInstance().Find(1).name);
				Assert.Null(AS_ItemDataDefine.GetInstance().Find(99));
			};
			break;
		case "playerRank":
			Boot();
			ready = () => AS_PlayerRankTable.Instance.loaded;
			check = () => {
				Assert.Equal(22, AS_PlayerRankTable.Instance.rankTable[2].cost);
				Assert.Equal(150, AS_PlayerRankTable.Instance.GetNextRankExp(2));
				// At the top rank there is no next rank, so the experience needed is 0.
				Assert.Equal(0, AS_PlayerRankTable.Instance.GetNextRankExp(AS_Define.MAX_PLAYER_RANK));
			};
			break;
		case "hitDrop":
			Boot();
			ready = () => AS_HitDropTable.Instance.loaded;
			check = () => {
				Assert.Equal(17f, AS_HitDropTable.Instance.GetHitDropDefine(1).totalRate);
				Assert.Equal(2, AS_HitDropTable.Instance.GetHitDropDefine(1).skillStoneMax);
				Assert.Equal(0f, AS_HitDropTable.Instance.GetHitDropDefine(99).totalRate);
			};
			break;
		case "quest":
			Boot();
			ready = () => AS_QuestInfoTable.Instance.loaded;
			check = () => {
				Assert.Equal("Quest 1", AS_QuestInfoTable.Instance.questMap[1].name);
				Assert.False(AS_QuestInfoTable.Instance.questMap.ContainsKey(99));
			};
			break;
		case "string":
			Boot();
			ready = () => AS_StringTable.Instance.loaded;
			check = () => {
				// The string at 600000 + 1 is the same "Char 1" that the character case reads as
				// the name of character 1.
				Assert.Equal("Char 1", ST.s(600000 + 1));
				Assert.Equal("Text 421", ST.sys(421));
				// A missing string id gives the empty string, not null.
				Assert.Equal(string.Empty, ST.s(99));
			};
			break;
		case "loginGift":
			// Each day of the month is a key in the gift object. Day 1 carries a money amount and
			// day 2 a count; day 3 is absent, so its slot comes back null.
			Boot(new Dictionary<string, string> { { "Data/AS_LoginGiftTable.json",
				"{ \"md5\": \"m1\", \"loginGift\": [ { \"year\": 2026, \"month\": 12, \"1\": { \"m\": 100 }, \"2\": { \"s\": 1, \"count\": 2 } } ] }" } });
			ready = () => AS_LoginGiftTable.Instance.loaded;
			check = () => {
				AS_LoginGift gift = AS_LoginGiftTable.Instance.loginGift;
				Assert.Equal(12, gift.month);
				Assert.Equal(AS_LoginGiftType.MONEY, gift.gift[1].type);
				Assert.Equal(100, gift.gift[1].number);
				Assert.Equal(2, gift.gift[2].count);
				Assert.Null(gift.gift[3]);
			};
			break;
		case "banner":
			// The banner tables read the same list, each under its own key: Banner, Gacha or Shop.
			Boot(new Dictionary<string, string> { { "Data/AS_BannerDefine.json", "{ \"Banner\": " + Banner + " }" } });
			ready = () => AS_BannerTable.instance.loaded;
			check = () => Assert.Equal("Banner 1", AS_BannerTable.instance.BannerList[0].title);
			break;
		case "entertainBanner":
			Boot(new Dictionary<string, string> { { "Data/AS_EntertainBannerDefine.json", "{ \"Banner\": " + Banner + " }" } });
			ready = () => AS_EntertainBannerTable.instance.loaded;
			check = () => Assert.Equal("Banner 1", AS_EntertainBannerTable.instance.BannerList[0].title);
			break;
		case "gachaBanner":
			Boot(new Dictionary<string, string> { { "Data/AS_GachaBannerDefine.json", "{ \"Gacha\": " + Banner + " }" } });
			ready = () => AS_GachaBannerDefine.instance.loaded;
			check = () => Assert.Equal("Banner 1", AS_GachaBannerDefine.instance.BannerList[0].title);
			break;
		case "shopBanner":
			Boot(new Dictionary<string, string> { { "Data/AS_ShopBannerDefine.json", "{ \"Shop\": " + Banner + " }" } });
			ready = () => AS_ShopBannerDefine.instance.loaded;
			check = () => Assert.Equal("Banner 1", AS_ShopBannerDefine.instance.BannerList[0].title);
			break;
		case "notice":
			Boot(new Dictionary<string, string> { { "Data/AS_NoticeTable.json", "{ \"notice\": [ { \"id\": 1, \"title\": \"Notice 1\" } ] }" } });
			ready = () => AS_NoticeTable.Instance.loaded;
			check = () => Assert.Equal("Notice 1", AS_NoticeTable.Instance.noticeMap.Find(n => n.ID == 1).title);
			break;
		case "staff":
			Boot();
			ready = () => AS_StaffTable.Instance.loaded;
			// The staff text is the rows joined with a newline after each one, the last included.
			check = () => Assert.Equal("Staff\nName 1\nName 2\n", AS_StaffTable.Instance.Stuff);
			break;
		case "achievements":
			Boot();
			ready = () => AS_AchievementsTable.Instance.loaded;
			check = () => {
				AS_AchievementsTable table = AS_AchievementsTable.Instance;
				Assert.False(table.notExist);
				Assert.Equal("Log in 1 day", table.GetAchievement(10000001, 0).text);
				Assert.Equal(1, table.GetAchievement(10000002, 0).freeGacha);
				Assert.Equal(AS_AchievementType.GIFT_EXCHANGE, table.GetAchievement(10000002, 0).type);
				Assert.Equal(1, table.GetAchievement(20000001, 1).cdID[0]);
				Assert.True(table.GetAchievement(30000001, 1).random);
				Assert.True(table.GetAchievement(30000001, 1).bingo);
				// Achievements are looked up by id and a second index, and 10000001 is only found
				// at index 0.
				Assert.Null(table.GetAchievement(10000001, 1));
			};
			break;
		case "giftExchange":
			Boot();
			// The two gift exchange tables load separately, so this case waits for both.
			ready = () => AS_GiftExchangeTable.Instance.loaded && MS_GiftExchangeTable.Instance.loaded;
			check = () => {
				Assert.Equal(100, AS_GiftExchangeTable.Instance.dataList.Find(g => g.id == 1).money);
				Assert.Equal(5, AS_GiftExchangeTable.Instance.charList[1]);
				MS_GiftExchangeTable table = MS_GiftExchangeTable.Instance;
				Assert.Equal(2, table.PVPID);
				Assert.Equal(3, table.GuildID);
				MS_GiftExchangeDefine shop = table.ShopList.Find(x => x.id == 1);
				Assert.True(shop.money && shop.canReset);
				Assert.Equal(new[] { 10, 20 }, shop.resetPrice);
				Assert.Equal(200, shop.goodsList.Find(x => x.id == 2).money);
				Assert.True(table.ShopList.Find(x => x.id == 2).exchangePoint);
				Assert.Null(table.ShopList.Find(x => x.id == 99));
			};
			break;
		case "fullPos":
			Boot();
			ready = () => AS_CharacterFullPosTable.Instance.loaded;
			check = () => {
				AS_CharPosDefine pos = AS_CharacterFullPosTable.Instance.PosTable[1];
				Assert.Equal(0.5f, pos.Pos.y);
				Assert.True(pos.ShadowEnable);
				Assert.False(AS_CharacterFullPosTable.Instance.PosTable.ContainsKey(99));
			};
			break;
		case "alchemy":
			Boot();
			ready = () => AS_AlchemyDefine.Instance.loaded;
			check = () => {
				Assert.Equal(3, AS_AlchemyDefine.Instance.Find(1).input[0].count);
				Assert.Equal(0, AS_AlchemyDefine.Instance.Find(99).id);
			};
			break;
		case "pointEvent":
			Boot();
			// The point event table reads which event to load from AS_GlobalData, so the id is set
			// before LoadData is called.
			AS_GlobalData.Instance.pointEventID = 1;
			AS_PointEventTableClass.Instance.LoadData();
			// The string table is also awaited because the check resolves condition strings
			// through ST.
			ready = () => AS_PointEventTableClass.Instance.loaded && AS_StringTable.Instance.loaded;
			check = () => {
				Assert.False(AS_PointEventTableClass.Instance.notExist);
				Assert.Equal("Text 31", ST.s(AS_PointEventTableClass.Instance.GiftList[0].ConditionString));
				Assert.Equal("Text 421", ST.s(AS_PointEventTableClass.Instance.GiftRankList[0].ConditionString));
				Assert.Equal("EventBG1", AS_PointEventTableClass.Instance.EventBG);
				Assert.Equal(1.5f, AS_PointEventTableClass.Instance.CharList[1]);
				Assert.Equal(10, AS_PointEventTableClass.Instance.GiftRankList[0].RangeEnd);
				// Reloading for event 2 still finishes loading, but it sets notExist.
				AS_GlobalData.Instance.pointEventID = 2;
				AS_PointEventTableClass.Instance.LoadData();
				Assert.True(Engine.RunUntil(() => AS_PointEventTableClass.Instance.loaded, 100));
				Assert.True(AS_PointEventTableClass.Instance.notExist);
			};
			break;
		case "raidEvent":
			Boot();
			// As with the point event, the raid event id must be set before LoadData reads it.
			AS_GlobalData.Instance.raidEventID = 1;
			AS_RaidEventTableClass.Instance.LoadData();
			ready = () => AS_RaidEventTableClass.Instance.loaded && AS_StringTable.Instance.loaded;
			check = () => {
				Assert.Equal("Text 31", ST.s(AS_RaidEventTableClass.Instance.GiftList[0].ConditionString));
				Assert.Equal("Raid 1", AS_RaidEventTableClass.Instance.EventName);
				Assert.Equal(2f, AS_RaidEventTableClass.Instance.CharList[2]);
				Assert.Equal(10, AS_RaidEventTableClass.Instance.GiftList[0].Condition);
			};
			break;
		case "patchList":
			// The local patch list and the fetched one give the same value for picture 1 and
			// different values for picture 2.
			Boot(new Dictionary<string, string> {
				{ "AS_LocalPatch.json", "{ \"Version\": 1, \"CharFull\": { \"1\": \"ab12\" } }" },
				{ "AS_Patch.json", "{ \"Version\": 1, \"CharFull\": { \"1\": \"ab12\", \"2\": \"cd34\" } }" } });
			ready = () => AS_PatchListClass.Instance.loaded;
			check = () => {
				// The source list is loaded on demand after the table itself, so the check waits
				// up to a further 100 frames for loadedSource.
				AS_PatchListClass.Instance.LoadSource();
				Assert.True(Engine.RunUntil(() => AS_PatchListClass.Instance.loadedSource, 100));
				Assert.True(AS_PatchListClass.Instance.CompareCharFull(1));
				Assert.False(AS_PatchListClass.Instance.CompareCharFull(2));
				// Picture 3 is in neither list and still compares as matching.
				Assert.True(AS_PatchListClass.Instance.CompareCharFull(3));
			};
			break;
		case "expTable":
			Boot();
			ready = () => AS_CharacterExpTable.Instance.loaded;
			check = () => {
				Assert.Equal(30, AS_CharacterExpTable.instance.GetExp(1, 3));
				// A level beyond MAX_LEVEL gives 0 experience, and so does an unknown table id.
				Assert.Equal(0, AS_CharacterExpTable.instance.GetExp(1, AS_Define.MAX_LEVEL + 1));
				Assert.Equal(0, AS_CharacterExpTable.instance.GetExp(99, 3));
			};
			break;
		case "syncRate":
			Boot();
			ready = () => AS_SyncRateTable.Instance.loaded;
			check = () => {
				Assert.Equal(new[] { 3, 4 }, AS_SyncRateTable.instance.Find(1).breakSkill);
				Assert.Equal(100, AS_SyncRateTable.instance.Find(1).maxAddHp);
				Assert.Empty(AS_SyncRateTable.instance.Find(99).breakSkill);
			};
			break;
		default:
			throw new ArgumentException(job);
		}

		// Each table gets at most 500 frames to load; the job name in the message shows which one
		// stalled.
		Assert.True(Engine.RunUntil(ready, 500), job + " did not load");
		check();
	}

	[Fact]
	public void WithoutTheirFilesTheTablesReportLoadedEmptyAndTheirWaitersGoOn()
	{
		Boot();
		// The asset paths are moved to a folder that does not exist, after boot but before any
		// frame runs, so the tables find no files to read.
		Application.streamingAssetsPath = Path.Combine(persistent, "none");
		Application.dataPath = Path.Combine(persistent, "none");
		// The tables still set loaded when their files are missing, so code waiting on them is not
		// held up.
		Assert.True(Engine.RunUntil(() => AS_LevelTable.Instance.loaded && AS_ActionTable.Instance.loaded && AS_CharacterExpTable.Instance.loaded
			&& AS_SyncRateTable.Instance.loaded && AS_FormulaPara.Instance.loaded && MS_GiftExchangeTable.Instance.loaded, 500));
		// Lookups then fall back to empty results: no characters, a null action, 0 experience,
		// empty lists and a zero formula parameter.
		Assert.Empty(AS_CharacterTable.Instance.GetCharacterTable());
		Assert.Null(AS_ActionTable.Instance.GetAction(1, 1));
		Assert.Equal(0, AS_CharacterExpTable.instance.GetExp(1, 3));
		Assert.Empty(AS_SyncRateTable.instance.Find(1).breakSkill);
		Assert.Equal(0f, AS_FormulaPara.instance.c1);
		Assert.Empty(MS_GiftExchangeTable.instance.ShopList);
	}

	[Fact]
	public void UpgradeExperienceAndCostUseTheLoadedFormulaParametersAndCharacters()
	{
		Boot();
		// Both the formula parameters and the character table feed the upgrade sums, so both must
		// be loaded first.
		Assert.True(Engine.RunUntil(() => AS_FormulaPara.Instance.loaded && AS_CharacterTable.Instance.loaded, 100));
		// The characters are added straight to the global list so the upgrade code finds them by
		// UID. UID 11 is the base character, and 12 and 13 are the material.
		List<AS_CharData> chars = AS_GlobalData.Instance.charData;
		chars.Add(new AS_CharData() { UID = 11, ID = 1, level = 10 });
		chars.Add(new AS_CharData() { UID = 12, ID = 2, level = 3 });
		// Exp below is given 12, 13 and a trailing 0. The 0 adds nothing, since the expected total
		// is only the two characters' shares.
		chars.Add(new AS_CharData() { UID = 13, ID = 1, level = 5 });

		// Char 2 (rare 2, exp table 1, other element): 2*(1+2*1)*3*1 = 18; char 1 (rare 3, same
		// element): 3*(1+2)*5*1*1.5 = 67.5, truncated to 67.
		Assert.Equal(18 + 67, AS_CharacterUpgrade.Exp(11, new[] { 12, 13, 0 }));
		// 10*2*1 + (3+5)*1 - 1*(1+2)*1 = 25
		Assert.Equal(25, AS_CharacterUpgrade.Expense(11, new[] { 12, 13 }));
	}
}
