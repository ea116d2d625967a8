using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;

/// <summary>
/// The battle screen: the fighters on both sides' grids, the leader, terrain and super skills that
/// act on them, the terrain states lying on each slot, the team queries the conditions ask, and the
/// snapshot that lets a battle resume. Effects, numbers and sounds are spawned from prefabs and
/// clips by name.
/// </summary>
public class AS_BattleMainClass : AS_BattleMainBaseClass {

	//! File name of the battle snapshot, beside the quest prediction save.
	public static string SNAPSHOT_SAVE = "/AS_TempData2.dat";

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

	public bool[] buttonSPFull = new bool[AS_BattleDefine.MAX_BATTLE_SLOT];
	protected GameObject[] spFullEffectArray = new GameObject[AS_BattleDefine.MAX_BATTLE_SLOT];

	//! Sprite names of the buff icons shown on each fighter, indexed [side, slot].
	public List<string>[,] buffIconArray = new List<string>[(int)AS_Side.TOTAL_SIDE, AS_BattleDefine.MAX_BATTLE_SLOT];

	public List<int> overkillSuccessList = new List<int>();
	public List<int> deadDropSuccessList = new List<int>();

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

	public List<AS_SupportInstance> GetTerrainStateList(AS_Side side, int slot) {
		return terrainStateArray[(int)side, slot];
	}

	//-------------------------------------------------------------
	// snapshot

	/// <summary>
	/// Writes what this battle gathered (terrain states on the slots, overkill and dead-drop
	/// successes) with the quest ID and timestamp of its prediction, encrypted under the prediction's
	/// key unless isDecode asks for plain text.
	/// </summary>
	public override void SaveSnapshot(bool isDecode) {
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		JSONObject root = new JSONObject();
		root.Add("id", prediction.ID);
		root.Add("timestamp", prediction.timestamp);

		JSONArray terrainArray = new JSONArray();
		for(int side = 0; side < (int)AS_Side.TOTAL_SIDE; side++) {
			for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
				foreach(AS_SupportInstance terrain in terrainStateArray[side, slot]) {
					JSONObject terrainObject = new JSONObject();
					terrainObject.Add("side", side);
					terrainObject.Add("slot", slot);
					terrainObject.Add("id", terrain.ID);
					terrainObject.Add("turn", terrain.curTurn);
					terrainArray.Add(terrainObject);
				}
			}
		}
		root.Add("terrainState", terrainArray);
		root.Add("overkillSuccess", BuildIntArray(overkillSuccessList));
		root.Add("deadDropSuccess", BuildIntArray(deadDropSuccessList));

