using System;
using System.IO;
using System.Linq;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// The character box screens, each driven from the handler that tk2d or the list calls: the tiles
// of a list (SetInfo, ButtonDown/ButtonUp/ButtonClick), the detail card, the heart items, the sort
// menu and the lock upload, against the game server stand-in and the local patch folder of ScreenRig
// (GiftExchangeTests.cs). Prefabs
// are not in the tree: where a screen needs its inspector references, the test sets them on the
// blank placeholder prefab as the editor would (kept inactive, so that Awake runs on the copies only).
public class CharacterBoxTests : IDisposable
{
	readonly ScreenRig rig = new ScreenRig();
	readonly AS_GlobalData g = AS_GlobalData.Instance;

	public CharacterBoxTests()
	{
		// The detail card's prefab holds its script, whose layer is the prefab's root.
		GameObject card = (GameObject)Resources.Load("UIPrefabs/CharStatusLayer", typeof(GameObject));
		card.AddComponent<AS_CharStatusClass>().CharStatusLayer = card;
	}

	public void Dispose()
	{
		rig.Dispose();
	}

	AS_CharData Own(int uid, int id, int level)
	{
		AS_CharData c = new AS_CharData { UID = uid, ID = id, level = level, skillLevel = 1 };
		g.StoreNewCharacter(c);
		return c;
	}

	// The main character list from its prefab, which holds the list's script and, on its child
	// "Box", the tile script whose copies are the tiles.
	AS_CharacterListMainClass OpenList()
	{
		GameObject prefab = (GameObject)Resources.Load("UIPrefabs/CharListLayer", typeof(GameObject));
		AS_CharacterListMainClass list = prefab.GetComponent<AS_CharacterListMainClass>();
		list.DummyBox = prefab.transform.Find("ScrollableArea/Content/Box").gameObject;
		list.DummyBox.GetComponent<AS_CharacterBoxButtonClass>();
		list.DummyBox.SetActive(false);
		list = UnityEngine.Object.Instantiate(prefab).GetComponent<AS_CharacterListMainClass>();
		Engine.RunFrames(1);
		return list;
	}

	static AS_CharacterBoxButtonClass Tile(AS_CharacterListBaseClass list, int uid)
	{
		return list.BoxList.Single(b => b.charUID == uid && b.gameObject.activeSelf);
	}

	// The overlay the tile made from the prefab CharBox/<name>.
	static GameObject Overlay(AS_CharacterBoxButtonClass tile, string name)
	{
		return tile.ButtonGraphic.transform.Find(name + "(Clone)").gameObject;
	}

	// The heart item layer's prefab with the references its inspector holds; one item button.
	static void HeartItemPrefab()
	{
		GameObject prefab = (GameObject)Resources.Load("UIPrefabs/HeartItemLayer", typeof(GameObject));
		prefab.SetActive(false);
		AS_CharHeartItemClass layer = prefab.GetComponent<AS_CharHeartItemClass>();
		layer.scrollAreaClass = prefab.transform.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		layer.EmptyText = prefab.transform.Find("EmptyText").gameObject;
		layer.DummyButton = prefab.transform.Find("ScrollableArea/Content/Button").gameObject;
		layer.DummyButton.SetActive(false);
		AS_CharHeartItemButtonClass button = layer.DummyButton.GetComponent<AS_CharHeartItemButtonClass>();
		button.SlotIcon = layer.DummyButton.transform.Find("SlotIcon").GetComponent<MS_SlotIconClass>();
		button.Heart = layer.DummyButton.transform.Find("Heart").gameObject;
		button.tmCount = layer.DummyButton.transform.Find("Count").GetComponent<tk2dTextMesh>();
		button.tmHeart = layer.DummyButton.transform.Find("HeartPoint").GetComponent<tk2dTextMesh>();
		for (int i = 0; i < layer.HeartEffect.Length; i++)
		{
			layer.HeartIconEffect[i] = prefab.transform.Find("Effect/Icon" + i).gameObject;
			layer.HeartEffect[i] = prefab.transform.Find("Effect/Particle" + i).gameObject;
			layer.HeartPointEffect[i] = prefab.transform.Find("Effect/Point" + i).GetComponent<tk2dTextMesh>();
		}
	}

