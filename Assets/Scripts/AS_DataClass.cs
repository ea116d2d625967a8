/*
 * Holds plain serializable records for quests. They describe which characters may assist, a
 * quest's metadata and bonus windows, reward amounts, drop lists, and the settings each section
 * uses to pick enemies and terrain. AS_QuestInfoTable fills AS_QuestInfo, AS_QuestReward and
 * AS_QuestCondition from JSON. Any field that is missing from the data keeps its initializer or
 * the type's default.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AS_QuestCondition {
	//アシストになれる属性
	public List<int> elementOnly;
	//アシストになれる種族
	public List<int> raceOnly;
	//アシストになれる職業
	public List<int> typeOnly;
	//アシストとして必要なキャラクター
	public List<int> charNeed;
	//アシストにできないキャラクター
	public List<int> charBan;
	//アシストになれる最大レア度
	public int maxRare;
	//SCアシストなどの時に必要な合計コスト
	public int totalCost;
}

[Serializable]
public class AS_QuestInfo {
	public int ID;
	public int chapter;
	public int zone;
	public int stage;
	public string name;
	public int stamina;
	public int	depend;
	public int	maxSection;
	public int	groupName;
	public int	groupIcon;
	public int	icon;
	/// <summary>
	/// Stays null unless the quest's JSON contains that key.
	/// </summary>
	public AS_QuestReward	reward;
	public AS_QuestReward	firstReward;
	
	public int			staminaHalf;
	public int			moneyUp;
	public int			dropUp;
	public int			rexpUp;
	/// <summary>
	/// Stays DateTime.MinValue when the key is absent or its text fails to parse.
	/// </summary>
	public DateTime		upStartTime;
	public DateTime		upEndTime;
	
	public bool			Once;
	/// <summary>
	/// The -1 initializer survives whenever the JSON has no "timeLeft" key.
	/// </summary>
	public int			timeLeft = -1;
	public int buyQuestID;

	public bool singleEnter;

	//問題タイトル類別(0=クエスト、１＝インタビュー）
	public int Type;

	//問題のヒントが集まった
	public string Hints;
	//誰かアシスト借りたらチケット番号を表示するかどうか
	public bool ShowIcon;
	//特定のキャラしか使えないクエスト条件がある
	public AS_QuestCondition condition;
	//オーバーキルできないクエスト
	public bool noCont;

	//このステージでドロップ限定のキャラ
	public List<int> dropChar;
	//このステージで使われるイベントバナー
	public string banner;
	//クエストグループ内へ表示するか
	public bool Group = true;

}

[Serializable]
public class AS_QuestReward {
	public int money;
	public int soul;
	public int rankExp;
	public int charExp;
	public int itemID;		// item ID
	public int itemCount;	// item Count
	public int stone;
}

[Serializable]
public class AS_QuestDrop {	
	public int money;
	public int soul;
	public int exp;
	/// <summary>
	/// Initialized here, so a new drop record never has a null item list.
	/// </summary>
	public List<AS_ItemDrop>	itemList	= new List<AS_ItemDrop>();
}

[Serializable]
public class AS_QuestSectionDefine {
	// Random or Section Define
	public bool isRandom;

	public float rate;
	public int count;

	// Random Data
	public float accumulatedRate;
	public int minEnemy;
	public int maxEnemy;
	/// <summary>
	/// Both lists start empty rather than null.
	/// </summary>
	public List<AS_QuestEnemyDefine> enemyList	= new List<AS_QuestEnemyDefine>();
	public List<AS_QuestTerrainStateDefine> terrainStateList	= new List<AS_QuestTerrainStateDefine>();
}