		string text = root.ToTabString();
		if(!isDecode) {
			AS_Protect.SetKey(prediction.SAVE_KEY);
			AS_Protect.SetIV(prediction.SAVE_IV);
			AS_Protect.keySize = 256;
			AS_Protect.blockSize = 128;
			text = AS_Protect.EncryptRJ256(text);
		}
		File.WriteAllText(Application.persistentDataPath + SNAPSHOT_SAVE, text);
	}

	private JSONArray BuildIntArray(List<int> list) {
		JSONArray array = new JSONArray();
		foreach(int val in list) {
			array.Add(val);
		}
		return array;
	}

	/// <summary>
	/// Reads the quest prediction saved on entering the quest, then this battle's snapshot when it
	/// belongs to the same quest entry. False when no valid prediction was saved.
	/// </summary>
	public override bool LoadSnapshot() {
		AS_QuestPrediction prediction = AS_QuestPrediction.Instance;
		bool isDecode = AS_GlobalData.Instance.snapshotDecoded;
		prediction.LoadJSONFile(Application.persistentDataPath + AS_QuestPrediction.PREDICTION_SAVE, isDecode);
		if(!prediction.IsValid()) {
			return false;
		}
		prediction.isSnapshot = true;

		string path = Application.persistentDataPath + SNAPSHOT_SAVE;
		if(!File.Exists(path)) {
			return true;
		}
		string text = File.ReadAllText(path);
		JSONObject root = null;
		if(!isDecode) {
			AS_Protect.SetKey(prediction.SAVE_KEY);
			AS_Protect.SetIV(prediction.SAVE_IV);
			AS_Protect.keySize = 256;
			AS_Protect.blockSize = 128;
			string decode = AS_Protect.DecryptRJ256(text);
			if(decode != string.Empty)
				root = JSONObject.Parse(decode);
		}
		if(root == null)
			root = JSONObject.Parse(text);
		if(root == null || (int)root.GetNumber("id") != prediction.ID || (int)root.GetNumber("timestamp") != prediction.timestamp) {
			return true;
		}

		for(int side = 0; side < (int)AS_Side.TOTAL_SIDE; side++) {
			for(int slot = 0; slot < AS_BattleDefine.MAX_BATTLE_SLOT; slot++) {
				terrainStateArray[side, slot].Clear();
			}
		}
		foreach(JSONValue value in root.GetValue("terrainState").Array) {
			AS_TerrainStateInstance terrain = new AS_TerrainStateInstance((int)value.Obj.GetNumber("id"));
			terrain.curTurn = (int)value.Obj.GetNumber("turn");
			terrainStateArray[(int)value.Obj.GetNumber("side"), (int)value.Obj.GetNumber("slot")].Add(terrain);
		}
		overkillSuccessList.Clear();
		foreach(JSONValue value in root.GetValue("overkillSuccess").Array) {
			overkillSuccessList.Add((int)value.Number);
		}
		deadDropSuccessList.Clear();
		foreach(JSONValue value in root.GetValue("deadDropSuccess").Array) {
			deadDropSuccessList.Add((int)value.Number);
		}
		return true;
	}

	//-------------------------------------------------------------
	// roster, attacks and drops

	public override void RemoveChar(int side, int slot) {
		charArray[side, slot] = null;
	}

	public override void DoAttack(GameObject fromObject, AS_ActionDefine action, int _skillID, int _terrainStateID, AS_EnemySpawn enemySpawn, GameObject targetObject) {}

	public override void AddDropEgg(int eggID, int eggLevel, int eggSync, Vector3 pos, bool isOverkill) {}
	public override void AddDropItem(int itemID, int itemCount, Vector3 pos, bool isOverkill) {}
	public override void AddDropPoint(int point, Vector3 pos, bool isOverkill) {}
	public override void AddDropExGachaTicket(int exGachaTicketID, Vector3 pos, bool isOverkill) {}

	//! Reported to the server with the quest result.
	public override void AddOverkillSuccess(int overkillID) {
		overkillSuccessList.Add(overkillID);
	}

	public override void AddDeadDropSuccess(int deadDropID) {
		deadDropSuccessList.Add(deadDropID);
	}

	public override void SpawnDrop(int dropType, int dropValue, int dropCount, Vector3 pos) {}
	public override void SpawnOverkillDrop(int dropType, int dropValue, int dropCount, Vector3 pos) {}

	public override void SpawnChar(AS_Side _side, int motherCharID, AS_EnemySpawn spawnChar) {}
	public override void CheckMotherKillSpawn(AS_Side _side, int motherCharID) {}

	//-------------------------------------------------------------
	// effects, numbers and sounds

	public override GameObject LoadEffectPrefab(string effectName, Dictionary<string, GameObject> map) {
		GameObject prefab = null;
		if(!map.TryGetValue(effectName, out prefab)) {
			prefab = Resources.Load("Effect/" + effectName, typeof(GameObject)) as GameObject;
			map[effectName] = prefab;
		}
		return prefab;
	}

	public override GameObject LoadParticlePrefab(string effectName, Dictionary<string, GameObject> map) {
		GameObject prefab = null;
		if(!map.TryGetValue(effectName, out prefab)) {
			prefab = Resources.Load("Particle/" + effectName, typeof(GameObject)) as GameObject;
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

	public override void StopEffectObject(GameObject effectObject) {
		Destroy(effectObject);
	}

	public override void PlayOverkillEffect() {
		SpawnParticle("Overkill", false);
	}

	public override GameObject SpawnHitText(AS_HitTextType _type, float x, float y, float z, bool isRandomPos) {
		return SpawnObject(Resources.Load("Battle/HitText" + _type, typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override GameObject SpawnHitNum(int number, float x, float y, float z, bool isCritical) {
		return SpawnObject(Resources.Load(isCritical ? "Battle/CriticalNum" : "Battle/HitNum", typeof(GameObject)) as GameObject, new Vector3(x, y, z));
	}

	public override GameObject SpawnReflectHitNum(int number, float x, float y, float z) {
		return SpawnObject(Resources.Load("Battle/ReflectNum", typeof(GameObject)) as GameObject, new Vector3(x, y, z));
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

	public override void PlaySound(string resName) {
		AudioSource source = GetComponent<AudioSource>();
		if(source == null) {
			source = gameObject.AddComponent<AudioSource>();
		}
		source.PlayOneShot((AudioClip)LoadSound(resName));
	}

	public override void PlayVoice(int CharID, AS_VoiceType type) {}

	public override UnityEngine.Object LoadSound(string resName) {
		return Resources.Load("Sound/" + resName, typeof(AudioClip));
	}

	/// <summary>
	/// Plays the quest's BGM from the start, looping.
	/// </summary>
	public override void EditorRestartBGM() {
		if(bgmSource == null) {
			GameObject bgmObject = new GameObject();
			bgmObject.name = "BGM";
			bgmObject.transform.parent = transform;
			bgmSource = bgmObject.AddComponent<AudioSource>();
		}
		bgmSource.loop = true;
		bgmSource.PlayOneShot((AudioClip)LoadSound(AS_QuestPrediction.Instance.BGM));
	}

	//-------------------------------------------------------------
	// UI

	/// <summary>
	/// The slot's button shows the SP-full effect once until the SP is spent.
	/// </summary>
	public override void SetButtonSPFull(int iSlot) {
		if(buttonSPFull[iSlot]) {
			return;
		}
		buttonSPFull[iSlot] = true;
		spFullEffectArray[iSlot] = SpawnParticle(SP_FULL_EFFECT, true);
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

	public override void AddSuperSkillInstance(AS_Side side, AS_SupportInstance skillInstance) {
		if(side == AS_Side.PLAYER_SIDE) {
			playerSuperSkillInstanceList.Add(skillInstance);
		}
		else {
			enemySuperSkillInstanceList.Add(skillInstance);
		}
		UpdateSideStatus(AS_Side.PLAYER_SIDE);
		UpdateSideStatus(AS_Side.ENEMY_SIDE);
	}

	/// <summary>
	/// Ends the super skills that side cast; leader and terrain skills stay.
	/// </summary>
	public override void RemoveAllSkill(AS_Side side) {
		if(side == AS_Side.PLAYER_SIDE) {
			playerSuperSkillInstanceList.Clear();
		}
		else {
			enemySuperSkillInstanceList.Clear();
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
