using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/*!
*************************************************************************
*@class	AS_HitDefine
*@brief	Action hit data table
*@date	2014/05/13
*************************************************************************/
[System.Serializable]
public class AS_HitDefine
{
	/// <summary>
	/// Every field listed in Copy must stay in sync with this list, or Clone will silently drop the
	/// new field.
	/// </summary>
	public AS_HitType type;
	public bool checkTargetExist;

	public int frame;
	public int maxDelayFrame;
	
	public float startPosX;				// present : only the web view
	public float startPosY;				// present : only the web view
	public float startPosZ;				// present : only the web view
	public int moveFrame;				// present : only the web view
	public AS_EffectType effectType;
	public int effectFileID;
	public int effect;
	public bool noFlip;
	public string particleName;			// present : only the web view
	public int shakeID;
	public string soundName;			// present : only the web view

	public float posX;					// present : only the web view
	public float posY;					// present : only the web view
	public float posZ;					// present : only the web view

	public float range;					// present : only the web view
	public float ratio;

	/*!
	 * Constructor
	 */
	public AS_HitDefine()
	{
		type = AS_HitType.DIRECT_HIT;
		checkTargetExist = false;
		
		frame = 0;
		maxDelayFrame = 0;
		// Defaults: 10 move frames, effect 1 and ratio 100, so a hit built with no data still has
		// nonzero timing and scale.
		moveFrame = 10;
		effectType = AS_EffectType.SMOOTH_MOVE;
		effectFileID = 0;
		effect = 1;
		noFlip = false;
		particleName = string.Empty;
		shakeID = 0;
		soundName = string.Empty;
		range = 0.0f;
		ratio = 100.0f;
	}
	
	/// <summary>
	/// Strings are reference-copied, which is fine because .NET strings are immutable; rhs must be
	/// non-null.
	/// </summary>
	public void Copy(AS_HitDefine rhs)
	{
		type 				= rhs.type;
		checkTargetExist 	= rhs.checkTargetExist;
		frame 				= rhs.frame;
		maxDelayFrame		= rhs.maxDelayFrame;
		startPosX 			= rhs.startPosX;
		startPosY 			= rhs.startPosY;
		startPosZ 			= rhs.startPosZ;
		moveFrame 			= rhs.moveFrame;
		effectType 			= rhs.effectType;
		effectFileID 		= rhs.effectFileID;
		effect 				= rhs.effect;
		noFlip 				= rhs.noFlip;
		particleName 		= rhs.particleName;
		shakeID 			= rhs.shakeID;
		soundName 			= rhs.soundName;
		posX 				= rhs.posX;
		posY 				= rhs.posY;
		posZ 				= rhs.posZ;
		range 				= rhs.range;
		ratio 				= rhs.ratio;
	}
}


/*!
*@class HitOrderComparer 
*@brief Hit order comparing class
*@date 2014/5/26 */
public class HitOrderComparer : IComparer<AS_HitDefine>
{
	/// <summary>
	/// Orders hits by ascending frame. Equal frames compare as 0, and List.Sort is not stable, so
	/// the order between tied hits is not kept. x and y must be non-null.
	/// </summary>
	public int Compare(AS_HitDefine x, AS_HitDefine y)
	{
		return x.frame.CompareTo(y.frame);
	}
}
