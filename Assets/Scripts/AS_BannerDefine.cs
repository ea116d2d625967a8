/*
 * Serializable record for one banner: its kind, display text, an integer and a string value, a
 * start and end time, a week and a platform.
 */
using UnityEngine;
using System;

[Serializable]
public struct AS_BannerDefine
{
	public enum BANNER_TYPE
	{
		NOME = 0,
	    NOTICE,//公告
	    GACHA,//召喚
	    URL,//網址
	    QUEST,//任務
		TOFRIEND,//好友頁面
		QUEST_ZONE,
		EVENT,
	};
    
    public BANNER_TYPE Type;
    
    public string title;
    public string name;
    public int value;
    public string valueStr;
    public string startTime;
    public string endTime;
    public int week;
    public int platform;
}
