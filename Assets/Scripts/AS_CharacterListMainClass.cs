using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// The main character list screen: a tapped character opens its detail card.
/// </summary>
public class AS_CharacterListMainClass : AS_CharacterListBaseClass {

	/// <summary>
	/// A box was tapped; id is the character UID, or the character ID for boxes without one
	/// (shown as a level 1 preview).
	/// </summary>
	public override void Selected(int id)
	{
		base.Selected(id);
		if (AS_GlobalData.Instance.FindCharByUID(id) != null)
			AS_CharStatusClass.Show(id, LockChanged);
		else
			AS_CharStatusClass.Show(new AS_CharData() { ID = id, level = 1, skillLevel = 1 });
	}
}
