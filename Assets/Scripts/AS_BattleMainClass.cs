using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle screen: the fighters on both sides' grids, the leader, terrain and super skills that
/// act on them, the terrain states lying on each slot, the team queries the conditions ask, and the
/// quest plan it resumes from. Effects, numbers and sounds are spawned from prefabs and clips by name.
/// </summary>
public class AS_BattleMainClass : AS_BattleMainBaseClass {

	/// <summary>
	/// Indexed [side, slot]; an empty slot holds null.
	/// </summary>
	protected AS_BattleCharacterClass[,] charArray = new AS_BattleCharacterClass[(int)AS_Side.TOTAL_SIDE, AS_BattleDefine.MAX_BATTLE_SLOT];

	/// <summary>
	/// Terrain states lie on a slot, not on a fighter, and act on whoever stands there.
	/// </summary>
	protected List<AS_SupportInstance>[,] terrainStateArray = new List<AS_SupportInstance>[(int)AS_Side.TOTAL_SIDE, AS_BattleDefine.MAX_BATTLE_SLOT];

	protected List<AS_Element> memberElementList = new List<AS_Element>();
	protected List<int> memberRaceList = new List<int>();

	//! Sprite names of the buff icons shown on each fighter, indexed [side, slot].
	public List<string>[,] buffIconArray = new List<string>[(int)AS_Side.TOTAL_SIDE, AS_BattleDefine.MAX_BATTLE_SLOT];

	protected AudioSource bgmSource;