	// Opens the heart items of the card's character; the first item button once the list is built.
	static AS_CharHeartItemButtonClass OpenHeartItems(AS_CharStatusClass card)
	{
		ScreenRig.Click(card, "HeartButton");
		Engine.RunFrames(30);
		AS_CharHeartItemClass layer = card.CharStatusLayer.transform.Find("HeartItemLayer(Clone)").GetComponent<AS_CharHeartItemClass>();
		return layer.DummyButton.transform.parent.Find("Button(Clone)").GetComponent<AS_CharHeartItemButtonClass>();
	}

	// The sort menu from its prefab, with the references its inspector holds.
	static AS_SortMenuClass SortMenu()
	{
		GameObject prefab = (GameObject)Resources.Load("UIPrefabs/SortMenu", typeof(GameObject));
		prefab.SetActive(false);
		AS_SortMenuClass menu = prefab.GetComponent<AS_SortMenuClass>();
		menu.ButtonTextAll = prefab.transform.Find("ButtonAll/Text").GetComponent<TextMesh>();
		menu.ButtonElementAll = prefab.transform.Find("ScrollableArea/Content/ButtonElementAll").gameObject;
		menu.ButtonElementClear = prefab.transform.Find("ScrollableArea/Content/ButtonElementClear").gameObject;
		return UnityEngine.Object.Instantiate(prefab).GetComponent<AS_SortMenuClass>();
	}

	static AS_CharStatusClass Hold(AS_CharacterBoxButtonClass tile)
	{
		tile.ButtonDown();
		Engine.RunFrames(20);
		tile.ButtonUp();
		return AS_CharStatusClass.instance;
	}

