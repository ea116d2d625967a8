using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The achievements list screen.
/// </summary>
public class AS_AchievementsClass : MonoBehaviour {

	/// <summary>
	/// Removes the row of a claimed achievement.
	/// </summary>
	public void RemoveAchievement(int achievementId, int version)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
