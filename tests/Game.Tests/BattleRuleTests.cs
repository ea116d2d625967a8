/*
 * Tests battle rules against skills, an item, terrain states, a character and its ability, all
 * loaded from the JSON rows held in the constants below. Each test adds fighters through the rig,
 * attaches skill or item instances to them and then drives the fighter. It drives them by
 * recomputing stats, running turns or sections, or taking and restoring HP, SP and barrier, and it
 * asserts the numbers that result. The constructor must finish loading the tables before any test
 * runs, because skill lookups read them.
 */
using UnityEngine;
using Xunit;

// Battle rules: skills, items and terrain states loaded by their tables from JSON rows, built by the
// modifier and condition factories, attached to fighters and applied.
public class BattleRuleTests : BattleRig
{
	const string SKILLS = @"{""skill"":[
		{""id"":901,""type"":""support"",""turn"":3,""modifier"":{""AttackUP"":50}},
		{""id"":902,""type"":""attack"",""turn"":3,""modifier"":{""DefenceDown"":20}},
		{""id"":903,""type"":""attack"",""turn"":2,""modifier"":{""Poison"":10}},
		{""id"":904,""type"":""heal"",""turn"":3,""modifier"":{""RegenFixed"":50}},
		{""id"":905,""type"":""support"",""modifier"":{""ResistAllNegative"":1,""ResistAllNegativeTerrain"":1}},
		{""id"":906,""type"":""heal"",""apply"":""once"",""modifier"":[{""ClearPoison"":1},{""HealPercent"":10}]},
		{""id"":907,""type"":""support"",""condition"":{""HPUnder"":30},""modifier"":{""AttackUP"":100}},
		{""id"":908,""type"":""support"",""source"":{""element"":""fire""},""condition"":{""row"":2},""modifier"":{""DefenceUP"":100}},
		{""id"":909,""type"":""support"",""modifier"":{""SectionAddHP"":20}},
		{""id"":910,""type"":""attack"",""modifier"":{""Stun"":1}},
		{""id"":911,""type"":""support"",""modifier"":{""limitStateApply"":{""state"":[""poison""],""count"":1}}},
		{""id"":912,""type"":""support"",""apply"":""once"",""modifier"":{""Barrier"":10}},
		{""id"":913,""type"":""support"",""modifier"":{""HPDown"":50,""HPLossExchange"":{""HPLoss"":100,""Attack"":10}}}
	]}";
	const string ITEMS = @"{""item"":[{""id"":31,""type"":""heal"",""apply"":""once"",""modifier"":{""HealFixed"":300}}]}";
	const string TERRAIN = @"{""terrainState"":[{""id"":41,""turn"":1,""modifier"":{""RegenPercent"":10}},{""id"":42,""modifier"":{""Poison"":10}}]}";
	const string CHARS = @"{""character"":[{""id"":5,""name"":""Char 5"",""ability"":[21]}]}";
	const string ABILITIES = @"{""ability"":[{""id"":21,""type"":""always"",""function"":{""AttackDamageUp"":20}}]}";

	/// <summary>
	/// The base rig receives pairs of table name and JSON text, one pair for each table these tests
	/// read.
	/// </summary>
	public BattleRuleTests() : base("AS_Skill", SKILLS, "AS_ItemDefine", ITEMS, "AS_TerrainState", TERRAIN, "AS_CharacterDefine", CHARS, "AS_Ability", ABILITIES)
	{
		AS_AbilityTable.Instance.LoadData();
		LoadTables();
		// Waits for the item and ability tables to report loaded and fails the setup if they are
		// not loaded within the limit of 200.
		Assert.True(Engine.RunUntil(() => AS_ItemDataDefine.GetInstance().loaded && AS_AbilityTable.Instance.loaded, 200));
	}

	[Fact]
	public void AlwaysModifiersChangeTheRecomputedStatsUntilTheyExpire()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		Assert.True(f.AddSkillInstance(Skill(f, 901)));
		Assert.True(f.AddSkillInstance(Skill(enemy, 902)));
		f.UpdateStatus();
		// A second recompute still gives 300, so always modifiers are reapplied from base stats
		// rather than stacked.
		f.UpdateStatus();

		// Attack 200 raised by 50% gives 300, and defence 80 lowered by 20% gives 64.
		Assert.Equal(300, f.Atk);
		Assert.Equal(64, f.Def);
		Assert.True(f.HaveAbnormalState(AS_Modifier.STR_UP | AS_Modifier.DEF_DOWN));

		for (int i = 0; i < 3; i++)
			f.ApplyTurn();
		Assert.Equal(200, f.Atk);
		Assert.Equal(80, f.Def);
		Assert.Equal(0UL, f.buffState);
	}

	[Fact]
	public void TurnModifiersActEachTurn()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		f.SubHP(500);
		f.AddSkillInstance(Skill(enemy, 903));
		f.AddSkillInstance(Skill(f, 904));
		battleMain.LaunchTerrainState(AS_Side.PLAYER_SIDE, 41);

		f.ApplyTurn();      // poison 200*10% = 20, regen 50, terrain regen 10% of 1000
		// The sum is 500 - 20 + 50 + 100 = 630.
		Assert.Equal(630, f.HP);
		f.ApplyTurn();      // the terrain state lasted one turn
		// The sum is 630 - 20 + 50 = 660.
		Assert.Equal(660, f.HP);
		f.ApplyTurn();      // the poison lasted two
		// Only the regen acts now: 660 + 50 = 710.
		Assert.Equal(710, f.HP);
		Assert.False(f.HaveAbnormalState(AS_Modifier.POISON));
	}

	[Fact]
	public void SectionModifiersActAtAStageAndStunEndsWithIt()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		f.SubHP(500);
		f.AddSkillInstance(Skill(f, 909));
		f.AddSkillInstance(Skill(enemy, 910));
		Assert.False(f.CanInputAction());
		f.ApplyTurn();
		// A section modifier does nothing on a turn.
		Assert.Equal(500, f.HP);

		f.ApplySection();
		// The section adds 20% of the 1000 max HP, so 500 + 200 = 700, and the stun is cleared.
		Assert.Equal(700, f.HP);
		Assert.True(f.CanInputAction());
	}

	[Fact]
	public void OnceModifiersClearAStateAndHeal()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		f.SubHP(600);
		f.AddSkillInstance(Skill(enemy, 903));
		Assert.True(f.HaveAbnormalState(AS_Modifier.POISON));

		Assert.True(f.AddSkillInstance(Skill(f, 906)));
		Assert.False(f.HaveAbnormalState(AS_Modifier.POISON));
		// HP goes from 400 to 500, since 10% of 1000 is 100; item 31 then adds 300.
		Assert.Equal(500, f.HP);
		Assert.True(f.AddSkillInstance(new AS_ItemInstance(31)));
		Assert.Equal(800, f.HP);
		// A once item is not kept after it acts.
		Assert.False(f.IsUsingItem(31));

		f.ApplyTurn();
		Assert.Equal(800, f.HP);
	}

	[Fact]
	public void AResistedStateIsNotAppliedNorActsWhenItWasThereFirst()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		f.AddSkillInstance(Skill(enemy, 902));
		battleMain.LaunchTerrainState(AS_Side.PLAYER_SIDE, 42);
		f.AddSkillInstance(Skill(f, 905));
		// Once the resist is in place a new poison is refused, and AddSkillInstance reports false.
		Assert.False(f.AddSkillInstance(Skill(enemy, 903)));
		f.ApplyTurn();
		// The terrain poison and the defence down were present before the resist, yet neither
		// acts.
		Assert.Equal(1000, f.HP);
		Assert.Equal(80, f.Def);
		Assert.False(f.HaveAbnormalState(AS_Modifier.POISON | AS_Modifier.DEF_DOWN));
	}

	[Fact]
	public void ConditionsDecideWhetherASkillFires()
	{
		AS_BattleCharacterClass f = AddChar();
		f.AddSkillInstance(Skill(f, 907));
		Assert.Equal(200, f.Atk);
		Assert.False(f.HaveAbnormalState(AS_Modifier.STR_UP));
		f.SubHP(750);
		f.UpdateStatus();
		// HP 250 of 1000 is under 30%, so the recompute doubles attack to 400.
		Assert.Equal(400, f.Atk);

		AS_BattleCharacterClass fire = AddChar(AS_Side.PLAYER_SIDE, 1, AS_Element.ELE_FIRE);
		AS_BattleCharacterClass row2 = AddChar(AS_Side.PLAYER_SIDE, 4), row1 = AddChar(AS_Side.PLAYER_SIDE, 3);
		row2.AddSkillInstance(Skill(fire, 908));
		row1.AddSkillInstance(Skill(fire, 908));
		f.AddSkillInstance(Skill(row2, 908));
		Assert.Equal(160, row2.Def);
		Assert.Equal(80, row1.Def);
		// The boost needs a fire source and the row condition, so only row2 reaches 80 × 2 = 160;
		// f's copy comes from a source without fire.
		Assert.Equal(80, f.Def);
	}

	[Fact]
	public void ALimitedStateIsAdmittedOnlyUpToItsCount()
	{
		AS_BattleCharacterClass f = AddChar(), enemy = AddChar(AS_Side.ENEMY_SIDE);
		f.AddSkillInstance(Skill(f, 911));
		Assert.True(f.AddSkillInstance(Skill(enemy, 903)));
		f.ClearAbnormalState(AS_Modifier.POISON);
		// The count limits admissions: after clearing, a second poison is still refused.
		Assert.False(f.AddSkillInstance(Skill(enemy, 903)));
	}

	[Fact]
	public void TheBarrierTakesHitsFirstAndDeathEndsAtRevive()
	{
		AS_BattleCharacterClass f = AddChar();
		f.AddSkillInstance(Skill(f, 912));
		Assert.Equal(100, f.barrier);
		f.SubHP(150);
		// The barrier of 100 takes the first 100 of the 150, so HP loses 50.
		Assert.Equal(0, f.barrier);
		Assert.Equal(950, f.HP);
		f.AbnormalSubHP(2000, AS_Modifier.POISON);
		Assert.Equal(AS_CharacterState.CHAR_DEAD, f.state);
		f.AddHP(100);
		// Healing has no effect on a dead fighter.
		Assert.Equal(0, f.HP);
		f.Revive(false);
		// Revive restores half of the 1000 max HP.
		Assert.Equal(500, f.HP);
		Assert.True(f.CanInputAction());
	}

	[Fact]
	public void PostProcessReadsTheFinalMaxHPAndHPIsCappedToIt()
	{
		AS_BattleCharacterClass f = AddChar();
		f.SubHP(200);
		f.AddSkillInstance(Skill(f, 913));
		Assert.Equal(500, f.MaxHP);
		// HP 800 is capped to the halved max HP of 500, which then counts as no loss, so attack
		// stays 200.
		Assert.Equal(500, f.HP);
		Assert.Equal(200, f.Atk);
		f.SubHP(250);
		f.UpdateStatus();
		Assert.Equal(220, f.Atk);
	}

	[Fact]
	public void SPFillsUpToMax()
	{
		AS_BattleCharacterClass f = AddChar();
		f.AddSP(60);
		f.AddSP(60);
		// 60 + 60 = 120 is clipped to the 100 maximum.
		Assert.Equal(100, f.SP);
	}

	[Fact]
	public void TheCharactersAlwaysAbilitiesActAfreshAtEachRecompute()
	{
		AS_BattleCharacterClass f = AddChar(charID: 5);
		f.UpdateStatus();
		// The character's always ability 21 gives AttackDamageUp 20, that is, a factor of 1.2.
		Assert.Equal(1.2f, f.abilityFactor.AttackDamageFactor, 3);
	}
}
