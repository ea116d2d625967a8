using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the character list screens: owns the sprite collections its boxes and sort menu use,
/// and the box itself: one tile (a copy of DummyBox) for each of the player's characters that the
/// filters let through, in the order of the current sort.
/// </summary>
public class AS_CharacterListBaseClass : MonoBehaviour {

	public tk2dSpriteCollectionData BaseCollectionData;
	public tk2dSpriteCollectionData RaceSpriteCollection;
	public tk2dSpriteCollectionData TypeCollectionData;
	public GameObject SortTitle;
	public GameObject DummyBox;

	public List<AS_CharData> CharList = new List<AS_CharData>();
	public List<AS_CharacterBoxButtonClass> BoxList = new List<AS_CharacterBoxButtonClass>();
	public int SelectedID;

	void Start()
	{
		UpdateCharListBySort();
	}

	// Lock changes made on the detail cards of this list are sent when the list goes away.
	void OnDestroy()
	{
		if (AS_GlobalData.Instance.charLockDirty.Count > 0 || AS_GlobalData.Instance.charUnlockDirty.Count > 0)
		{
			AS_CharLockUploadClass.UpdateLoad();
		}
	}

	/// <summary>
	/// A box was tapped; id is the character UID, or the character ID for boxes without one.
	/// </summary>
	public virtual void Selected(int id)
	{
		SelectedID = id;
	}

	/// <summary>
	/// Sorts the player's characters by AS_GlobalData.charSortType, keeps those the type, element
	/// and race filters show, and sets one tile for each, in order; tiles left over are hidden.
	/// </summary>
	public void UpdateCharListBySort()
	{
		AS_GlobalData.Instance.CharSorting(AS_GlobalData.Instance.charSortType, true);
		CharList = AS_GlobalData.Instance.charData.FindAll(IsShown);
		for (int i = 0; i < CharList.Count; i++)
		{
			if (i == BoxList.Count)
			{
				GameObject box = Instantiate(DummyBox) as GameObject;
				box.transform.parent = DummyBox.transform.parent;
				box.transform.localScale = DummyBox.transform.localScale;
				BoxList.Add(box.GetComponent<AS_CharacterBoxButtonClass>());
			}
			// Five tiles a row.
			BoxList[i].transform.localPosition = DummyBox.transform.localPosition + new Vector3(0.2f * (i % 5), -0.2f * (i / 5), 0f);
			BoxList[i].gameObject.SetActive(true);
			BoxList[i].SetInfo(CharList[i], gameObject, LockChanged);
		}
		for (int i = CharList.Count; i < BoxList.Count; i++)
		{
			BoxList[i].gameObject.SetActive(false);
		}
	}

	// A character without a definition is shown; a second race shows it under either race.
	bool IsShown(AS_CharData data)
	{
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(data.ID);
		if (def == null)
			return true;
		AS_GlobalData g = AS_GlobalData.Instance;
		return Filter(g.charFilterType, (int)def.type1) && Filter(g.charFilterElement, (int)def.element1)
			&& (Filter(g.charFilterRace, def.race) || (def.race2 > 0 && Filter(g.charFilterRace, def.race2)));
	}

	static bool Filter(bool[] filter, int index)
	{
		return index <= 0 || index >= filter.Length || filter[index];
	}

	/// <summary>
	/// Lock callback of the detail card: the tile of UID shows its new lock state.
	/// </summary>
	protected void LockChanged(int UID)
	{
		AS_CharacterBoxButtonClass box = BoxList.Find(b => b.charUID == UID);
		if (box != null)
			box.LockIcon(AS_GlobalData.Instance.GetLockChar(UID));
	}
}
