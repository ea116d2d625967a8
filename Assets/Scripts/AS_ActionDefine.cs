/*
 * Holds one serializable action record: animation name, move frames, power, type, area, background
 * dimming and an ordered list of hit definitions. The constructor fills defaults such as 30 move
 * frames and power 100. Clone returns a copy whose hit list can be edited without touching the
 * source.
 */
using UnityEngine;

using System.Collections.Generic;

/*!
*************************************************************************
*@class	AS_ActionDefine
*@brief	Action data table
*@date	2014/05/13
*************************************************************************/
[System.Serializable]
public class AS_ActionDefine
{
	public string name;
	public int charID;
	public int actionID;
	public AS_ActionPos position;
	public string actionAniName;
	public int moveFrame;
	public float power;
	public AS_ActionType actionType;
	public AS_ActionArea actionArea;
	public bool dimBG;

	public List<AS_HitDefine> hit;
	
	public float totalRatio = 1;
	
	/*!
	 * Constructor
	 */
	public AS_ActionDefine()
	{
		position = AS_ActionPos.NORMAL_MOVE;
		moveFrame = 30;
		power = 100;
		actionType = AS_ActionType.ATTACK;
		actionArea = AS_ActionArea.SINGLE;
		dimBG = false;
	}

	/*!
	*@brief clone method.
	*@return clone instance. */
	public AS_ActionDefine Clone()
	{
		// MemberwiseClone copies every field by reference, so the hit list is rebuilt with fresh
		// AS_HitDefine copies; null entries stay null and keep their positions.
		AS_ActionDefine obj = (AS_ActionDefine) MemberwiseClone();

		if(hit != null)
		{
			obj.hit = new List<AS_HitDefine>(hit.Count);
			foreach(AS_HitDefine source in hit)
			{
				AS_HitDefine copy = null;
				if(source != null)
				{
					copy = new AS_HitDefine();
					copy.Copy(source);
				}
				obj.hit.Add(copy);
			}
		}

		return obj;
	}
}
