using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The achievements list screen; ButtonList holds its rows in display order.
/// </summary>
public class AS_AchievementsClass : MonoBehaviour {

	public List<AS_AchievementButtonClass> ButtonList = new List<AS_AchievementButtonClass>();

	/// <summary>
	/// Removes the row of a claimed achievement; the rows below it move up one place.
	/// </summary>
	public void RemoveAchievement(int achievementId, int version)
	{
		int index = ButtonList.FindIndex(x => x.achievementId == achievementId && x.version == version);
		if (index < 0)
			return;

		for (int i = ButtonList.Count - 1; i > index; i--)
			ButtonList[i].transform.localPosition = ButtonList[i - 1].transform.localPosition;

		Destroy(ButtonList[index].gameObject);
		ButtonList.RemoveAt(index);
	}
}
