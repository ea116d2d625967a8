/*
 * Tests the battle screen against skill, terrain and character tables read from JSON rows written
 * for each test. BattleRig writes the tables, boots the host and creates the screen. Each test
 * then waits for the tables, adds fighters with equal base stats and applies skills or terrain, so
 * each expected stat traces from 200 Atk and 80 Def. Other tests follow a quest plan from the
 * enter quest reply to its saved file and back, count quest achievements against the server state,
 * and start a battle from shipped quest data and a saved party.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// The battle screen AS_BattleMainClass as the rules and the quest code call it: skills and terrain
// states from table rows acting on the fighters it holds, team conditions, quest plans, achievements.
public class BattleMainTests : BattleRig
{
	/// <summary>
	/// Skill rows by id: 801 is a team terrain skill with three modifiers, and 802 to 804 clear
	/// terrain in different scopes. 805 and 806 are team DefenceUP leader skills, with 805 gated on
	/// fire, water and wood members. 807 is a three turn DefenceDown, and 808 ends the opposing
	/// side's skills.
	/// </summary>
	const string SKILLS = @"{""skill"":[
		{""id"":801,""type"":""terrain"",""target"":""team"",""modifier"":[{""ResistPoison"":1},{""AttackUP"":10},{""HPLossExchange"":{""HPLoss"":100,""Attack"":10}}]},
		{""id"":802,""type"":""support"",""apply"":""once"",""modifier"":{""ClearAllNegativeTerrain"":1}},
		{""id"":803,""type"":""support"",""apply"":""once"",""modifier"":{""ClearTerrain"":1}},
		{""id"":804,""type"":""support"",""apply"":""once"",""modifier"":{""ClearAllTerrain"":1}},
		{""id"":805,""type"":""leader"",""target"":""team"",""condition"":{""memberFireWaterWood"":1},""modifier"":{""DefenceUP"":50}},
		{""id"":806,""type"":""leader"",""target"":""team"",""modifier"":{""DefenceUP"":50}},
		{""id"":807,""type"":""support"",""turn"":3,""modifier"":{""DefenceDown"":50}},
		{""id"":808,""type"":""support"",""apply"":""once"",""modifier"":{""EndAllOppositeSkill"":1}}
	]}";
	/// <summary>
	/// Character 5 carries leader skill 805, and character 1 carries leader skill 806 and SP 8.
	/// Character 1001 is the wood enemy used in quests.
	/// </summary>
	const string CHARS = @"{""char"":[{""id"":5,""element"":""fire"",""leaderSkill"":805},{""id"":1,""element"":""fire"",""race"":1,""type"":2,""SP"":8,""leaderSkill"":806},{""id"":1001,""element"":""wood"",""race"":3}]}";
	/// <summary>
	/// Terrain 41 halves Def for three turns. Terrain 42 raises Def by half, and as the tests show,
	/// only in slots 0 and 1.
	/// </summary>
	const string TERRAIN = @"{""terrainState"":[
		{""id"":41,""turn"":3,""modifier"":{""DefenceDown"":50}},
		{""id"":42,""pos"":[0,1],""modifier"":{""DefenceUP"":50}}
	]}";

	/// <summary>
	/// An enter quest reply with two sections, a death drop, an overkill drop, and terrain 41
	/// launched in the first section.
	/// </summary>
	const string ENTER_QUEST = @"{""result"":1,""newStamina"":12,""id"":1,""timestamp"":1700000000,""checkNumber1"":777,
		""BGM"":""BGM_Battle01"",""maxSection"":2,""drop"":{""money"":100},""section"":[
		{""enemy"":[{""id"":1001,""level"":3,""pos"":4,""deadDrop"":{""eggID"":2001,""eggLevel"":1,""deadDropID"":9}}],""terrainState"":[{""id"":41,""startTurn"":1}]},
		{""enemy"":[{""id"":1003,""level"":5,""pos"":4,""overkillDrop"":{""itemID"":7,""itemCount"":1,""overkillID"":5}}]}]}";

	public BattleMainTests() : base("AS_Skill", SKILLS, "AS_TerrainState", TERRAIN, "AS_CharacterDefine", CHARS)
	{
	}

	/// <summary>
	/// Parses one condition object into a fresh list, so a single rule can be checked with IsValid
	/// without a skill around it.
	/// </summary>
	static List<AS_SkillCondition> Conditions(string json)
	{
		List<AS_SkillCondition> list = new List<AS_SkillCondition>();
		AS_SkillCondition.ParseConditionJSONObject(list, JSONObject.Parse(json));
		return list;
	}

	[Fact]
	public void TerrainSkillActsOnTheOwnersTeamInEachPass()
	{
		LoadTables();
		AS_BattleCharacterClass ally = AddChar(AS_Side.PLAYER_SIDE, 1, AS_Element.ELE_WATER, 1);
		AS_BattleCharacterClass enemy = AddChar(AS_Side.ENEMY_SIDE, 0, AS_Element.ELE_FIRE, 1);
		GameObject go = new GameObject();
		// The owner is built by hand so it can be given the terrain skill and its own stats before
		// EnterBattlefield.
		AS_BattleCharacterClass owner = go.AddComponent<AS_BattleCharacterClass>();
		owner.terrainSkillID = 801;
		owner.terrainSkillLevel = 5;
		owner.baseAttr.MaxHP = 1000;
		owner.baseAttr.Atk = 100;
		battleMain.AddChar(owner);
		owner.EnterBattlefield();

		// With 300 HP lost, HPLossExchange, which gives 10 Atk per 100 HP lost, adds 3 * 10 = 30.
		ally.SubHP(300);
		ally.UpdateStatus();
		enemy.UpdateStatus();

		Assert.Equal(AS_Modifier.POISON, ally.resistState);            // PRE_PROCESS
		Assert.Equal(200 * 115 / 100 + 3 * 10, ally.Atk);               // NORMAL (10% + level 5), POST_PROCESS (300 HP lost)
		// The owner has lost no HP, so only the 115% applies: 100 * 115 / 100 = 115.
		Assert.Equal(100 * 115 / 100, owner.Atk);
		// The skill targets the owner's team, so the enemy keeps its base 200 Atk and gains no
		// resistance.
		Assert.Equal(200, enemy.Atk);
		Assert.Equal(0UL, enemy.resistState);
	}

	[Fact]
	public void ClearTerrainSkillsRemoveTheTerrainTheEnemyLaidOnTheirSide()
	{
		LoadTables();
		AS_BattleCharacterClass front = AddChar(AS_Side.PLAYER_SIDE, 0, AS_Element.ELE_FIRE, 1);
		AS_BattleCharacterClass back = AddChar(AS_Side.PLAYER_SIDE, 1, AS_Element.ELE_FIRE, 1);
		AS_BattleCharacterClass side = AddChar(AS_Side.PLAYER_SIDE, 2, AS_Element.ELE_FIRE, 1);
		AS_BattleCharacterClass enemy = AddChar(AS_Side.ENEMY_SIDE, 0, AS_Element.ELE_FIRE, 1);
		// Both terrains land on the player side, and 41 also lands on the enemy side, so the
		// clears can be checked against terrain they leave in place.
		battleMain.LaunchTerrainState(AS_Side.PLAYER_SIDE, 41);
		battleMain.LaunchTerrainState(AS_Side.PLAYER_SIDE, 42);
		battleMain.LaunchTerrainState(AS_Side.ENEMY_SIDE, 41);

		Assert.Equal(60, front.Def);                                    // 80 halved, then raised by half
		Assert.Equal(40, side.Def);                                     // slot 2 is not in terrain 42's slots
		// Slot 0's icons list both states in launch order.
		Assert.Equal(new[] { "bufficon_DefDown", "bufficon_DefUp" }, battleMain.buffIconArray[0, 0]);

		// 802 removes only the negative terrain. Front becomes 80 raised by half, which is 120,
		// and side returns to 80. The enemy keeps its own 41 at 40.
		Assert.True(front.AddSkillInstance(Skill(front, 802)));
		Assert.Equal(120, front.Def);
		Assert.Equal(80, side.Def);
		Assert.Equal(40, enemy.Def);
		Assert.Equal(new[] { "bufficon_DefUp" }, battleMain.buffIconArray[0, 0]);

		// 803 takes the remaining terrain off the front fighter that holds the skill. Back, also
		// in 42's slots, keeps 120.
		Assert.True(front.AddSkillInstance(Skill(front, 803)));
		Assert.Equal(80, front.Def);
		Assert.Equal(120, back.Def);

		// 804 clears back's terrain too. The enemy still has 40 Def after an update, so none of
		// these clears reach its side.
		Assert.True(back.AddSkillInstance(Skill(back, 804)));
		Assert.Equal(80, back.Def);
		enemy.UpdateStatus();
		Assert.Equal(40, enemy.Def);
	}

	[Fact]
	public void QuestPlanFromTheEnterQuestReplyIsSavedAndResumedWithTheBattle()
	{
		LoadTables();
		// Queued before Execute sends the request.
		rig.Reply("as_enter_quest", ENTER_QUEST);
		AS_ClientEnterQuest enterQuest = new AS_ClientEnterQuest();
		Assert.True(ClientTests.Run(enterQuest, () => enterQuest.Execute(1, 0, 0, 0, 0, 0)));
		Assert.True(enterQuest.result);
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		Assert.Equal(777, AS_GlobalData.Instance.checkNumber1);
		string planFile = Application.persistentDataPath + AS_QuestPrediction.PREDICTION_SAVE;
		Assert.Null(JSONObject.Parse(File.ReadAllText(planFile)));     // written under SAVE_KEY/SAVE_IV

		// A second boot, followed by waiting for the tables again, starts over from the saved
		// files, so the plan the new screen resumes comes from the file.
		Boot();
		LoadTables();
		AS_BattleMainClass resumed = new GameObject().AddComponent<AS_BattleMainClass>();
		// LoadSnapshot reads the coded file back and rebuilds the plan with its sections, drops
		// and terrain launchers.
		Assert.True(resumed.LoadSnapshot());

		prediction = AS_QuestPrediction.Instance;
		Assert.True(prediction.isSnapshot);
		Assert.Equal(1, prediction.ID);
		Assert.Equal(777, prediction.checkNumber1);
		Assert.Equal(2, prediction.sectionList.Count);
		Assert.Equal(2001, prediction.sectionList[0].enemyList[0].deadDrop.eggID);
		Assert.Equal(41, prediction.sectionList[0].terrainStateLauncher[0].ID);
	}

	[Fact]
	public void PlainQuestPlansResumeWhenSnapshotsAreDecoded()
	{
		// With snapshotDecoded set, the plan file is read as plain JSON, so the reply text itself
		// can be written as a plan.
		AS_GlobalData.Instance.snapshotDecoded = true;
		Assert.False(battleMain.LoadSnapshot());                        // no plan saved yet
		File.WriteAllText(Application.persistentDataPath + AS_QuestPrediction.PREDICTION_SAVE, ENTER_QUEST);
		Assert.True(battleMain.LoadSnapshot());
		Assert.Equal(1700000000, AS_QuestPrediction.Instance.timestamp);
	}

	[Fact]
	public void QuestAchievementsCountTheClearedQuestsOnceTheServerStateIsIn()
	{
		// 10000001 needs quests 1 and 2, 10000002 counts cleared quests up to 10, and 10000003,
		// for quest 3, depends on 10000001.
		File.WriteAllText(Path.Combine(rig.dir, "Data", "AS_AchievementsDefine.json"), @"{""data"":[
			{""id"":10000001,""type"":11,""cd"":{""id"":[1,2],""count"":2}},
			{""id"":10000002,""type"":4,""cd"":{""count"":10}},
			{""id"":10000003,""type"":11,""depend"":10000001,""cd"":{""id"":[3],""count"":1}}],""week"":7}");
		// Time limited rows: 20000001 needs quest 1, and 20000002 is another type with a time
		// window. 20000002 is absent from both lists checked exactly below.
		File.WriteAllText(Path.Combine(rig.dir, "Data", "AS_AchievementsTimeLimit.json"),
			@"{""schedule"":[{""data"":[{""id"":20000001,""type"":11,""cd"":{""id"":[1],""count"":1}}],""week"":7}," +
			@"{""data"":[{""id"":20000002,""type"":99}],""time"":[{""start"":""1-1-2000 0:0:0"",""end"":""1-1-2100 0:0:0""}]}]}");
		// The achievement tables load from dataPath, so pointing it at the rig directory makes
		// them read the files just written.
		Application.dataPath = rig.dir;
		Assert.True(Engine.RunUntil(() => AS_AchievementsTable.Instance.loaded, 200));
		AS_GlobalData.Instance.AddClearQuest(1);
		Assert.Empty(AS_AchievementsCheck.getUpdateQuestComplete());    // the player's state is not in yet

		// The server reports a count of 9 for 10000002.
		rig.Reply("as_get_all_achievements", @"{""result"":1,""achievements"":[{""id"":10000002,""v"":0,""count"":9}]}");
		AS_ClientGetAllAchievement getAll = new AS_ClientGetAllAchievement();
		Assert.True(ClientTests.Run(getAll, getAll.Execute));

		List<AS_AchievementDefine> update = AS_AchievementsCheck.getUpdateQuestComplete();
		// 10000001 counts 1 of its 2 quests and 20000001 counts its one quest. 10000003 is left
		// out while 10000001 is not done.
		Assert.Equal(new[] { "10000001:1", "20000001:1" }, update.ConvertAll(a => a.id + ":" + a.curCount));
		// One more cleared quest added to the server's 9 gives 10, the row's count.
		AS_AchievementDefine quests = Assert.Single(AS_AchievementsCheck.getUpdateByAdd(AS_AchievementType.GROUP_N, AS_AchievementType.QUEST));
		Assert.Equal(10, quests.curCount);

		AS_GlobalData.Instance.AddClearQuest(2);
		AS_GlobalData.Instance.AddClearQuest(3);
		update = AS_AchievementsCheck.getUpdateQuestComplete();
		// Quests 2 and 3 bring 10000001 to 2, while 20000001 stays at its count of 1.
		Assert.Equal(new[] { "10000001:2", "20000001:1" }, update.ConvertAll(a => a.id + ":" + a.curCount));
		// Once 10000001's state is stored, 10000003 starts counting its quest 3.
		AS_AchievementsTable.Instance.SetState(10000001, 0, 2, 1700000000, false);
		Assert.Contains("10000003:1", AS_AchievementsCheck.getUpdateQuestComplete().ConvertAll(a => a.id + ":" + a.curCount));
	}

	[Fact]
	public void LeaderSkillOnTheTeamsElementsActsWhileTheTeamHasThem()
	{
		LoadTables();
		GameObject go = new GameObject();
		AS_BattleCharacterClass leader = go.AddComponent<AS_BattleCharacterClass>();
		leader.charID = 5;
		leader.isLeader = true;
		leader.element1 = AS_Element.ELE_FIRE;
		leader.race = 1;
		leader.baseAttr.MaxHP = 1000;
		leader.baseAttr.Def = 80;
		// The leader is built by hand to carry character 5, with its leader skill, the leader flag
		// and race 1.
		battleMain.AddChar(leader);
		AS_BattleCharacterClass water = AddChar(AS_Side.PLAYER_SIDE, 1, AS_Element.ELE_WATER, 2);
		AS_BattleCharacterClass wood = AddChar(AS_Side.PLAYER_SIDE, 2, AS_Element.ELE_WOOD, 2);
		AS_BattleCharacterClass enemy = AddChar(AS_Side.ENEMY_SIDE, 0, AS_Element.ELE_WOOD, 3);
		leader.EnterBattlefield();
		water.UpdateStatus();
		wood.UpdateStatus();

		// Fire, water and wood are all on the team, so 805 raises each member's 80 Def by half to
		// 120; the enemy keeps 80.
		Assert.Equal(120, leader.Def);
		Assert.Equal(120, water.Def);
		Assert.Equal(120, wood.Def);
		Assert.Equal(80, enemy.Def);
		Assert.True(Conditions("{\"memberRaceCount\": 2}")[0].IsValid(enemy));
		Assert.False(Conditions("{\"memberRaceCount\": 3}")[0].IsValid(enemy));

		// A dark member of race 3 breaks the fire, water and wood condition, so water falls back
		// to 80 after its update.
		AddChar(AS_Side.PLAYER_SIDE, 3, AS_Element.ELE_DARK, 3);
		water.UpdateStatus();
		Assert.Equal(80, water.Def);
		Assert.False(Conditions("{\"memberLightDark\": 1}")[0].IsValid(water));
		Assert.True(Conditions("{\"memberRaceCount\": 3}")[0].IsValid(water));
	}

	[Fact]
	public void EndAllOppositeSkillEndsTheEnemysSkillsOnBothTeams()
	{
		LoadTables();
		AS_BattleCharacterClass hero = AddChar(AS_Side.PLAYER_SIDE, 0, AS_Element.ELE_FIRE, 1);
		AS_BattleCharacterClass imp = AddChar(AS_Side.ENEMY_SIDE, 0, AS_Element.ELE_DARK, 3);
		// 807 comes from the imp: the hero's 80 is halved to 40, then 806 raises that by half to
		// 60.
		Assert.True(hero.AddSkillInstance(Skill(imp, 807)));
		Assert.True(imp.AddSkillInstance(Skill(imp, 807)));
		Assert.True(hero.AddSkillInstance(Skill(hero, 806)));
		Assert.Equal(60, hero.Def);
		Assert.Equal(40, imp.Def);

		// 808 ends every skill whose source is the imp, on both fighters. The hero keeps 806 and
		// returns to 80 * 1.5 = 120, and the imp returns to 80.
		Assert.True(hero.AddSkillInstance(Skill(hero, 808)));
		Assert.Equal(120, hero.Def);                                    // the hero's own skill stays
		Assert.Equal(80, imp.Def);
	}

	[Fact]
	public void QuestFileWithASavedPartyStartsItsBattleAndMusic()
	{
		// This test uses the shipped hit drop and quest info data, copied into the rig's Data
		// folder beside the test rows.
		foreach (string file in new[] { "AS_HitDropDefine.json", "AS_QuestInfo.json" })
			File.Copy(Path.Combine(GameHost.RepoRoot, "Assets", "StreamingAssets", "Data", file), Path.Combine(rig.dir, "Data", file));
		Assert.True(Engine.RunUntil(() => AS_SkillTable.Instance.loaded && AS_EnemyTable.Instance.loaded && AS_QuestInfoTable.Instance.loaded, 200));
		// Party 0 puts UID 11 in slot 0 as leader, leaves slot 1 empty and puts UID 12 in slot 2.
		// Both are character 1, and 12 carries terrain skill 801 at level 5.
		File.WriteAllText(Application.persistentDataPath + "/AS_SaveData.dat", @"{""curParty"":0,""party"":[{""charLeader"":0,""charUID"":[11,0,12]}],
			""char"":[{""UID"":11,""ID"":1,""level"":2,""skillLevel"":3},{""UID"":12,""ID"":1,""level"":1,""terrainSkillID"":801,""terrainSkillLevel"":5}]}");
		AS_GlobalData.Instance.Load();
		// Builds quest 1's plan and places both teams on this battle screen; the plan finishes
		// loading over frames.
		AS_QuestDefineTable.Instance.GenerateQuestPrediction(1, battleMain);
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		Assert.True(Engine.RunUntil(() => prediction.loaded, 200));
		// Finds the fighter in a side and slot, or null for an empty slot.
		Func<int, int, AS_BattleCharacterClass> grid = (side, slot) => battleMain.GetCharObject(side, slot)?.GetComponent<AS_BattleCharacterClass>();

		AS_BattleCharacterClass leader = grid(0, 0), member = grid(0, 2);
		Assert.Equal(new[] { 110, 63, 33, 11 }, new[] { leader.MaxHP, leader.Atk, leader.Def, leader.Hel });   // level 2, DefenceUP 50, the member's terrain skill's AttackUP 15
		Assert.Equal(new[] { 100, 57, 30, 10 }, new[] { member.HP, member.Atk, member.Def, member.Hel });     // level 1
		Assert.Equal(AS_Element.ELE_FIRE, member.element1);
		Assert.Equal(AS_UnitType.ASSASSIN, member.type1);
		Assert.Equal(6, leader.MaxSP);     // the card's SP 8 at skill level 3
		Assert.Null(grid(0, 1));
		List<AS_EnemyConfig> enemies = prediction.sectionList[0].enemyList;
		for (int i = 0; i < 3; i++)
		{
			// Enemies are matched to configs in slot order 1, 0, 2. If there is no third enemy,
			// slot 2 must stay empty.
			AS_BattleCharacterClass enemy = grid(1, new[] { 1, 0, 2 }[i]);     // all at pos 1: the others take the free slots
			Assert.Equal(i < enemies.Count ? enemies[i] : null, enemy?.enemyConfig);
			if (enemy != null)
				Assert.Equal(new[] { 1001, 300, 40, 10 }, new[] { enemy.charID, enemy.HP, enemy.Atk, enemy.Def });
		}

		Assert.True(prediction.IsValid());
		Assert.Equal(1, prediction.ID);
		Assert.Equal("BGM_Battle01", prediction.BGM);
		Assert.Equal(100, prediction.drop.money);
		Assert.Equal(100, prediction.reward.money);
		// This plan has three sections, one more than the enter quest reply above, and its first
		// section holds two or three enemies.
		Assert.Equal(3, prediction.sectionList.Count);
		Assert.InRange(prediction.sectionList[0].enemyList.Count, 2, 3);
		Assert.All(prediction.sectionList[0].enemyList, e => Assert.Equal(1001, e.ID));
		Assert.Equal(2, prediction.sectionList[1].enemyList.Count);
		Assert.All(prediction.sectionList[1].enemyList, e => Assert.Equal(2, e.level));
		AS_EnemyConfig boss = Assert.Single(prediction.sectionList[2].enemyList);
		Assert.Equal(new[] { 1003, 4, 5 }, new[] { boss.ID, boss.pos, boss.level });
		// The boss section's terrain launcher starts on turn 2 and repeats.
		AS_TerrainStateLauncher launcher = Assert.Single(prediction.sectionList[2].terrainStateLauncher);
		Assert.Equal(2, launcher.startTurn);
		Assert.True(launcher.isRepeat);
		Assert.NotNull(battleMain.transform.Find("BGM").GetComponent<AudioSource>().lastPlayedClip);
	}
}

// A battle screen AS_BattleMainClass whose tables read the test's own rows (table file names and
// their JSON, in pairs), started as the host starts from ScreenRig's save, no frame run yet; and
// fighters with the same base stats added to it.
public abstract class BattleRig : IDisposable
{
	/// <summary>
	/// Exposed to the tests for queuing replies and for its directory.
	/// </summary>
	protected readonly ScreenRig rig = new ScreenRig(false);
	protected readonly AS_BattleMainClass battleMain;

	/// <summary>
	/// Tables come as name and JSON pairs, so the count must be even: tables[i + 1] is read for
	/// each even i.
	/// </summary>
	protected BattleRig(params string[] tables)
	{
		// The files are written first, and Boot then points streamingAssetsPath at the directory
		// that holds this Data folder.
		Directory.CreateDirectory(rig.dir + "/Data");
		for (int i = 0; i < tables.Length; i += 2)
			File.WriteAllText(rig.dir + "/Data/" + tables[i] + ".json", tables[i + 1]);
		Boot();
		// The screen is created after the boot, and AddChar and the tests act on it.
		battleMain = new GameObject().AddComponent<AS_BattleMainClass>();
	}

	// The start, with the tables reading this test's rows.
	protected void Boot()
	{
		// Starts the host on the rig's save folder, then points streamingAssetsPath at the rig
		// directory so the table files come from its Data folder.
		GameHost.Boot(rig.dir + "/save");
		Application.streamingAssetsPath = rig.dir;
	}

	public void Dispose()
	{
		rig.Dispose();
	}

	/// <summary>
	/// Every fighter gets the same base stats of 1000 HP, 100 SP, 200 Atk, 80 Def and 100 Hel, so
	/// the expected numbers trace from these. The opposite side is derived from the given side.
	/// </summary>
	protected AS_BattleCharacterClass AddChar(AS_Side side = AS_Side.PLAYER_SIDE, int slot = 0, AS_Element element = AS_Element.ELE_WATER, int race = 0, int charID = 0)
	{
		GameObject go = new GameObject();
		AS_BattleCharacterClass battleChar = go.AddComponent<AS_BattleCharacterClass>();
		battleChar.charID = charID;
		battleChar.selfSide = side;
		battleChar.oppSide = side == AS_Side.PLAYER_SIDE ? AS_Side.ENEMY_SIDE : AS_Side.PLAYER_SIDE;
		battleChar.selfSlotID = slot;
		battleChar.element1 = element;
		battleChar.race = race;
		battleChar.baseAttr.MaxHP = 1000;
		battleChar.baseAttr.MaxSP = 100;
		battleChar.baseAttr.Atk = 200;
		battleChar.baseAttr.Def = 80;
		battleChar.baseAttr.Hel = 100;
		// Added to the screen before it enters the battlefield, the same order the hand-built
		// fighters in the tests follow.
		battleMain.AddChar(battleChar);
		battleChar.EnterBattlefield();
		return battleChar;
	}

	protected static void LoadTables()
	{
		// Tables load over engine frames; this runs the engine, with a limit of 200, until the
		// skill, terrain state and character tables all report loaded.
		Assert.True(Engine.RunUntil(() => AS_SkillTable.Instance.loaded && AS_TerrainStateTable.Instance.loaded && AS_CharacterTable.Instance.loaded, 200));
	}

	protected static AS_SkillInstance Skill(AS_BattleCharacterBaseClass source, int id)
	{
		// The instance keeps its source fighter, and 808 ends skills by their source's side.
		return new AS_SkillInstance(source, AS_SkillTable.Instance.GetSkillDefine(id));
	}
}