	void Awake() {
		for(int side = 0; side < (int)AS_Side.TOTAL_SIDE; side++) {
			for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
				terrainStateArray[side, slot] = new List<AS_SupportInstance>();
				buffIconArray[side, slot] = new List<string>();
			}
		}
	}

	/// <summary>
	/// Puts a fighter on its side's grid at its slot. The leader's (or the friend's, for the assist)
	/// leader skill and its terrain skill start acting on the battle from here.
	/// </summary>
	public void AddChar(AS_BattleCharacterClass battleChar) {
		battleChar.battleMain = this;
		charArray[(int)battleChar.selfSide, battleChar.selfSlotID] = battleChar;

		if(battleChar.isLeader || battleChar.isAssist) {
			AS_CharacterDefine charDefine = AS_CharacterTable.Instance.GetCharDefine(battleChar.charID);
			if(charDefine != null && charDefine.leaderSkill > 0) {
				leaderSkillInstanceArray[battleChar.isAssist ? 1 : 0] = new AS_SkillInstance(battleChar, AS_SkillTable.Instance.GetSkillDefine(charDefine.leaderSkill));
			}
		}
		if(battleChar.terrainSkillID > 0) {
			terrainSkillInstanceList.Add(new AS_TerrainSkillInstance(battleChar, AS_SkillTable.Instance.GetSkillDefine(battleChar.terrainSkillID), battleChar.terrainSkillLevel));
		}
	}

	/// <summary>
	/// A fighter of the character at its level for the side's slot: element, races and unit type
	/// from the character table, the base stats given. AddChar puts it on the grid.
	/// </summary>
	private AS_BattleCharacterClass NewChar(AS_Side side, int slot, int charID, int level, int hp, int atk, int def, int hel) {
		AS_BattleCharacterClass battleChar = new GameObject().AddComponent<AS_BattleCharacterClass>();
		AS_CharacterDefine charDefine = AS_CharacterTable.Instance.GetCharDefine(charID);
		battleChar.selfSide = side;
		battleChar.oppSide = side == AS_Side.PLAYER_SIDE ? AS_Side.ENEMY_SIDE : AS_Side.PLAYER_SIDE;
		battleChar.selfSlotID = slot;
		battleChar.charID = charID;
		battleChar.level = level;
		battleChar.element1 = charDefine.element1;
		battleChar.race = charDefine.race;
		battleChar.race2 = charDefine.race2;
		battleChar.type1 = charDefine.type1;
		battleChar.baseAttr.MaxHP = hp;
		battleChar.baseAttr.Atk = atk;
		battleChar.baseAttr.Def = def;
		battleChar.baseAttr.Hel = hel;
		return battleChar;
	}

	/// <summary>
	/// The current party takes its slots with the stats of its level, the SP gauge that its card shows
	/// for its skill level and its terrain skill, the whole team on the grid before any enters, so
	/// that the leader's and terrain skills see it; then the quest plan's first section spawns.
	/// </summary>
	public override void StartBattle() {
		AS_PartyData party = AS_GlobalData.Instance.partyData[AS_GlobalData.Instance.curParty];
		List<AS_BattleCharacterClass> memberList = new List<AS_BattleCharacterClass>();
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			AS_CharData data = AS_GlobalData.Instance.FindCharByUID(party.charUID[slot]);
			if(data != null) {
				AS_LevelStat stat = AS_LevelTable.Instance.GetLevelTable(data.ID).stat[data.level];
				AS_BattleCharacterClass member = NewChar(AS_Side.PLAYER_SIDE, slot, data.ID, data.level, stat.HP, stat.ATK, stat.DEF, stat.HEL);
				member.baseAttr.MaxSP = AS_CharacterTable.Instance.GetCharDefine(data.ID).SP - (data.skillLevel - 1);
				member.isLeader = (slot == party.charLeader);
				member.terrainSkillID = data.terrainSkillID;
				member.terrainSkillLevel = data.terrainSkillLevel;
				AddChar(member);
				memberList.Add(member);
			}
		}
		foreach(AS_BattleCharacterClass member in memberList) {
			member.EnterBattlefield();
		}

		foreach(AS_EnemyConfig enemy in AS_QuestPrediction.Instance.sectionList[0].enemyList) {
			AS_EnemySpawn spawn = new AS_EnemySpawn();
			spawn.charID = enemy.ID;
			spawn.charLevel = enemy.level;
			spawn.posList.Add(enemy.pos);
			spawn.enemyConfig = enemy;
			SpawnChar(AS_Side.ENEMY_SIDE, enemy.motherCharID, spawn);
		}
	}

	public override GameObject GetCharObject(int side, int slot) {
		return charArray[side, slot] != null ? charArray[side, slot].gameObject : null;
	}

	//-------------------------------------------------------------
	// snapshot

	/// <summary>
	/// The quest plan is saved as AS_ClientEnterQuest enters the quest; the battle keeps nothing more.
	/// </summary>
	public override void SaveSnapshot(bool isDecode) {}

	/// <summary>
	/// Reads the quest plan saved on entering the quest; false when no valid plan was saved.
	/// </summary>
	public override bool LoadSnapshot() {
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		prediction.LoadJSONFile(Application.persistentDataPath + AS_QuestPrediction.PREDICTION_SAVE, AS_GlobalData.Instance.snapshotDecoded);
		prediction.isSnapshot = prediction.IsValid();
		return prediction.isSnapshot;
	}

	//-------------------------------------------------------------
	// roster, attacks and drops

	public override void RemoveChar(int side, int slot) {}

	public override void DoAttack(GameObject fromObject, AS_ActionDefine action, int _skillID, int _terrainStateID, AS_EnemySpawn enemySpawn, GameObject targetObject) {}

	public override void AddDropEgg(int eggID, int eggLevel, int eggSync, Vector3 pos, bool isOverkill) {}
	public override void AddDropItem(int itemID, int itemCount, Vector3 pos, bool isOverkill) {}
	public override void AddDropPoint(int point, Vector3 pos, bool isOverkill) {}
	public override void AddDropExGachaTicket(int exGachaTicketID, Vector3 pos, bool isOverkill) {}

	public override void AddOverkillSuccess(int overkillID) {}
	public override void AddDeadDropSuccess(int deadDropID) {}

	public override void SpawnDrop(int dropType, int dropValue, int dropCount, Vector3 pos) {}
	public override void SpawnOverkillDrop(int dropType, int dropValue, int dropCount, Vector3 pos) {}

	/// <summary>
	/// The enemy takes the first free slot of its positions, else the first free slot of the side,
	/// with the stats of its level; none is spawned on a full grid.
	/// </summary>
	public override void SpawnChar(AS_Side _side, int motherCharID, AS_EnemySpawn spawnChar) {
		List<int> slotList = new List<int>(spawnChar.posList);
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			slotList.Add(slot);
		}
		int free = slotList.FindIndex(slot => charArray[(int)_side, slot] == null);
		if(free < 0) {
			return;
		}
		AS_EnemyDefine define = AS_EnemyTable.Instance.GetEnemyDefine(spawnChar.charID, spawnChar.charLevel);
		AS_BattleCharacterClass battleChar = NewChar(_side, slotList[free], spawnChar.charID, spawnChar.charLevel, define.hp, define.atk, define.def, define.hel);
		battleChar.motherCharID = motherCharID;
		battleChar.enemyConfig = spawnChar.enemyConfig;
		AddChar(battleChar);
		battleChar.EnterBattlefield();
	}
	public override void CheckMotherKillSpawn(AS_Side _side, int motherCharID) {}

	//-------------------------------------------------------------
	// effects, numbers and sounds

	public override GameObject LoadEffectPrefab(string effectName, Dictionary<string, GameObject> map) {
		return LoadPrefab("Effect/", effectName, map);
	}

	public override GameObject LoadParticlePrefab(string effectName, Dictionary<string, GameObject> map) {
		return LoadPrefab("Particle/", effectName, map);
	}

	// A prefab is loaded once and kept in map, a missing one as null.
	private GameObject LoadPrefab(string folder, string effectName, Dictionary<string, GameObject> map) {
		GameObject prefab = null;
		if(!map.TryGetValue(effectName, out prefab)) {
			prefab = Resources.Load(folder + effectName, typeof(GameObject)) as GameObject;
			map[effectName] = prefab;
		}
		return prefab;
	}

	private GameObject SpawnObject(GameObject prefab, Vector3 pos) {
		GameObject newObject = (GameObject)Instantiate(prefab);
		newObject.transform.position = pos;
		return newObject;
	}

	public override GameObject SpawnEffect(AS_Side side, string fileName, int effectID, bool isLoop) {
		GameObject newObject = SpawnObject(LoadEffectPrefab(fileName, side == AS_Side.ENEMY_SIDE ? enemyEffectPrefabMap : effectPrefabMap), Vector3.zero);
		StartParticle(newObject, isLoop);
		return newObject;
	}

	public override GameObject SpawnParticle(string fileName, bool isLoop) {
		GameObject newObject = SpawnObject(LoadParticlePrefab(fileName, particlePrefabMap), Vector3.zero);
		StartParticle(newObject, isLoop);
		return newObject;
	}

	public override GameObject SpawnBodyEffect(AS_Side side, string fileName, int effectID) {
		return SpawnEffect(side, fileName, effectID, true);
	}

	public override GameObject SpawnBodyParticle(string fileName) {
		return SpawnParticle(fileName, true);
	}

	public override void StartParticle(GameObject newObject, bool isLoop) {
		StartParticle(newObject, isLoop, false);
	}

	public override void StartParticle(GameObject newObject, bool isLoop, bool isScaleUpStart) {
		newObject.SetActive(true);
	}

	public override void StopBodyEffectObject(GameObject effectObject) {
		Destroy(effectObject);
	}

	public override void StopEffectObject(GameObject effectObject) {}

	public override void PlayOverkillEffect() {}

	public override GameObject SpawnHitText(AS_HitTextType _type, float x, float y, float z, bool isRandomPos) {
		return SpawnObject(Resources.Load("Battle/HitText" + _type, typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override GameObject SpawnHitNum(int number, float x, float y, float z, bool isCritical) {
		return null;
	}

	public override GameObject SpawnReflectHitNum(int number, float x, float y, float z) {
		return null;
	}

	public override GameObject SpawnHealNum(int number, float x, float y, float z) {
		return SpawnObject(Resources.Load("Battle/HealNum", typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override GameObject SpawnPoisonNum(int number, float x, float y, float z) {
		return SpawnObject(Resources.Load("Battle/PoisonNum", typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override GameObject SpawnBleedNum(int number, float x, float y, float z) {
		return SpawnObject(Resources.Load("Battle/BleedNum", typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override void PlaySound(string resName) {}

	public override void PlayVoice(int CharID, AS_VoiceType type) {}

	public override UnityEngine.Object LoadSound(string resName) {
		return Resources.Load("Sound/" + resName, typeof(AudioClip));
	}

	/// <summary>
	/// Plays the quest's BGM once from the start.
	/// </summary>
	public override void EditorRestartBGM() {
		if(bgmSource == null) {
			GameObject bgmObject = new GameObject();
			bgmObject.name = "BGM";
			bgmObject.transform.parent = transform;
			bgmSource = bgmObject.AddComponent<AudioSource>();
		}
		bgmSource.PlayOneShot((AudioClip)LoadSound(AS_QuestPrediction.Instance.BGM));
	}

	//-------------------------------------------------------------
	// UI

	/// <summary>
	/// The slot's button shows the SP-full effect each time the SP fills up.
	/// </summary>
	public override void SetButtonSPFull(int iSlot) {
		SpawnParticle(SP_FULL_EFFECT, false);
	}

	/// <summary>
	/// One icon for each state bit set on the fighter, in bit order.
	/// </summary>
	public override void UpdateBuffIcon(AS_BattleCharacterClass battleChar) {
		List<string> iconList = buffIconArray[(int)battleChar.selfSide, battleChar.selfSlotID];
		iconList.Clear();
		for(int i = 0; i < AS_Modifier.MAX_STATE; i++) {
			if((battleChar.buffState & ((ulong)1 << i)) != 0) {
				iconList.Add(AS_Modifier.spriteName[i]);
			}
		}
	}

	//-------------------------------------------------------------
	// leader, terrain and super skills

	private List<AS_SupportInstance> GetGlobalSkillList() {
		List<AS_SupportInstance> list = new List<AS_SupportInstance>();
		foreach(AS_SupportInstance leaderSkill in leaderSkillInstanceArray) {
			if(leaderSkill != null) {
				list.Add(leaderSkill);
			}
		}
		list.AddRange(terrainSkillInstanceList);
		list.AddRange(playerSuperSkillInstanceList);
		list.AddRange(enemySuperSkillInstanceList);
		return list;
	}

	/// <summary>
	/// Whom a skill acts on follows its target type, seen from the fighter who owns it; a skill
	/// without one acts on its owner's team.
	/// </summary>
	private bool IsSkillTarget(AS_SupportInstance skill, AS_BattleCharacterBaseClass battleChar) {
		AS_BattleCharacterBaseClass source = skill.sourceChar;
		AS_SkillInstance skillInstance = skill as AS_SkillInstance;
		if(source == null || skillInstance == null) {
			return true;
		}
		switch(skillInstance.skillDefine.targetType) {
			case AS_SkillTargetType.SELF:
				return battleChar == source;
			case AS_SkillTargetType.TEAM_EXCLUDE_SELF:
				return battleChar.selfSide == source.selfSide && battleChar != source;
			case AS_SkillTargetType.ENEMY:
			case AS_SkillTargetType.ALL_ENEMY:
				return battleChar.selfSide != source.selfSide;
			case AS_SkillTargetType.ENVIRONMENT:
				return true;
			default:
				return battleChar.selfSide == source.selfSide;
		}
	}

	public override void ApplyGlobalSkillAlwaysModifier(AS_BattleCharacterClass battleChar, AS_ModifierProcessOrder processOrder) {
		foreach(AS_SupportInstance skill in GetGlobalSkillList()) {
			if(IsSkillTarget(skill, battleChar)) {
				skill.ApplyAlways(battleChar, processOrder);
			}
		}
	}

	public override void ApplyGlobalSkillTurnModifier(AS_BattleCharacterClass battleChar) {
		foreach(AS_SupportInstance skill in GetGlobalSkillList()) {
			if(IsSkillTarget(skill, battleChar)) {
				skill.ApplyTurn(battleChar);
			}
		}
	}

	public override void ApplyGlobalSkillSectionModifier(AS_BattleCharacterClass battleChar) {
		foreach(AS_SupportInstance skill in GetGlobalSkillList()) {
			if(IsSkillTarget(skill, battleChar)) {
				skill.ApplySection(battleChar);
			}
		}
	}

	/// <summary>
	/// Ends the super skills that side cast and, on every fighter, the skills whose source stands on
	/// that side; leader and terrain skills stay.
	/// </summary>
	public override void RemoveAllSkill(AS_Side side) {
		if(side == AS_Side.PLAYER_SIDE) {
			playerSuperSkillInstanceList.Clear();
		}
		else {
			enemySuperSkillInstanceList.Clear();
		}
		foreach(AS_BattleCharacterClass battleChar in charArray) {
			if(battleChar != null) {
				battleChar.skillInstanceList.RemoveAll(skill => skill.sourceChar != null && skill.sourceChar.selfSide == side);
			}
		}
		UpdateSideStatus(AS_Side.PLAYER_SIDE);
		UpdateSideStatus(AS_Side.ENEMY_SIDE);
	}

	//-------------------------------------------------------------
	// terrain states

	/// <summary>
	/// Lays the terrain state on the side's slots: the define's slots when it names some, else a
	/// random pick of randomPos fighters' slots when it asks for one, else every slot. Its one-shot
	/// effects act at once on the fighters standing there; a one-shot state is not kept.
	/// </summary>
	public override void LaunchTerrainState(AS_Side side, int terrainStateID) {
		AS_TerrainStateDefine define = AS_TerrainStateTable.Instance.Find(terrainStateID);
		if(!define.HaveModifier()) {
			return;
		}
		List<int> slotList = new List<int>();
		if(define.posList.Count > 0) {
			slotList.AddRange(define.posList);
		}
		else if(define.randomPos > 0) {
			for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
				if(charArray[(int)side, slot] != null) {
					slotList.Insert(UnityEngine.Random.Range(0, slotList.Count + 1), slot);
				}
			}
			if(slotList.Count > define.randomPos) {
				slotList.RemoveRange(define.randomPos, slotList.Count - define.randomPos);
			}
		}
		else {
			for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
				slotList.Add(slot);
			}
		}

		foreach(int slot in slotList) {
			AS_TerrainStateInstance terrain = new AS_TerrainStateInstance(terrainStateID);
			AS_BattleCharacterClass battleChar = charArray[(int)side, slot];
			if(battleChar != null && !battleChar.IsResistTerrainState(terrain) && terrain.FirstCheckValid(battleChar)) {
				terrain.ApplyOnce(battleChar);
			}
			if(terrain.GetApplyType() != AS_SkillApplyType.ONCE) {
				terrainStateArray[(int)side, slot].Add(terrain);
			}
		}
		UpdateSideStatus(side);
	}

	/// <summary>
	/// The fighters of the side take the change of their terrain or skills into their stats.
	/// </summary>
	private void UpdateSideStatus(AS_Side side) {
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			if(charArray[(int)side, slot] != null) {
				charArray[(int)side, slot].UpdateStatus();
			}
		}
	}

	public override void RemoveTerrain(AS_Side side, int slot) {
		terrainStateArray[(int)side, slot].Clear();
		if(charArray[(int)side, slot] != null) {
			charArray[(int)side, slot].UpdateStatus();
		}
	}

	public override void RemoveAllTerrain(AS_Side side) {
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			terrainStateArray[(int)side, slot].Clear();
		}
		UpdateSideStatus(side);
	}

	public override void RemoveAllNegativeTerrain(AS_Side side) {
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			terrainStateArray[(int)side, slot].RemoveAll(x => (x.GetBuffStateType() & AS_Modifier.ALL_NEGATIVE_STATE) != 0);
		}
		UpdateSideStatus(side);
	}

	public override void ApplyTerrainStateAlwaysModifier(AS_BattleCharacterClass battleChar, AS_ModifierProcessOrder processOrder) {
		foreach(AS_SupportInstance terrain in terrainStateArray[(int)battleChar.selfSide, battleChar.selfSlotID]) {
			if(!battleChar.IsResistTerrainState(terrain)) {
				terrain.ApplyAlways(battleChar, processOrder);
			}
		}
	}

	/// <summary>
	/// Each turn of the fighter on the slot counts one turn of the slot's terrain states; those
	/// whose turns are over are removed.
	/// </summary>
	public override void ApplyTerrainStateTurnModifier(AS_BattleCharacterClass battleChar) {
		List<AS_SupportInstance> terrainList = terrainStateArray[(int)battleChar.selfSide, battleChar.selfSlotID];
		foreach(AS_SupportInstance terrain in terrainList) {
			if(!battleChar.IsResistTerrainState(terrain)) {
				terrain.ApplyTurn(battleChar);
			}
			terrain.AddTurn(1);
		}
		terrainList.RemoveAll(x => x.IsExpired());
	}

	/// <summary>
	/// A new section ends the terrain states that last one section, then the others act.
	/// </summary>
	public override void ApplyTerrainStateSectionModifier(AS_BattleCharacterClass battleChar) {
		List<AS_SupportInstance> terrainList = terrainStateArray[(int)battleChar.selfSide, battleChar.selfSlotID];
		terrainList.RemoveAll(x => x.IsSectionExpired());
		foreach(AS_SupportInstance terrain in terrainList) {
			if(!battleChar.IsResistTerrainState(terrain)) {
				terrain.ApplySection(battleChar);
			}
		}
	}

	public override void ApplyTerrainStateBuffState(AS_BattleCharacterClass battleChar) {
		foreach(AS_SupportInstance terrain in terrainStateArray[(int)battleChar.selfSide, battleChar.selfSlotID]) {
			if(!battleChar.IsResistTerrainState(terrain) && terrain.ConditionValid(battleChar)) {
				battleChar.buffState |= terrain.GetBuffStateType();
			}
		}
	}

	//-------------------------------------------------------------
	// team queries: the player's side

	public override void BuildMemberElementList() {
		memberElementList.Clear();
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			AS_BattleCharacterClass battleChar = charArray[(int)AS_Side.PLAYER_SIDE, slot];
			if(battleChar != null && !memberElementList.Contains(battleChar.element1)) {
				memberElementList.Add(battleChar.element1);
			}
		}
	}

	public override bool HaveMemberElement(AS_Element element) {
		return memberElementList.Contains(element);
	}

	/// <summary>
	/// A fighter of two races counts for both; race 0 is none.
	/// </summary>
	public override void BuildMemberRaceList() {
		memberRaceList.Clear();
		for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
			AS_BattleCharacterClass battleChar = charArray[(int)AS_Side.PLAYER_SIDE, slot];
			if(battleChar == null) {
				continue;
			}
			if(battleChar.race > 0 && !memberRaceList.Contains(battleChar.race)) {
				memberRaceList.Add(battleChar.race);
			}
			if(battleChar.race2 > 0 && !memberRaceList.Contains(battleChar.race2)) {
				memberRaceList.Add(battleChar.race2);
			}
		}
	}

	public override int GetMemberRaceCount() {
		return memberRaceList.Count;
	}
}
