/*
 * Plain serializable record of one notice. week defaults to -1, so a parsed entry without a week
 * key keeps -1.
 */
using UnityEngine;
using Boomlagoon.JSON;

[System.Serializable]
public class AS_Notice
{
	public int ID;
	public string title;
	public string summary;
	public string image;
	public string content;
	public string startTime;
	public string endTime;
	public int group;
	public bool IsNew;
	public int platform;
	public int Type;
	public int value;
	public string valueStr;
	public int week = -1;
}