	static string Text(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		TextMesh tm = t.GetComponent<TextMesh>();
		return tm != null && tm.text != string.Empty ? tm.text : t.GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void TileShowsLevelElementLockAndTheStatOfTheSort()
	{
		Own(11, 1, 2);
		Own(12, 2, 10);
		g.charLockData.Add(11);
		AS_CharacterListMainClass list = OpenList();

		AS_CharacterBoxButtonClass tile = Tile(list, 11);
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(1);
		Assert.Equal(AS_Define.ParseElement(def.element1, def.spCard), tile.ButtonGraphic.transform.Find("Element").GetComponent<tk2dSprite>().CurrentSprite.name);
		Assert.Equal("2", Overlay(tile, "Info_Level").GetComponent<tk2dTextMesh>().text);
		Assert.True(tile.GetLockIcon());
		Assert.False(Tile(list, 12).GetLockIcon());
		// Char 2 is at its maximum level: a red MAX.
		tk2dTextMesh max = Overlay(Tile(list, 12), "Info_Level").GetComponent<tk2dTextMesh>();
		Assert.Equal("MAX", max.text);
		Assert.Equal(0.25f, max.color.g);

		g.charSortType = AS_Define.SORT_ATK;
		list.UpdateCharListBySort();
		tile = Tile(list, 11);
		Assert.Equal(AS_LevelTable.Instance.GetLevelTable(1).stat[2].ATK.ToString(), Overlay(tile, "Info_Atk").GetComponent<tk2dTextMesh>().text);
		Assert.False(Overlay(tile, "Info_Level").activeSelf);

		// A tap selects the tile's character: the main list opens its card.
		Tile(list, 12).ButtonClick();
		Assert.Equal(12, list.SelectedID);
		Engine.RunFrames(1);
		Assert.Equal("10/" + AS_CharacterTable.Instance.GetCharDefine(2).maxLevel, Text(AS_CharStatusClass.instance.CharStatusLayer, "Status/Level"));
	}

	[Fact]
	public void HoldOpensTheDetailCardWithTheCharactersStatsAndSkills()
	{
		Own(11, 1, 2);
		Directory.CreateDirectory(rig.dir + "/cdn/CharFull");
		File.WriteAllText(rig.dir + "/cdn/CharFull/Mon_0001_n.unity3d", "UnityFS\0card");
		AS_CharacterListMainClass list = OpenList();
		AS_CharacterBoxButtonClass tile = Tile(list, 11);

		// A press let go before 0.5 s is no hold.
		tile.ButtonDown();
		Engine.RunFrames(5);
		tile.ButtonUp();
		Engine.RunFrames(20);
		Assert.True(AS_CharStatusClass.instance == null);

		AS_CharStatusClass card = Hold(tile);

		Assert.NotNull(card);
		AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(1);
		AS_LevelStat stat = AS_LevelTable.Instance.GetLevelTable(1).stat[2];
		GameObject layer = card.CharStatusLayer;
		Assert.Equal(ST.s(600001), Text(layer, "Header/Name"));
		Assert.Equal("No. 001", Text(layer, "Header/No"));
		Assert.Equal(def.cost.ToString(), Text(layer, "Header/Cost"));
		Assert.Equal("2/" + def.maxLevel, Text(layer, "Status/Level"));
		Assert.Equal(stat.HP + "\n" + stat.ATK + "\n" + stat.DEF + "\n" + stat.HEL, Text(layer, "Status/Value"));
		Assert.Equal("Lv.1/" + def.maxSkillLevel + " " + def.SP.ToString().PadLeft(5), Text(layer, "Skill/SkillLevel"));
		Assert.Equal(ST.s(1000000 + def.skill), layer.transform.Find("Skill/SkillName").GetComponent<TextMesh>().text);
		Assert.Equal(ST.s(300000 + def.leaderSkill), layer.transform.Find("Skill/LeaderSkillName").GetComponent<TextMesh>().text);
		Assert.True(layer.transform.Find("Status/LockButton").gameObject.activeSelf);

		// While the card is open a tap on a tile selects nothing.
		tile.ButtonClick();
		Assert.Equal(0, list.SelectedID);

		// The picture is fetched from the patch path into the device's folder, then shown.
		MeshRenderer picture = layer.transform.Find("CharPos/CharFull/CharFull").GetComponent<MeshRenderer>();
		Assert.True(Engine.RunUntil(() => picture.enabled, 600));
		Assert.True(File.Exists(rig.dir + "/save/CharFull/Mon_0001_n.unity3d"));
		Assert.True(Engine.RunUntil(() => { card.BackButton(); return AS_CharStatusClass.instance == null; }, 600));
	}

	[Fact]
	public void LockAndUnlockOnTheCardReachTheServerWhenTheListCloses()
	{
		Own(11, 1, 2);
		Own(12, 2, 10);
		rig.Reply("as_update_char_lock_list", "{\"result\": 1}");
		AS_CharacterListMainClass list = OpenList();
		AS_CharStatusClass card = Hold(Tile(list, 11));

		ScreenRig.Click(card, "LockButton");

		Assert.True(g.GetLockChar(11));
		Assert.True(Tile(list, 11).GetLockIcon());
		Assert.False(Tile(list, 12).GetLockIcon());
		Assert.Equal("Icon_Lock", card.CharStatusLayer.transform.Find("Status/LockButton/ButtonGraphic").GetComponent<tk2dSprite>().CurrentSprite.name);

		UnityEngine.Object.Destroy(list.gameObject);
		Assert.True(Engine.RunUntil(() => g.charLockDirty.Count == 0, 600));
		Assert.Equal(11, rig.Received("as_update_char_lock_list").Single().GetValue("lockList").Array[0].Number);

		ScreenRig.Click(card, "LockButton");
		Assert.False(g.GetLockChar(11));
		AS_CharLockUploadClass.UpdateLoad();
		Assert.True(Engine.RunUntil(() => g.charUnlockDirty.Count == 0, 600));
		JSONObject sent = rig.Received("as_update_char_lock_list").Last();
		Assert.Equal(11, sent.GetValue("unlockList").Array[0].Number);
		Assert.Equal(0, sent.GetValue("lockList").Array.Length);
	}

	[Fact]
	public void LockUploadRetriesThreeTimesThenKeepsTheChanges()
	{
		Own(11, 1, 2);
		rig.Reply("as_update_char_lock_list", "not json");
		g.LockChar(11);

		AS_CharLockUploadClass.UpdateLoad();
		Assert.True(Engine.RunUntil(() => GameObject.FindObjectOfType(typeof(AS_CharLockUploadClass)) == null, 2000));

		Assert.Equal(4, rig.Received("as_update_char_lock_list").Count);
		Assert.Equal(new[] { 11 }, g.charLockDirty);
	}

	[Fact]
	public void GivingAHeartItemRaisesTheHeartAndSendsTheUse()
	{
		g.charHeartEnabled = true;
		AS_CharData c = Own(11, 1, 2);
		c.heart = 5;
		g.UpdateExGachaTicketCount(501, 3);
		rig.Reply("ms_add_char_heart", "{\"result\": 1, \"heart\": 15, \"newItemCount\": 2, \"giftList\": [{\"giftUID\": 8, \"m\": 300}]}");
		HeartItemPrefab();
		AS_CharStatusClass card = Hold(Tile(OpenList(), 11));
		AS_CharHeartItemButtonClass button = OpenHeartItems(card);
		Assert.Equal("3", button.tmCount.text);
		Assert.Equal("+10", button.tmHeart.text);
		Assert.False(button.Heart.activeSelf);	// item 501 is not one char 1's sync group loves

		button.ButtonClick();

		// Raised at once (level 1 needs 10, level 2 needs 30: 25% of the way), then sent.
		Assert.Equal(15, c.heart);
		Assert.Equal("25%", card.CharStatusLayer.transform.Find("Status/HeartLayer").GetComponent<tk2dTextMesh>().text);
		Assert.True(Engine.RunUntil(() => !AS_ConnectingMsgClass.instance.IsConnection(), 600));
		JSONObject sent = rig.Received("ms_add_char_heart").Single();
		Assert.Equal(11, sent.GetNumber("charUID"));
		Assert.Equal(501, sent.GetNumber("itemID"));
		Assert.Equal(1, sent.GetNumber("count"));
		Assert.Equal(2, g.GetExGachaTicketData(501).count);
		Assert.Equal(15, g.charHeartList[1]);	// sync group 1's hearts, as the drama tiles read them
		Assert.Equal("2", button.tmCount.text);
		Assert.True(AS_MessageClass.instance.gameObject.activeSelf);	// heart level 0 -> 1, with the gifts' line
		Assert.Equal(ST.s(89) + "\n" + ST.s(88), ScreenRig.MessageText());
	}

	[Fact]
	public void HoldingAHeartItemGivesOneEach075SecondsAndSendsThemOnce()
	{
		g.charHeartEnabled = true;
		AS_CharData c = Own(11, 1, 2);
		g.UpdateExGachaTicketCount(501, 3);
		rig.Reply("ms_add_char_heart", "{\"result\": 1, \"heart\": 20, \"newItemCount\": 1}");
		HeartItemPrefab();
		AS_CharHeartItemButtonClass button = OpenHeartItems(Hold(Tile(OpenList(), 11)));

		button.ButtonDown();
		Engine.RunFrames(40);	// 0.3 s to the hold, a give, 0.75 s, a second give
		button.ButtonUp();
		button.ButtonClick();	// the release after a hold gives nothing more

		Assert.Equal(20, c.heart);
		Assert.True(Engine.RunUntil(() => rig.Received("ms_add_char_heart").Count == 1, 600));
		Engine.RunFrames(30);
		Assert.Equal(2, rig.Received("ms_add_char_heart").Single().GetNumber("count"));
	}

	[Fact]
	public void HeartItemsStopAtTheTopLevelAndRetryAfterATimeout()
	{
		g.charHeartEnabled = true;
		AS_CharData c = Own(11, 1, 2);
		c.heart = 140;
		g.UpdateExGachaTicketCount(502, 5);
		HeartItemPrefab();
		AS_CharStatusClass card = Hold(Tile(OpenList(), 11));
		AS_CharHeartItemButtonClass button = OpenHeartItems(card);
		Assert.True(button.Heart.activeSelf);	// char 1's sync group loves item 502

		// No reply: the request times out and the reconnect prompt asks to retry.
		button.ButtonClick();
		Assert.Equal(150, c.heart);	// 140 + 25, capped at the exp of levelLimit + overLimit
		Assert.True(Engine.RunUntil(() => AS_ConnectingMsgClass.instance.transform.Find("ReConnect").gameObject.activeSelf, 600));
		rig.Reply("ms_add_char_heart", "{\"result\": 1, \"heart\": 150, \"newItemCount\": 4}");
		AS_ConnectingMsgClass.instance.RetryButton();
		Assert.True(Engine.RunUntil(() => !AS_ConnectingMsgClass.instance.IsConnection(), 600));
		Assert.Equal(4, g.GetExGachaTicketData(502).count);

		// At the top level nothing more is given or sent.
		button.ButtonClick();
		Engine.RunFrames(30);
		Assert.Equal("Heart level max", AS_MessageClass.instance.transform.Find("Text").GetComponent<tk2dTextMesh>().text);
		Assert.Single(rig.Received("ms_add_char_heart"));
		Assert.Equal("4", button.tmCount.text);
	}

	[Fact]
	public void ASecondListAndASecondHeartPopupWorkLikeTheFirst()
	{
		g.charHeartEnabled = true;
		Own(11, 1, 2);
		AS_CharData c = Own(12, 2, 10);
		g.UpdateExGachaTicketCount(501, 3);
		rig.Reply("ms_add_char_heart", "{\"result\": 1, \"heart\": 10, \"newItemCount\": 2}");
		HeartItemPrefab();
		AS_CharacterListMainClass first = OpenList();
		AS_CharStatusClass card = Hold(Tile(first, 11));
		OpenHeartItems(card);
		Assert.True(Engine.RunUntil(() => { card.BackButton(); return AS_CharStatusClass.instance == null; }, 600));
		UnityEngine.Object.Destroy(first.gameObject);

		AS_CharacterListMainClass list = OpenList();
		Assert.Equal(2, list.BoxList.Count(b => b != null && b.gameObject.activeSelf));
		card = Hold(Tile(list, 12));
		OpenHeartItems(card).ButtonClick();

		Assert.Equal(10, c.heart);
		Transform point = card.CharStatusLayer.transform.Find("HeartItemLayer(Clone)/Effect/Point1");
		Assert.True(Engine.RunUntil(() => point.gameObject.activeSelf, 600));
		Assert.Equal("+10", point.GetComponent<tk2dTextMesh>().text);
	}

	[Fact]
	public void SortAndFilterReorderTheBoxAndAreKeptAfterClose()
	{
		Own(11, 1001, 1);	// rare 1, wood
		Own(12, 1, 2);		// rare 3, fire
		Own(13, 2, 1);		// rare 2, water
		Own(14, 1002, 1);	// rare 1, fire
		AS_CharacterListMainClass list = OpenList();
		Assert.Equal(new[] { 11, 12, 13, 14 }, list.CharList.Select(x => x.UID));
		AS_SortMenuClass menu = SortMenu();
		menu.Show(list.gameObject);

		menu.Sort02ButtonClick();			// rarity
		menu.FilterElement1ButtonClick();	// fire off
		menu.CloseButtonClick();

		Assert.Equal(AS_Define.SORT_RARE, g.charSortType);
		Assert.False(g.charFilterElement[1]);
		Assert.Equal(new[] { 13, 11 }, list.CharList.Select(x => x.UID));
		Assert.Equal(2, list.BoxList.Count(b => b.gameObject.activeSelf));
		Assert.Equal("2", Overlay(Tile(list, 13), "Info_Rare").GetComponent<tk2dTextMesh>().text);
		Engine.RunFrames(10);
		Assert.False(menu.gameObject.activeSelf);

		menu.Show(list.gameObject);
		Transform content = menu.transform.Find("ScrollableArea/Content");
		Assert.False(content.Find("ButtonElement1").GetComponent<ButtonBaseClass>().isSelect);
		Assert.True(content.Find("ButtonElement2").GetComponent<ButtonBaseClass>().isSelect);
		Assert.Equal("bu_raregacha_blue", content.Find("Button02/ButtonGraphic").GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
		Assert.Equal("bu_shop-ye", content.Find("Button00/ButtonGraphic").GetComponent<tk2dSlicedSprite>().CurrentSprite.name);

		// A toggle flipped back changes nothing: the box is not rebuilt.
		menu.FilterElement3ButtonClick();
		menu.FilterElement3ButtonClick();
		list.CharList.Clear();
		menu.CloseButtonClick();
		Assert.Empty(list.CharList);
	}

	[Fact]
	public void AHeartDramaTileShowsTheHeartLevelAndPlaysTheDramaOnATap()
	{
		// A start from a save whose char 1 (sync group 1) holds 40 hearts: level 2 (needs 30; level 3 needs 60).
		File.WriteAllText(rig.dir + "/save/AS_SaveData.dat", "{\"debugPatchPath\": \"file://" + rig.dir + "/cdn\", \"char\": [{\"UID\": 11, \"ID\": 1, \"heart\": 40}]}");
		GameHost.Boot(rig.dir + "/save");
		Assert.True(GameHost.RunUntilLoaded());
		AS_CharacterListMainClass list = OpenList();
		GameObject obj = UnityEngine.Object.Instantiate(list.DummyBox);
		obj.SetActive(true);
		AS_CharacterBoxButtonClass tile = obj.GetComponent<AS_CharacterBoxButtonClass>();

		tile.SetInfo(AS_CharacterTable.Instance.GetCharDefine(1), list.gameObject);
		GameObject heart = Overlay(tile, "Info_Heart");
		Assert.Equal("2", heart.GetComponent<tk2dTextMesh>().text);
		Assert.Equal("33%", heart.transform.Find("HeartPresent").GetComponent<tk2dTextMesh>().text);

		tile.ButtonClick();
		AS_MessageDialogClass.instance.YesButton();
		Engine.RunFrames(2);
		Assert.Equal("Line 1", MS_DramaClass.instance.transform.Find("Text").GetComponent<TextMesh>().text);
		MS_DramaClass.instance.NextButton();
		Assert.Equal("Line 2", MS_DramaClass.instance.transform.Find("Text").GetComponent<TextMesh>().text);
		MS_DramaClass.instance.NextButton();
		Assert.True(MS_DramaClass.instance == null);
	}

	[Fact]
	public void AnUnknownUidOpensACardWithNothingLoadedThatBackDoesNotClose()
	{
		Own(11, 1, 2);

		AS_CharStatusClass.Show(999);
		Engine.RunFrames(30);

		AS_CharStatusClass card = AS_CharStatusClass.instance;
		Assert.True(card != null);
		Assert.Equal(string.Empty, card.CharStatusLayer.transform.Find("Header/Name").GetComponent<TextMesh>().text);
		Assert.True(card.CharStatusLayer.transform.Find("Status/LockButton").gameObject.activeSelf);
		card.BackButton();
		Assert.True(AS_CharStatusClass.instance != null);
	}
}
