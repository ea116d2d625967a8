/*
 * Drives the gift exchange screens through their handlers against a game booted by ScreenRig. The
 * constructor sets up the shop table, the balance, one achievement and one string first.
 * BuildScreen hands the screen scripts their child references and leaves the layer as CreateUI
 * would, and OpenStoneShop fetches the shop list and opens shop 1 from its row. Each test scripts
 * server replies, presses buttons through ScreenRig.Click, confirms with the dialog's YesButton,
 * and steps frames until the connecting indicator is gone before checking sent fields and shown
 * text. ScreenRig also serves the client and component tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// The gift exchange screens as the menu opens them: MS_GiftExchangeMainClass (shop list) with its
// goods layer MS_GiftExchangeClass, against the game server stand-in on a free loopback port.
public class GiftExchangeTests : IDisposable
{
	/// <summary>
	/// Field initialisers run before the constructor body, so the game is already booted when the
	/// tables below are edited.
	/// </summary>
	readonly ScreenRig rig = new ScreenRig();
	MS_GiftExchangeMainClass main;
	MS_GiftExchangeClass shop;

	public GiftExchangeTests()
	{
		// The table singleton is edited in place: its list is cleared, so only the two shops added
		// here exist.
		MS_GiftExchangeTable table = MS_GiftExchangeTable.Instance;
		// Shop 1 sells for magic stone, shop 2 for exchange points; goods 103 ended in 2020.
		table.ShopList.Clear();
		// resetPrice {10, 20} makes the first refresh cost 10 and the second 20. Goods 103's end
		// time lies in the past, so it is left off sale.
		table.ShopList.Add(new MS_GiftExchangeDefine { id = 1, name = "Stone Shop", icon = 9991, magicStone = true, canReset = true, resetPrice = new List<int> { 10, 20 },
			goodsList = new List<MS_GiftExchangeGoodsDefine> { Goods(101, "Potion", 1, 5), Goods(102, "Ticket", 2, 30), Goods(103, "Old", 3, 1, "31-12-2020 0:0:0"), Goods(104, "Ore", 4, 12) } });
		table.ShopList.Add(new MS_GiftExchangeDefine { id = 2, name = "PVP Shop", icon = 9993, exchangePoint = true,
			goodsList = new List<MS_GiftExchangeGoodsDefine> { new MS_GiftExchangeGoodsDefine { id = 201, name = "Sword", item = 5, exchangePoint = 100 } } });
		// PVPID names shop 2 as the shop ShowPVPShop opens.
		table.PVPID = 2;
		AS_GlobalData g = AS_GlobalData.Instance;
		// 1000 paid stones plus 0 free ones is the balance the stone shop shows as "1,000".
		g.playerData.magicStone = 1000;
		g.playerData.freeMagicStone = 0;
		g.achievementEnabled = true;
		AS_AchievementsTable.Instance.downLoadState = true;
		AS_AchievementsTable.Instance.normal.table.Clear();
		// A single GIFT_EXCHANGE achievement whose count the exchange test expects to move from 0
		// to 1.
		AS_AchievementsTable.Instance.normal.table.Add(new AS_AchievementDefine { id = 10000002, type = AS_AchievementType.GIFT_EXCHANGE, cdCount = 3 });
		// Setting string 9051 to "{1}" makes the refresh prompt show only the price, for example
		// "10".
		AS_StringTable.Instance.stringMap[9051] = "{1}";
		BuildScreen();
	}

	public void Dispose()
	{
		rig.Dispose();
	}

	static MS_GiftExchangeGoodsDefine Goods(int id, string name, int item, int stone, string end = "")
	{
		return new MS_GiftExchangeGoodsDefine { id = id, name = name, item = item, magicStone = stone, endTime = end };
	}

	// The GiftExchange2Layer prefab: its script references set as the prefab sets them (built
	// inactive, so Awake sees them), row templates inactive.
	void BuildScreen()
	{
		// The layer stays inactive while scripts and references are added, so Awake does not run
		// until every reference is set.
		GameObject layer = ScreenRig.Make("GiftExchange2Layer");
		layer.SetActive(false);
		main = layer.AddComponent<MS_GiftExchangeMainClass>();
		main.ScrollableArea = layer.transform.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		main.DummyButton = layer.transform.Find("ScrollableArea/Content/Dummy").gameObject;
		main.ExchangeLayer = layer.transform.Find("GoodsListLayer").gameObject;
		MS_GiftExchangeMenuButtonClass row = main.DummyButton.GetComponent<MS_GiftExchangeMenuButtonClass>();
		row.IconType = main.DummyButton.transform.Find("Icon").GetComponent<MS_SlotIconClass>();
		row.ShopName = main.DummyButton.transform.Find("Name").GetComponent<TextMesh>();
		row.EndTime = main.DummyButton.transform.Find("EndTime").GetComponent<TextMesh>();
		// Templates are hidden, so only the rows cloned from them show.
		main.DummyButton.SetActive(false);

		Transform goods = main.ExchangeLayer.transform;
		// The goods script already on GoodsListLayer is used, rather than a new one being added.
		shop = main.ExchangeLayer.GetComponent<MS_GiftExchangeClass>();
		shop.ScrollableArea = goods.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		shop.DummyButton = goods.Find("ScrollableArea/Content/Dummy").gameObject;
		shop.EmptyText = goods.Find("EmptyText").gameObject;
		shop.RefleshButton = goods.Find("InfoBar/RefleshButton").gameObject;
		shop.RefleshTime = goods.Find("InfoBar/RefleshTime").GetComponent<TextMesh>();
		shop.ShopPriceIcon = goods.Find("InfoBar/PriceIcon").GetComponent<MS_SlotIconClass>();
		shop.ShopPrice = goods.Find("InfoBar/Price").GetComponent<tk2dTextMesh>();
		shop.DummyButton.SetActive(false);
		main.ExchangeLayer.SetActive(false);
		// As MS_GiftExchangeMainClass.CreateUI leaves it: instantiated (Awake), then hidden.
		layer.SetActive(true);
		layer.SetActive(false);
	}

	List<MS_GiftExchangeMenuButtonClass> ShopRows()
	{
		// TableList is read by reflection and holds the shop rows in creation order.
		return ScreenRig.Get<List<GameObject>>(main, "TableList").Select(x => x.GetComponent<MS_GiftExchangeMenuButtonClass>()).ToList();
	}

	List<MS_GiftExchangeButtonClass> GoodsRows()
	{
		// ButtonList holds the goods rows of the open shop in creation order.
		return ScreenRig.Get<List<GameObject>>(shop, "ButtonList").Select(x => x.GetComponent<MS_GiftExchangeButtonClass>()).ToList();
	}

	static string Text(Component row, string child)
	{
		return row.transform.Find(child).GetComponent<tk2dTextMesh>().text;
	}

	// The shop list fetched, shop 1 opened from its row.
	void OpenStoneShop()
	{
		// The reply lists shop 9, which is not in the table, and goods 103, whose sale has ended.
		rig.Reply("ms_get_gift_exchange_list", "{\"result\": 1, \"giftExchangeTimeStamp\": 500, \"serverTimeZoneOffset\": 28800, \"giftExchangeList\": [" +
			"{\"id\": 1, \"giftList\": [101, 102, 103], \"resetCount\": 0}, {\"id\": 2, \"giftList\": [201]}, {\"id\": 9, \"giftList\": [901]}]}");
		main.Show();
		// The connecting indicator closing marks the end of the request.
		rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection());
		ScreenRig.Click(ShopRows()[0], "ButtonClick");
		rig.Frames(() => main.ExchangeLayer.activeSelf);
	}

	[Fact]
	public void TheShopListComesFromTheServersReplyAndTheTable()
	{
		AS_GlobalData g = AS_GlobalData.Instance;
		rig.Reply("ms_get_gift_exchange_list", "{\"result\": 1, \"giftExchangeTimeStamp\": 500, \"serverTimeZoneOffset\": 28800, \"giftExchangeList\": [" +
			"{\"id\": 1, \"giftList\": [101]}, {\"id\": 2, \"giftList\": [201]}, {\"id\": 9, \"giftList\": [901]}]}");

		main.Show();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));

		// The first fetch sends timeStamp 0, and the reply's 500 and time zone offset are then
		// held in the global data.
		Assert.Equal(0, rig.Sent("ms_get_gift_exchange_list").GetNumber("timeStamp"));
		Assert.Equal(500, g.giftExchangeTimeStamp);
		Assert.Equal(28800, g.serverTimeZoneOffset);
		// All three reply entries are stored, shop 9 included, even though it gets no row.
		Assert.Equal(new[] { 1, 2, 9 }, g.giftExchangeDataList.Keys.OrderBy(x => x));
		// Shop 9 is not in the table, so it has no row.
		Assert.Equal(new[] { 1, 2 }, ShopRows().Select(x => x.TableID));
		Assert.Equal(new[] { "Stone Shop", "PVP Shop" }, ShopRows().Select(x => x.ShopName.text));
		// A shop's icon number 9993 picks the sprite named Item9993.
		Assert.Equal("Item9993", ShopRows()[1].IconType.transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.False(main.ExchangeLayer.activeSelf);
	}

	[Fact]
	public void AShopOpensWithItsGoodsOnSaleAndTheBalance()
	{
		OpenStoneShop();

		// 103's sale ended, so two rows show.
		Assert.Equal(new[] { "Potion", "Ticket" }, GoodsRows().Select(x => x.transform.Find("Name").GetComponent<TextMesh>().text));
		Assert.Equal(new[] { "5", "30" }, GoodsRows().Select(x => Text(x, "Price")));
		Assert.Equal("1,000", shop.ShopPrice.text);
		Assert.Equal("Item9991", shop.ShopPriceIcon.transform.Find("Icon").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.True(shop.RefleshButton.activeSelf);
		// Opening a shop hides the shop list.
		Assert.False(main.ScrollableArea.gameObject.activeSelf);
	}

	[Fact]
	public void ThePvpShopOpensAloneWithItsCurrency()
	{
		// 250 exchange points is the balance the PVP shop shows.
		AS_GlobalData.Instance.systemItem.exchangePoint = 250;
		rig.Reply("ms_get_gift_exchange_list", "{\"result\": 1, \"giftExchangeList\": [{\"id\": 1, \"giftList\": [101]}, {\"id\": 2, \"giftList\": [201]}]}");

		main.ShowPVPShop();
		Assert.True(rig.Frames(() => main.ExchangeLayer.activeSelf));

		Assert.Equal(new[] { "Sword" }, GoodsRows().Select(x => x.transform.Find("Name").GetComponent<TextMesh>().text));
		Assert.Equal(new[] { "100" }, GoodsRows().Select(x => Text(x, "Price")));
		Assert.Equal("250", shop.ShopPrice.text);
		Assert.False(shop.RefleshButton.activeSelf);
		// Single-shop mode: the shop list stays parked off screen.
		Assert.Equal(1000f, main.ScrollableArea.transform.localPosition.x);
	}

	[Fact]
	public void ExchangingAnItemLowersTheBalanceRaisesTheCountAndMovesTheAchievement()
	{
		AS_GlobalData g = AS_GlobalData.Instance;
		// The potion's item count starts at 3, so the row shows "3" before the exchange.
		g.UpdateItemCount(1, 3);
		OpenStoneShop();
		MS_GiftExchangeButtonClass potion = GoodsRows()[0];
		Assert.Equal("3", Text(potion, "Count"));
		// 995 is 1000 minus the potion's price of 5, and item 1 rises to 4. The shop's new list
		// drops 101, which makes its row sold out. The reply also adds a gacha ticket and a
		// character.
		rig.Reply("ms_exchange_gift", "{\"result\": 1, \"newMagicStone\": 995, \"item\": 1, \"newItemCount\": 4, \"shop\": {\"id\": 1, \"giftList\": [102, 103]}, " +
			"\"exGachaTicket\": {\"3001\": 2}, \"newCharacter\": [{\"UID\": 55, \"ID\": 1001}]}");
		rig.Reply("as_set_achievements", "{\"result\": 1, \"achievements\": [{\"id\": 10000002, \"v\": 0, \"count\": 1}]}");

		ScreenRig.Click(potion, "ButtonClick");
		// Confirms the dialog that the row click opened.
		AS_MessageDialogClass.instance.YesButton();
		AS_AchievementDefine ach = AS_AchievementsTable.Instance.normal.table[0];
		// Waits both for the achievement to reach 1 and for no request to be in progress.
		Assert.True(rig.Frames(() => ach.curCount == 1 && !AS_ConnectingMsgClass.instance.IsConnection()));

		JSONObject sent = rig.Sent("ms_exchange_gift");
		// The exchange names the shop and the goods by id: table 1, gift 101.
		Assert.Equal(new double[] { 1, 101 }, new[] { sent.GetNumber("tableID"), sent.GetNumber("giftID") });
		Assert.Equal("995", shop.ShopPrice.text);
		Assert.Equal(4, g.GetItemData(1).count);
		Assert.Equal("4", Text(potion, "Count"));
		Assert.Equal(2, g.GetExGachaTicketData(3001).count);
		Assert.Equal(1001, g.FindCharByUID(55).ID);
		// The shop's new list no longer holds 101: its row shows sold out.
		Assert.True(potion.transform.Find("SoldOut").gameObject.activeSelf);
		Assert.Equal(1, rig.Sent("as_set_achievements").GetValue("achievementValues").Array[0].Obj.GetNumber("count"));
	}

	[Fact]
	public void EachRefreshCostsTheNextPriceAndBringsNewGoods()
	{
		OpenStoneShop();
		// resetCount is 0, so the first price shown is resetPrice[0], which is 10.
		ScreenRig.Click(shop, "RefleshButtonClick");
		Assert.Equal("10", ScreenRig.DialogText());
		// 990 is 1000 minus 10. resetCount 1 makes the next prompt show resetPrice[1], which is
		// 20.
		rig.Reply("ms_gift_exchange_refresh", "{\"result\": 1, \"newMagicStone\": 990, \"shop\": {\"id\": 1, \"giftList\": [102, 104], \"resetCount\": 1}}");

		AS_MessageDialogClass.instance.YesButton();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));

		Assert.Equal(1, rig.Sent("ms_gift_exchange_refresh").GetNumber("tableID"));
		Assert.Equal("990", shop.ShopPrice.text);
		// The shop's new list [102, 104] gives the rows Ticket and Ore.
		Assert.Equal(new[] { "Ticket", "Ore" }, GoodsRows().Select(x => x.transform.Find("Name").GetComponent<TextMesh>().text));
		ScreenRig.Click(shop, "RefleshButtonClick");
		Assert.Equal("20", ScreenRig.DialogText());
	}

	[Fact]
	public void WithoutEnoughBalanceTheServerRefusesTheExchangeAndTheRefreshIsNotAsked()
	{
		AS_GlobalData g = AS_GlobalData.Instance;
		// String 602 is the message the screen shows itself when the balance falls short.
		AS_StringTable.Instance.stringMap[602] = "Not enough magic stone";
		OpenStoneShop();
		rig.Reply("ms_exchange_gift", "{\"result\": 0, \"promptMsg\": \"Magic stone short\"}");

		// Row 1 is Ticket at 30 stones.
		ScreenRig.Click(GoodsRows()[1], "ButtonClick");
		AS_MessageDialogClass.instance.YesButton();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));

		// The server's promptMsg is shown, while the balance, the item count and the achievement
		// stay as they were.
		Assert.Equal("Magic stone short", ScreenRig.MessageText());
		Assert.Equal("1,000", shop.ShopPrice.text);
		Assert.Equal(0, g.GetItemData(2).count);
		Assert.Equal(0, AS_AchievementsTable.Instance.normal.table[0].curCount);
		// A refused exchange sends no achievement update.
		Assert.Null(rig.Sent("as_set_achievements"));

		// The refresh price is checked here before asking: 10 stones are needed, 5 are held.
		g.playerData.magicStone = 5;
		ScreenRig.Click(shop, "RefleshButtonClick");
		Assert.False(AS_MessageDialogClass.instance.IsEnable());
		Assert.Equal("Not enough magic stone", ScreenRig.MessageText());
	}
}

// The first scene's Data object started from a plain-JSON save whose debugServerPath names the game
// server stand-in, which answers from a reply folder the tests write, and whose debugPatchPath names
// the local folder dir/cdn; without start, the test boots from dir/save itself.
public class ScreenRig : IDisposable
{
	/// <summary>
	/// Each rig gets its own uniquely named temporary folder.
	/// </summary>
	public readonly string dir = Path.Combine(Path.GetTempPath(), "ScreenRig-" + Guid.NewGuid().ToString("N"));
	readonly string replies;
	public readonly GameServer server;

	/// <summary>
	/// With start false, the save is written but the test boots the game itself.
	/// </summary>
	public ScreenRig(bool start = true)
	{
		replies = Path.Combine(dir, "replies");
		string save = Path.Combine(dir, "save");
		Directory.CreateDirectory(replies);
		Directory.CreateDirectory(save);
		// The server reads requests under the host's key pair (settings e1/e2).
		server = GameServer.Start(0, replies, Path.Combine(GameHost.RepoRoot, "host", "settings.json"));
		// The server log is discarded.
		server.Log = TextWriter.Null;
		// The save points the server path at this rig's loopback port and the patch path at
		// dir/cdn.
		File.WriteAllText(save + "/AS_SaveData.dat", "{\"debugServerPath\": \"http://127.0.0.1:" + server.Port + "/asserver\", \"debugPatchPath\": \"file://" + dir + "/cdn\"}");
		// UID 1234 and checksum 4321 are what every request body is checked to carry.
		File.WriteAllText(save + "/AS_BaseData.dat", "{\"UID\": 1234, \"creationTime\": 1600000000, \"checksum\": 4321}");
		if (!start)
			return;
		GameHost.Boot(save);
		// The game must report itself loaded, otherwise the rig fails the test.
		Assert.True(GameHost.RunUntilLoaded());
	}

	public void Dispose()
	{
		// The server stops before the folder it answers from is deleted.
		server.Stop();
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	public bool Frames(Func<bool> done, int max = 3000)
	{
		return Engine.RunUntil(done, max);
	}

	public void Reply(string endpoint, string text)
	{
		// A later call for the same endpoint replaces the file, so the following requests get the
		// new answer, as tests that change a reply mid-test expect.
		File.WriteAllText(Path.Combine(replies, endpoint + ".json"), text);
	}

	// The fields of each request to endpoint, in the order they came.
	public List<JSONObject> Received(string endpoint)
	{
		// The copy is taken under a lock on the log list, the same one Endpoints uses.
		lock (server.Received)
			return server.Received.Where(x => x.Key == endpoint).Select(x => JSONObject.Parse(x.Value)).ToList();
	}

	// The fields of the last request to endpoint, null when none came.
	public JSONObject Sent(string endpoint)
	{
		return Received(endpoint).LastOrDefault();
	}

	public List<string> Endpoints()
	{
		lock (server.Received)
			return server.Received.Select(x => x.Key).ToList();
	}

	// A button press: tk2dUIItem sends its message to the method on the script.
	public static void Click(Component target, string method)
	{
		// Invokes the handler with no arguments, whether it is public or not.
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
	}

	public static GameObject Make(string name)
	{
		GameObject go = new GameObject();
		go.name = name;
		return go;
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	public static string DialogText()
	{
		// Gives null when the dialog is not enabled, so a check can tell that no dialog opened.
		return AS_MessageDialogClass.instance.IsEnable() ? AS_MessageDialogClass.instance.transform.Find("Text").GetComponent<tk2dTextMesh>().text : null;
	}

	public static string MessageText()
	{
		return AS_MessageClass.instance.transform.Find("Text").GetComponent<tk2dTextMesh>().text;
	}
}
