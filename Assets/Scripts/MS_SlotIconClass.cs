using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// An item or ticket icon in a slot: the sprite of its child "Icon" is named after the item
/// ("Item" + id, e.g. Item9991 for the magic-stone icon) or ticket ("Ticket" + id).
/// </summary>
public class MS_SlotIconClass : MonoBehaviour {

	public void SetItemIcon(int itemID)
	{
		transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("Item" + itemID);
	}

	public void SetTicketIcon(int ticketID, int b = 0)
	{
		transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("Ticket" + ticketID);
	}
}
