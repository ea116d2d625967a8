/*
 * Covers four flows through their own handlers: claiming achievement rewards, the daily
 * achievement reset, setting a player title, and the point event character popup. Each test queues
 * a server reply for an endpoint before the action that sends the request. It then runs frames
 * until the connecting message closes and checks what was sent, the tables, and the objects left
 * on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Achievement rows, the daily reset service, player title rows and the point event popup, each
// driven from its handler against the game server stand-in (ScreenRig, GiftExchangeTests.cs).
public class AchievementScreenTests : IDisposable
{
	/// <summary>
	/// xUnit creates one class instance per test and calls Dispose after it, so each test gets a
	/// fresh rig and no replies or objects carry over.
	/// </summary>
	readonly ScreenRig rig = new ScreenRig();

	public void Dispose()
	{
		rig.Dispose();
	}

	[Fact]
	public void ClaimingARewardMarksItGainedAndRemovesItsRow()
	{
		AS_AchievementsTable table = AS_AchievementsTable.Instance;
		table.normal.table.Clear();
		// Three achievements that are already met, since curCount equals cdCount. freeGacha is 0
		// for the first and 1 for the second, and those two rows give the two different messages
		// checked below.
		for (int i = 0; i < 3; i++)
			table.normal.table.Add(new AS_AchievementDefine { id = 10000001 + i, cdCount = 1, curCount = 1, freeGacha = i });
		AS_StringTable.Instance.stringMap[1255] = "Reward received";
		AS_StringTable.Instance.stringMap[969] = "Free draw received";
		GameObject list = ScreenRig.Make("AchievementsLayer");
		AS_AchievementsClass screen = list.AddComponent<AS_AchievementsClass>();
		for (int i = 0; i < 3; i++)
		{
			GameObject row = ScreenRig.Make("Achievement" + i);
			row.transform.parent = list.transform;
			// Rows sit 0.3 apart downward, so the removal of one row shows in the others moving
			// up.
			row.transform.localPosition = new Vector3(0f, -0.3f * i, 0f);
			AS_AchievementButtonClass button = row.AddComponent<AS_AchievementButtonClass>();
			button.SetInfo(10000001 + i, 0, list);
			screen.ButtonList.Add(button);
		}
		AS_AchievementButtonClass first = screen.ButtonList[0];
		// The reply is queued before the click that sends the request.
		rig.Reply("as_receive_achievement_gift", "{\"result\": 1, \"achievement\": {\"id\": 10000001, \"v\": 0, \"giftedAt\": 1700000000}}");

		first.ButtonClick();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));

		Assert.Equal(10000001, rig.Sent("as_receive_achievement_gift").GetNumber("id"));
		Assert.True(table.normal.table[0].gain);
		// A destroyed Unity object compares equal to null, so this checks that the claimed row's
		// component was destroyed.
		Assert.True(first == null);
		Assert.Equal(new[] { 10000002, 10000003 }, screen.ButtonList.Select(x => x.achievementId));
		// The rows after the removed one move up one step: 10000002 goes from -0.3 to 0, and
		// 10000003 goes from -0.6 to -0.3.
		Assert.Equal(new[] { 0f, -0.3f }, screen.ButtonList.Select(x => x.transform.localPosition.y));
		Assert.Equal("Reward received", ScreenRig.MessageText());

		// A free-draw reward has its own message.
		rig.Reply("as_receive_achievement_gift", "{\"result\": 1, \"achievement\": {\"id\": 10000002, \"v\": 0, \"giftedAt\": 1700000000}}");
		screen.ButtonList[0].ButtonClick();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));
		Assert.Equal("Free draw received", ScreenRig.MessageText());
		Assert.Equal(new[] { 10000003 }, screen.ButtonList.Select(x => x.achievementId));
	}

	[Fact]
	public void AnEndedDayResetsTheDailyAchievementsThenFetchesTheNewList()
	{
		AS_GlobalData.Instance.dailyAchievementEnabled = true;
		AS_AchievementsTable table = AS_AchievementsTable.Instance;
		table.DailyList.Clear();
		table.DailyList.Add(40000001);
		// Seconds since 1970 from the local clock, the same kind of seconds as the dailyEndTime
		// values.
		double now = (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
		table.DailyEndTime = now + 3600;
		// With the end an hour away, no reset starts and null comes back.
		Assert.Null(AS_AchievementDailyStateClass.CheckNResetDaily());

		table.DailyEndTime = now - 60;
		// Both replies are queued up front, because this one call sends the reset and then the
		// list fetch.
		rig.Reply("as_reset_daily_achievement", "{\"result\": 1}");
		rig.Reply("as_get_achievement_daily_list", "{\"result\": 1, \"dailyList\": [40000002, 40000003], \"dailyEndTime\": 1900000000}");
		AS_AchievementDailyStateClass daily = AS_AchievementDailyStateClass.CheckNResetDaily();
		Assert.True(rig.Frames(() => daily.resetComplete));

		// The order is checked as well: the new list is fetched after the reset.
		Assert.Equal(new[] { "as_reset_daily_achievement", "as_get_achievement_daily_list" }, rig.Endpoints());
		Assert.Equal(new[] { 40000002, 40000003 }, table.DailyList);
		Assert.Equal(1900000000, table.DailyEndTime);
		Assert.False(daily.failed);
		Assert.False(AS_ConnectingMsgClass.instance.IsConnection());
	}

	[Fact]
	public void UsingATitleSetsItAndTheHeaderShowsIt()
	{
		AS_StringTable.Instance.stringMap[2500007] = "Dragon Slayer";
		GameObject header = ScreenRig.Make("PlayerInfo");
		header.AddComponent<AS_PlayerInfoClass>();
		AS_PlayerTitleButtonClass title = ScreenRig.Make("TitleRow").AddComponent<AS_PlayerTitleButtonClass>();
		title.TitleID = 7;
		rig.Reply("as_set_player_title", "{\"result\": 1}");

		// Using a title first shows a confirm dialog; the request goes out after Yes.
		ScreenRig.Click(title, "UseButtonClick");
		Assert.StartsWith("Dragon Slayer", ScreenRig.DialogText());
		AS_MessageDialogClass.instance.YesButton();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));

		Assert.Equal(7, rig.Sent("as_set_player_title").GetNumber("titleID"));
		Assert.Equal(7, AS_GlobalData.Instance.playerData.playerTitle);
		// Once the server accepts the title, the header's Title text shows the new title.
		Assert.Equal("Dragon Slayer", header.transform.Find("Title").GetComponent<TextMesh>().text);

		// A refused title changes nothing; the server's words are shown.
		title.TitleID = 8;
		rig.Reply("as_set_player_title", "{\"result\": 0, \"promptMsg\": \"Title locked\"}");
		ScreenRig.Click(title, "UseButtonClick");
		AS_MessageDialogClass.instance.YesButton();
		Assert.True(rig.Frames(() => !AS_ConnectingMsgClass.instance.IsConnection()));
		Assert.Equal(7, AS_GlobalData.Instance.playerData.playerTitle);
		Assert.Equal("Title locked", ScreenRig.DialogText());
	}

	[Fact]
	public void APointEventsBonusCharactersAreShownWithTheirBonus()
	{
		GameObject popup = ScreenRig.Make("PointEventCharLayer");
		popup.AddComponent<UIFadeInOut>();
		// Dummy is the cell that Show clones. It is hidden first, and the popup starts inactive,
		// so Show is what opens it.
		popup.transform.Find("ScrollableArea/Content/Dummy").gameObject.SetActive(false);
		popup.SetActive(false);
		AS_PointEventCharClass view = popup.AddComponent<AS_PointEventCharClass>();
		bool closed = false;

		// Character IDs mapped to bonus fractions, plus a callback run on close.
		view.Show(new Dictionary<int, float> { { 1, 0.15f }, { 2, 2.5f } }, () => closed = true);
		tk2dUIScrollableArea area = popup.transform.Find("ScrollableArea").GetComponent<tk2dUIScrollableArea>();
		Assert.True(rig.Frames(() => area.ContentLength > 0));
		// Three more frames pass before the length is checked, so a value that changed after the
		// first frame would fail the check.
		rig.Frames(() => false, 3);
		Assert.Equal(0.22f, area.ContentLength, 4);
		Transform content = area.transform.Find("Content");

		List<Transform> cells = new List<Transform>();
		// Each clone is renamed once found, so the next Find returns a different clone; the cells
		// are taken in the order Find returns them.
		for (Transform cell = content.Find("Dummy(Clone)"); cells.Count < 2; cell = content.Find("Dummy(Clone)"))
		{
			cell.gameObject.name = "Cell" + cells.Count;
			cells.Add(cell);
		}
		Assert.Equal(new[] { 1, 2 }, cells.Select(x => x.Find("Icon").GetComponent<AS_EvolveInfoButtonClass>().charID));
		Assert.Equal(new[] { "+15%", "+2%" }, cells.Select(x => x.Find("Icon/ButtonGraphic/Buf").GetComponent<tk2dTextMesh>().text));
		Assert.Equal(0.17f, cells[1].localPosition.x - cells[0].localPosition.x, 4);
		Assert.True(cells.All(x => x.Find("Icon/ButtonGraphic/Icon").GetComponent<MeshRenderer>().enabled));

		// Closing runs the callback given to Show and deactivates the popup.
		view.CloseButton();
		Assert.True(closed);
		Assert.False(popup.activeSelf);
	}
}
