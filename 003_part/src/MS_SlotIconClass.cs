using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// An item or ticket icon in a slot.
/// </summary>
public class MS_SlotIconClass : MonoBehaviour {

	public void SetItemIcon(int itemID)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	public void SetTicketIcon(int ticketID, int b = 0)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
