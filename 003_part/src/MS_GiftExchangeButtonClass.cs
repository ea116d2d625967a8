using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// One goods row in the gift exchange shop.
/// </summary>
public class MS_GiftExchangeButtonClass : MonoBehaviour {

	public void SetInfo(MS_GiftExchangeGoodsDefine goods, GameObject mainObject)
	{
		throw new NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// Refreshes the row after the goods buyItemID was bought.
	/// </summary>
	public void Refrech(int buyItemID)
	{
		throw new NotImplementedException(); // TODO(shell)
	}
}
