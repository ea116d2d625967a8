/// <summary>
/// 战斗状态
/// </summary>
public enum AS_BattleState
{
	/// <summary>
	/// Values are explicit and skip numbers (11, 13, 25-29), so a new state needs an unused value.
	/// </summary>
	BATTLE_INIT = 0,                //初始化一次 重新加载
	BATTLE_FIGHTING = 1,            //战斗中
	BATTLE_PLAYER_WIN = 2,          //获得胜利
	BATTLE_PLAYER_LOSE = 3,         //任务失败
	BATTLE_NEXT_SECTION_WAIT_GET = 4,    //获得宝箱
	BATTLE_NEXT_SECTION_WAIT_MOVE = 5,   //等待行走
	BATTLE_NEXT_SECTION_MOVE = 6,   //开始换场景
	BATTLE_MEET = 7,                //打败每一层最强的怪物
	BATTLE_BOSS_BEGIN = 8,		//初始化BOSS
	BATTLE_BOSS_FINISH = 9,     //战斗结束 退回正常模式 但是还不能真正换场景 需要等战斗彻底结束
	BATTLE_EDITING = 10,              //战斗编辑中
	BATTLE_FIRST_FIGHTING_INIT = 12,  //初始化战斗界面 第一次只扣血不加死亡计数的初始化
	BATTLE_PLAYER_WIN_WAIT_GET = 14,   //每一层牌走完 等待玩家去拿宝箱
	BATTLE_PLAYER_SHOW_LOSE = 15,      //显示失败动画	
	BATTLE_WAIT_TURN_GET = 16,		//IdleTeam使用华丽战斗 等待Spawn的时候关闭
	BATTLE_WAIT_SWITCH_ENEMY_SIDE = 17,	//IdleTeam使用华丽战斗 等待敌人顺序改变的时候
	BATTLE_WAIT_SWITCH_PLAYER_SIDE = 18, //IdleTeam使用华丽战斗 等待我方顺序改变的时候
	BATTLE_PLAYER_WIN_WAIT_SHOW = 19 , //要显示战斗领取奖励
	BATTLE_NEW_SECTION = 20 ,     //新场景
	BATTLE_FIRST_MEET = 21,       //突然遇到怪物
	BATTLE_NEXT_SECTION_WAIT_INIT_EMENY = 22, //等待怪物初始化 正常模式换场景
	BATTLE_WAIT_REVIVE = 23,			//等待复活之后的血量设置
	BATTLE_SPEECH = 24,                     //战斗剧情对话状态
	
	BATTLE_IDLE = 30,		//等待升星
	
	BATTLE_PLAYER_SHOW_TIMEOVER = 40,      //显示超时动画	
	BATTLE_PLAYER_TIMEOVER = 41
}

/// <summary>
/// GPGS游戏成就 GameCenter 游戏成就 id定义
/// </summary>
public static class AS_GPGSConstants
{
	public const string achievement_ = "ACHIEVEMENT_ID_PLACEHOLDER_1";
	public const string achievement_world_messiah_1 = "ACHIEVEMENT_ID_PLACEHOLDER_2";
	public const string achievement_first_actualize = "ACHIEVEMENT_ID_PLACEHOLDER_3";
	public const string achievement_descend_to_the_hagami_world = "ACHIEVEMENT_ID_PLACEHOLDER_4";
}

public delegate void AS_ImageLoaderCallback(string fileName);

public delegate void AS_LockCharCallback(int UID);

/// <summary>
/// Each service owns one bit, so targets combine with OR and are tested with AND.
/// </summary>
public enum AS_StatisticsType
{
	APSALAR = 1,
	MARS = 2,
	FACEBOOK = 4,
	/// <summary>
	/// APSALAR | MARS, 1 | 2 = 3; Facebook is left out.
	/// </summary>
	BOTH = 3,
	/// <summary>
	/// 1 | 2 | 4 = 7, every service.
	/// </summary>
	ALL = 7,
}
