/*
 * Defines the base class that every concrete battle controller derives from. Shared battle state
 * lives here: chain settings, the current side, a nested overlay counter, leader, terrain and
 * super skill instances, and name-keyed prefab caches with preload counts. Each battle operation
 * is either abstract, so a subclass must supply it, or virtual with an empty body, or a default
 * result of null, zero or -1. The methods cover snapshots, attacks, drops, effects, damage
 * numbers, sound, modifiers, terrain, spawning, and debug and editor hooks. Code outside the class
 * reaches all of these through one reference of this type.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AS_BattleMainBaseClass : MonoBehaviour {

	public bool	IsEditing;
	
	public bool isAuto;
	
	/// <summary>
	/// Starts at 1; this class only stores it and never reads or changes it.
	/// </summary>
	public float chainSuperFactor = 1f;
	
	public List<int> chainSkillCharIDList = new List<int>();

	/// <summary>
	/// The one value that CheckSide compares against.
	/// </summary>
	public AS_Side				curSide;

	/// <summary>
	/// isOverlay and overlayTime change only when overlayCount moves from 0 to 1 or falls to 0 or
	/// below. Nothing in this class touches overlayAlpha.
	/// </summary>
	protected	bool			isOverlay;
	protected	float			overlayTime;
	protected	float			overlayAlpha;
	protected	int				overlayCount;

	/// <summary>
	/// Holds exactly two slots, and each stays null until a subclass assigns it.
	/// GetLeaderSkillInstance indexes this array directly, so any index other than 0 or 1 throws
	/// IndexOutOfRangeException.
	/// </summary>
	protected AS_SupportInstance[] leaderSkillInstanceArray = new AS_SupportInstance[2];
	/// <summary>
	/// The getters below return these list objects themselves, so a caller that adds or removes
	/// entries changes the controller's own state.
	/// </summary>
	protected List<AS_SupportInstance> terrainSkillInstanceList = new List<AS_SupportInstance>();
	protected List<AS_SupportInstance> playerSuperSkillInstanceList = new List<AS_SupportInstance>();
	protected List<AS_SupportInstance> enemySuperSkillInstanceList = new List<AS_SupportInstance>();

	/// <summary>
	/// Prefab caches keyed by resource name, with a separate pair for enemies. LoadEffectPrefab and
	/// LoadParticlePrefab take the map as a parameter, so the caller decides which cache is used.
	/// </summary>
	public Dictionary<string, GameObject>	effectPrefabMap = new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject>	particlePrefabMap	= new Dictionary<string, GameObject>();

	public Dictionary<string, GameObject>	enemyEffectPrefabMap	= new Dictionary<string, GameObject>();
	public Dictionary<string, GameObject>	enemyParticlePrefabMap	= new Dictionary<string, GameObject>();
	
	/// <summary>
	/// These are static but not readonly, so any code can reassign them at runtime, and every
	/// controller would then see the new name.
	/// </summary>
	public static string SP_FULL_EFFECT		= "EffectParticle_Power";
	public static string HEALING_EFFECT		= "EffectParticle_Healing01";
	public static string SP_ADD_EFFECT		= "EffectParticle_AddSP02";
	public static string KILLER_EFFECT		= "EffectParticle_AddSP03";

	/// <summary>
	/// Counts per resource name; this class never fills or reads them.
	/// </summary>
	public Dictionary<string, int>	toPreloadEffectCount	= new Dictionary<string, int>();
	public Dictionary<string, int>	toPreloadParticleCount	= new Dictionary<string, int>();

	public virtual void StartBattle() {}
	public abstract void SaveSnapshot(bool isDecode);
	public abstract bool LoadSnapshot();
	
	/// <summary>
	/// The defaults return null and Vector3.zero, so callers must handle a missing character when a
	/// subclass does not override these.
	/// </summary>
	public virtual GameObject GetCharObject(int side, int slot) { return null; }
	public virtual Vector3 GetCharBasePos(int side, int slot) { return Vector3.zero; }
	
	public abstract void RemoveChar(int side, int slot);

	public abstract void DoAttack(GameObject fromObject, AS_ActionDefine action, int _skillID, int _terrainStateID, AS_EnemySpawn enemySpawn, GameObject targetObject);

	public abstract void AddDropEgg(int eggID, int eggLevel, int eggSync, Vector3 pos, bool isOverkill);
	public abstract void AddDropItem(int itemID, int itemCount, Vector3 pos, bool isOverkill);
	public abstract void AddDropPoint(int point, Vector3 pos, bool isOverkill);
	public abstract void AddDropExGachaTicket(int exGachaTicketID, Vector3 pos, bool isOverkill);
	public abstract void AddOverkillSuccess(int overkillID);
	public abstract void AddDeadDropSuccess(int deadDropID);

	public abstract GameObject SpawnEffect(AS_Side side, string fileName, int effectID, bool isLoop);
	public abstract GameObject SpawnParticle(string fileName, bool isLoop);
	public abstract GameObject SpawnBodyEffect(AS_Side side, string fileName, int effectID);
	public abstract GameObject SpawnBodyParticle(string fileName);

	/// <summary>
	/// There are two overloads, and a subclass must implement both. The shorter one carries no
	/// isScaleUpStart argument.
	/// </summary>
	public abstract void StartParticle(GameObject newObject, bool isLoop);
	public abstract void StartParticle(GameObject newObject, bool isLoop, bool isScaleUpStart);

	public abstract GameObject SpawnHitText(AS_HitTextType _type, float x, float y, float z, bool isRandomPos);
	public abstract GameObject SpawnHitNum(int number, float x, float y, float z, bool isCritical);
	public abstract GameObject SpawnReflectHitNum(int number, float x, float y, float z);
	public abstract GameObject SpawnHealNum(int number, float x, float y, float z);
	public abstract GameObject SpawnPoisonNum(int number, float x, float y, float z);
	public abstract GameObject SpawnBleedNum(int number, float x, float y, float z);
	
	public abstract void PlayOverkillEffect();
	
	public abstract void SpawnDrop(int dropType, int dropValue, int dropCount, Vector3 pos);
	public abstract void SpawnOverkillDrop(int dropType, int dropValue, int dropCount, Vector3 pos);

	public abstract void PlaySound(string resName);

	public abstract void PlayVoice(int CharID, AS_VoiceType type);
	
	public abstract UnityEngine.Object LoadSound(string resName);

	/// <summary>
	/// The base version returns null and leaves the map untouched.
	/// </summary>
	public virtual GameObject LoadEffectPrefab(string effectName, Dictionary<string, GameObject> map) {
		return null;
	}

	public virtual GameObject LoadParticlePrefab(string effectName, Dictionary<string, GameObject> map) {
		return null;
	}

	public abstract void SetButtonSPFull(int iSlot);

	/// <summary>
	/// The button hooks do nothing by default, so controllers without buttons can ignore them.
	/// </summary>
	public virtual void EnablePlayerButton(int iSlot, bool isEnable) {}
	public virtual void EnablePlayerButtonSkill(int iSlot, bool isEnable) {}
	public virtual void EnablePlayerButtonMove(int iSlot, bool isEnable) {}
	public virtual void EnablePlayerButtonPressure(int iSlot, bool isEnable) {}

	public virtual void ShakeButton(int iSlot) {}

	
	public abstract void ApplyGlobalSkillAlwaysModifier(AS_BattleCharacterClass battleChar, AS_ModifierProcessOrder processOrder);
	public abstract void ApplyGlobalSkillTurnModifier(AS_BattleCharacterClass battleChar);
	public abstract void ApplyGlobalSkillSectionModifier(AS_BattleCharacterClass battleChar);
	
	public abstract void ApplyTerrainStateAlwaysModifier(AS_BattleCharacterClass battleChar, AS_ModifierProcessOrder processOrder);
	public abstract void ApplyTerrainStateTurnModifier(AS_BattleCharacterClass battleChar);
	public abstract void ApplyTerrainStateSectionModifier(AS_BattleCharacterClass battleChar);
	public abstract void ApplyTerrainStateBuffState(AS_BattleCharacterClass battleChar);

	public abstract	void UpdateBuffIcon(AS_BattleCharacterClass battleChar);

	public abstract	void StopBodyEffectObject(GameObject effectObject);
	public abstract	void StopEffectObject(GameObject effectObject);

	public abstract void BuildMemberElementList();
	public abstract bool HaveMemberElement(AS_Element element);

	public abstract void BuildMemberRaceList();
	public abstract int GetMemberRaceCount();

	public virtual void SetTargetHPBar(AS_BattleCharacterClass battleChar, int targetSlot, int lastHP, int HP, int maxHP, int barrier, AS_Element element, int lastOverkill, int curOverkill, int maxOverkill) {}
	public virtual void SetAllyHP(int slot, int HP, int MaxHP, int barrier) {}
	public virtual void SetAllySP(int slot, int SP, int MaxSP) {}
	
	/// <summary>
	/// There is no null check, so an unassigned slot comes back as null.
	/// </summary>
	public AS_SupportInstance GetLeaderSkillInstance(int index) {
		return leaderSkillInstanceArray[index];
	}

	public List<AS_SupportInstance> GetTerrainSkillInstanceList() {
		return terrainSkillInstanceList;
	}

	public List<AS_SupportInstance> GetPlayerSuperSkillInstanceList() {
		return playerSuperSkillInstanceList;
	}

	public List<AS_SupportInstance> GetEnemySuperSkillInstanceList() {
		return enemySuperSkillInstanceList;
	}

	public virtual void AddSuperSkillInstance(AS_Side side, AS_SupportInstance skillInstance) {}

	/// <summary>
	/// Overlays nest through a counter. For example, two StartOverlay calls followed by one
	/// EndOverlay leave isOverlay true, and only the second EndOverlay clears it. overlayTime is
	/// reset only on the first start.
	/// </summary>
	public void StartOverlay() {
		overlayCount++;
		if(overlayCount == 1) {
			isOverlay = true;
			overlayTime = 0.0f;
		}
	}
	/// <summary>
	/// The count is not clamped. An unmatched EndOverlay leaves it at -1, and the next StartOverlay
	/// then only raises it to 0 without setting isOverlay, so calls must be paired.
	/// </summary>
	public void EndOverlay() {
		overlayCount--;
		if(overlayCount <= 0) {
			isOverlay = false;
			overlayTime = 0.0f;
		}
	}
	public virtual void EnableAuto() {}

	public virtual void OnCharDisable(AS_BattleCharacterClass battleChar) {}
	public virtual void OnCharEnable(AS_BattleCharacterClass battleChar) {}

	public virtual void ShakeCamera(int shakeID) {}
	
	public abstract	void LaunchTerrainState(AS_Side side, int terrainStateID);
	public abstract	void RemoveAllSkill(AS_Side side);
	public abstract	void RemoveTerrain(AS_Side side, int slot);
	public abstract	void RemoveAllTerrain(AS_Side side);
	public abstract	void RemoveAllNegativeTerrain(AS_Side side);
	
	public abstract void SpawnChar(AS_Side _side, int motherCharID, AS_EnemySpawn spawnChar);
	public abstract void CheckMotherKillSpawn(AS_Side _side, int motherCharID);

	public virtual void DebugSetSPFull() {}
	public virtual void DebugSetHPFull() {}
	public virtual void DebugSetPlayerDying() {}
	public virtual void DebugSetPlayerHPPercentage(float percentage) {}
	public virtual void DebugSetEnemyDying() {}
	public virtual void DebugSetEnemyHPPercentage(float percentage) {}
	public virtual void DebugSetPlayerCharge() {}
	public virtual void DebugSetEnemyDead() {}
	
	public virtual void EditorClearEffect() {}
	public abstract	void EditorRestartBGM();
	public virtual GameObject EditorReplaceChar(int side, int slot, int charID) {
		return null;
	}
	
	/// <summary>
	/// Returns -1 by default. ClearTargetSelected is empty in the base, so target selection only
	/// has meaning in a subclass.
	/// </summary>
	public virtual int GetTargetSelected() {
		return -1;
	}
	
	public virtual void ClearTargetSelected() {}

	public virtual void DebugLog() {}
	
	/// <summary>
	/// Compares the given side with curSide using equality.
	/// </summary>
	public bool CheckSide(AS_Side checkSide) {
		return (curSide == checkSide);
	}
}
