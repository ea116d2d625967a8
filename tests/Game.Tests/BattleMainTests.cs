using System;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class BattleMainTests : IDisposable
{
	readonly string persistent = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
	readonly AS_BattleMainClass battleMain;

	public BattleMainTests()
	{
		Directory.CreateDirectory(persistent);
		Engine.Reset();
		Application.dataPath = Path.Combine(RepoRoot(), "Assets");
		Application.streamingAssetsPath = Path.Combine(Application.dataPath, "StreamingAssets");
		Application.persistentDataPath = persistent;
		GameObject data = new GameObject();
		data.name = "Data";
		data.AddComponent<AS_GlobalData>();
		GameObject screen = new GameObject();
		screen.name = "BattleMain";
		battleMain = screen.AddComponent<AS_BattleMainClass>();
	}

	static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string file = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(persistent, true);
	}

	AS_BattleCharacterClass AddChar(AS_Side side, int slot, AS_Element element, int race)
	{
		GameObject go = new GameObject();
		AS_BattleCharacterClass battleChar = go.AddComponent<AS_BattleCharacterClass>();
		battleChar.selfSide = side;
		battleChar.oppSide = side == AS_Side.PLAYER_SIDE ? AS_Side.ENEMY_SIDE : AS_Side.PLAYER_SIDE;
		battleChar.selfSlotID = slot;
		battleChar.element1 = element;
		battleChar.race = race;
		battleMain.AddChar(battleChar);
		return battleChar;
	}

	static List<AS_SkillCondition> Conditions(string json)
	{
		List<AS_SkillCondition> list = new List<AS_SkillCondition>();
		AS_SkillCondition.ParseConditionJSONObject(list, JSONObject.Parse(json));
		return list;
	}

	[Fact]
	public void TeamElementConditionsAskTheScreenForThePlayersSide()
	{
		AS_BattleCharacterClass fire = AddChar(AS_Side.PLAYER_SIDE, 0, AS_Element.ELE_FIRE, 1);
		AddChar(AS_Side.PLAYER_SIDE, 1, AS_Element.ELE_WATER, 2);
		AddChar(AS_Side.PLAYER_SIDE, 2, AS_Element.ELE_WOOD, 2);
		AS_BattleCharacterClass enemy = AddChar(AS_Side.ENEMY_SIDE, 0, AS_Element.ELE_LIGHT, 3);
		AS_SkillCondition fireWaterWood = Conditions("{\"memberFireWaterWood\": 1}")[0];
		AS_SkillCondition lightDark = Conditions("{\"memberLightDark\": 1}")[0];

		Assert.True(fireWaterWood.IsValid(fire));
		Assert.True(fireWaterWood.IsValid(enemy));
		Assert.False(lightDark.IsValid(fire));
		Assert.True(Conditions("{\"memberRaceCount\": 2}")[0].IsValid(fire));
		Assert.False(Conditions("{\"memberRaceCount\": 3}")[0].IsValid(fire));

		AddChar(AS_Side.PLAYER_SIDE, 3, AS_Element.ELE_DARK, 3);
		Assert.False(fireWaterWood.IsValid(fire));
		Assert.False(Conditions("{\"memberElementAll\": 1}")[0].IsValid(fire));
		Assert.True(Conditions("{\"memberRaceCount\": 3}")[0].IsValid(fire));
	}

	[Fact]
	public void QuestFileGeneratesAPlanAndStartsItsMusic()
	{
		AS_QuestDefineTable.Instance.GenerateQuestPrediction(1, battleMain);
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		Assert.True(Engine.RunUntil(() => prediction.loaded, 200));

		Assert.True(prediction.IsValid());
		Assert.Equal(1, prediction.ID);
		Assert.Equal("BGM_Battle01", prediction.BGM);
		Assert.Equal(100, prediction.drop.money);
		Assert.Equal(3, prediction.sectionList.Count);
		Assert.InRange(prediction.sectionList[0].enemyList.Count, 2, 3);
		Assert.All(prediction.sectionList[0].enemyList, e => Assert.Equal(1001, e.ID));
		Assert.Equal(2, prediction.sectionList[1].enemyList.Count);
		Assert.All(prediction.sectionList[1].enemyList, e => Assert.Equal(2, e.level));
		AS_EnemyConfig boss = Assert.Single(prediction.sectionList[2].enemyList);
		Assert.Equal(1003, boss.ID);
		Assert.Equal(4, boss.pos);
		AS_TerrainStateLauncher launcher = Assert.Single(prediction.sectionList[2].terrainStateLauncher);
		Assert.Equal(2, launcher.startTurn);
		Assert.True(launcher.isRepeat);
		Assert.NotNull(battleMain.transform.Find("BGM").GetComponent<AudioSource>().lastPlayedClip);
	}
}
