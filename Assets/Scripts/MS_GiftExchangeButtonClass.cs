using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// One goods row in the gift exchange shop: name, icon, price in the shop's currency and how many
/// of its item the player holds. A click asks the shop (mainObject) to exchange it.
/// </summary>
public class MS_GiftExchangeButtonClass : MonoBehaviour {

	private MS_GiftExchangeGoodsDefine Goods;
	private MS_GiftExchangeDefine Shop;
	private GameObject MainObject;
	private bool soldOut = false;

	public void SetInfo(MS_GiftExchangeGoodsDefine goods, GameObject mainObject)
	{
		Goods = goods;
		MainObject = mainObject;
		Shop = MS_GiftExchangeTable.Instance.ShopList.Find(x => x.goodsList.Contains(goods));
		soldOut = false;

		transform.Find("Name").GetComponent<TextMesh>().text = goods.name;
		transform.Find("Icon").GetComponent<MS_SlotIconClass>().SetItemIcon(goods.item);
		transform.Find("Price").GetComponent<tk2dTextMesh>().text = Price().ToString("#,#0");
		transform.Find("SoldOut").gameObject.SetActive(false);
		ShowCount();
	}

	/// <summary>
	/// Refreshes the row after the goods buyItemID was bought: the count held, and for the bought
	/// goods whether the shop (its giftList from the reply) still sells it.
	/// </summary>
	public void Refrech(int buyItemID)
	{
		ShowCount();
		if (Goods == null || Goods.id != buyItemID || Shop == null)
			return;

		MS_GiftExchangeData data;
		if (AS_GlobalData.Instance.giftExchangeDataList.TryGetValue(Shop.id, out data))
			soldOut = !data.giftList.Contains(Goods.id);
		transform.Find("SoldOut").gameObject.SetActive(soldOut);
	}

	void ButtonClick()
	{
		if (soldOut || MainObject == null)
			return;
		MainObject.GetComponent<MS_GiftExchangeClass>().ExchangeGift(Goods.id, Goods.name);
	}

	// The price in the shop's currency, picked in the same flag order as the shop's balance.
	int Price()
	{
		if (Shop == null) return 0;
		if (Shop.money) return Goods.money;
		if (Shop.magicStone) return Goods.magicStone;
		if (Shop.friendPoint) return Goods.friendPoint;
		if (Shop.exchangePoint) return Goods.exchangePoint;
		return Goods.exTicket;
	}

	void ShowCount()
	{
		if (Goods != null)
			transform.Find("Count").GetComponent<tk2dTextMesh>().text = AS_GlobalData.Instance.GetItemData(Goods.item).count.ToString();
	}
}
