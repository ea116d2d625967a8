/*
 * Runs every server request class through the cycle its caller uses, then checks what reached the
 * server and what the reply changed. Each test owns a ScreenRig that boots the game against a
 * local server. The constructor fills the rig's reply folder from the build's Replies folder, and
 * Reply overrides one endpoint's answer for a test. Run performs the per-frame polling loop, and
 * the server's Received list records each request's endpoint and fields in arrival order. A
 * reflection-driven theory covers the whole Requests table, while the facts check particular
 * replies and the sequence number carried in request bodies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

// The server requests (AS_Client and its subclasses), each run as its caller runs it: NewSeqNo,
// Execute, IsTimeout and CheckReply polled once an engine frame, then ParseError and result;
// against the game server stand-in on a free loopback port, reached through a save's debugServerPath.
public class ClientTests : IDisposable
{
	// Each request class and the endpoint it posts to.
	const string Requests =
		"AS_ClientAddFriendLimit as_add_friend_limit|AS_ClientAddItemLimit as_add_item_limit|AS_ClientAddMagicStone as_add_magic_stone|" +
		"AS_ClientAddTeamLimit as_add_team_limit|AS_ClientChangeLeader as_change_leader|AS_ClientCharEvo as_char_evo|" +
		"AS_ClientCharSell as_sell_char|AS_ClientCheckServer as_check_server|AS_ClientCompleteQuest as_complete_quest|" +
		"AS_ClientConfirmFriend as_confirm_friend|AS_ClientContinueQuest as_continue_quest|AS_ClientCreateInheritanceCode as_create_inheritance_code|" +
		"AS_ClientDeleteMail as_delete_mail|AS_ClientEnterGame as_enter_game|AS_ClientEnterQuest as_enter_quest|" +
		"AS_ClientExchangeGift as_exchange_gift|AS_ClientFbShareChar as_fb_share_char|AS_ClientFirstGacha as_first_gacha|" +
		"AS_ClientGetAchievementReward as_receive_achievement_gift|AS_ClientGetAllAchievement as_get_all_achievements|AS_ClientGetAllChar as_get_all_char|" +
		"AS_ClientGetAllFriend as_get_all_friend|AS_ClientGetAllFriendRequestCount as_get_all_friend_request_count|AS_ClientGetCharGainList as_get_char_gain_list|" +
		"AS_ClientGetCharLockList as_get_char_lock_list|AS_ClientGetContentTimestamp as_get_content_timestamp|AS_ClientGetGachaList as_get_gacha_list|" +
		"AS_ClientGetGiftCount as_get_gift_count|AS_ClientGetLoginGiftTable as_get_login_gift_table|AS_ClientGetNotice as_get_notice|" +
		"AS_ClientGetPointEvent as_get_point_event|AS_ClientGetPointEventRank as_get_point_event_rank|AS_ClientGetQuestAssist as_get_quest_assist|" +
		"AS_ClientGetRaidBossCount as_get_raid_boss_count|AS_ClientGetRaidBossList as_get_raid_boss_list|AS_ClientItemCode as_use_gift_code|" +
		"AS_ClientLiveGetQuestID as_live_get_quest_id|AS_ClientLiveGetValidCharList as_live_get_valid_char_list|AS_ClientMiniGameScore as_mini_game_score|" +
		"AS_ClientNewPlayer as_new_player|AS_ClientBuyQuest as_buy_quest_2|AS_ClientGetShopQuest as_get_shop_quest_2|" +
		"AS_ClientQuestFail as_quest_fail|AS_ClientRareGacha as_rare_gacha_2|AS_ClientReceiveGift as_receive_gift|" +
		"AS_ClientRecoverEnergy as_recover_energy|AS_ClientRequestFriend as_request_friend|AS_ClientSellItem as_sell_item|" +
		"AS_ClientSetAchievement as_set_achievements|AS_ClientSetCharGainList as_set_char_gain_list|AS_ClientSetParty as_set_party|" +
		"AS_ClientSetPushEnabled as_set_push_enabled|AS_ClientSetPushToken as_set_push_token|AS_ClientSetTutorialFlag as_set_tutorial_flag|" +
		"AS_ClientShareRaidQuest as_share_raid_quest|AS_ClientUpdateCharLockList as_update_char_lock_list|AS_ClientUseInheritanceCode as_use_inheritance_code|" +
		"AS_ClientUseInviteCode as_use_invite_code|AS_ClientUseRescueCode as_use_rescue_code|" +
		"AS_ClientSetPlayerTitle as_set_player_title|AS_ClientResetDailyAchievement as_reset_daily_achievement|AS_ClientGetAchievementDailyList as_get_achievement_daily_list|" +
		"MS_ClientExchangeGift ms_exchange_gift|MS_ClientGiftExchangeResfresh ms_gift_exchange_refresh|MS_ClientGetGiftExchangeList ms_get_gift_exchange_list|" +
		"MS_ClientAddCharHeart ms_add_char_heart";

	/// <summary>
	/// Initialised per test instance, since xUnit builds a new class instance for each test. Every
	/// test therefore gets its own folder, server port and booted game, and Dispose tears them
	/// down.
	/// </summary>
	readonly ScreenRig rig = new ScreenRig();

	public ClientTests()
	{
		// The default replies go in before WarmUp, so the warm-up exchange and every test find
		// them. A test's own Reply call later overwrites the file for its endpoint.
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Replies")))
			File.Copy(file, Path.Combine(rig.dir, "replies", Path.GetFileName(file)));
		WarmUp();
	}

	// The first exchange of the process is slow (code compiled on first use); request timeouts count
	// frames, which run fast here, so it is made once outside them.
	static bool warm;
	void WarmUp()
	{
		// warm is static, so only the first test instance in the process pays for the slow first
		// exchange; later instances return here.
		if (warm)
			return;
		// Posts the two-byte body {} straight through WWW, outside AS_Client, so no frame-counted
		// timeout applies to this exchange.
		WWW www = new WWW("http://127.0.0.1:" + rig.server.Port + "/asserver/warm_up.php", new byte[] { (byte)'{', (byte)'}' });
		// Waits by wall clock: at most 1000 sleeps of 10 ms, about 10 seconds. It never fails, and
		// warm is set whether or not the reply came.
		for (int i = 0; i < 1000 && !www.isDone; i++)
			System.Threading.Thread.Sleep(10);
		warm = true;
		// The warm-up request is dropped from the log so that Assert.Single and Received[0] in the
		// tests see only their own requests.
		rig.server.Received.Clear();
	}

	public void Dispose()
	{
		// Stops the server, resets the engine and deletes the rig's folder, so nothing carries
		// into the next test.
		rig.Dispose();
	}

	// Runs cmd as its caller does; true when the reply came, false when IsTimeout ended the wait.
	public static bool Run(AS_Client cmd, Action execute)
	{
		// NewSeqNo starts a new action, as a caller does per user action. Each Run therefore moves
		// the sequence number on by one, as
		// BodiesCarryListsEmbeddedJsonAndTheActionsSequenceNumber checks.
		AS_Client.NewSeqNo();
		execute();
		// CheckReply is found on the concrete type and invoked with no arguments, so this one loop
		// serves every request class.
		MethodInfo checkReply = cmd.GetType().GetMethod("CheckReply");
		bool replied = false, timedOut = false;
		// Each frame checks IsTimeout first, so a request that has already timed out is never
		// asked for its reply; the loop stops on whichever comes first.
		Engine.RunUntil(() =>
		{
			timedOut = cmd.IsTimeout();
			if (!timedOut)
				replied = (bool)checkReply.Invoke(cmd, null);
			return replied || timedOut;
		});
		// Only replied is returned, so a wait that IsTimeout ended gives false.
		return replied;
	}

	static bool Result(AS_Client cmd)
	{
		// Each class in Requests is expected to expose a public bool instance field named result,
		// the only kind GetField finds here.
		return (bool)cmd.GetType().GetField("result").GetValue(cmd);
	}

	public static IEnumerable<object[]> AllRequests()
	{
		// Each entry is split on its single space, so "AS_ClientCharSell as_sell_char" gives
		// className AS_ClientCharSell and endpoint as_sell_char.
		return Requests.Split('|').Select(r => r.Split(' ')).Select(r => new object[] { r[0], r[1] });
	}

	/// <summary>
	/// Builds a filler argument for one Execute parameter. int gives 1, float 1f, bool false and
	/// string "1". int[] gives an all-zero array of AS_Define.MAX_SELL_CHAR slots. Any other type
	/// gets a default-constructed instance, so a value type comes out as its zero value.
	/// </summary>
	static object Arg(Type t)
	{
		if (t == typeof(int)) return 1;
		if (t == typeof(float)) return 1f;
		if (t == typeof(bool)) return false;
		if (t == typeof(string)) return "1";
		if (t == typeof(int[])) return new int[AS_Define.MAX_SELL_CHAR];
		return Activator.CreateInstance(t);
	}

	[Theory]
	[MemberData(nameof(AllRequests))]
	public void EachRequestPostsToItsEndpointAndParsesTheReply(string className, string endpoint)
	{
		// Every class gets the same reply. The body checks below rely on the UID 1234 and checksum
		// 4321 that the rig writes into AS_BaseData.dat.
		rig.Reply(endpoint, "{\"result\": 1, \"UID\": 1234}");
		// The name is resolved in the assembly that holds AS_Client; a name not found there gives
		// null and the next line throws.
		Type type = typeof(AS_Client).Assembly.GetType(className);
		AS_Client cmd = (AS_Client)Activator.CreateInstance(type);
		MethodInfo execute = type.GetMethod("Execute");

		// Execute is invoked with one Arg per declared parameter, so classes with different
		// signatures share one test. Run must return true, meaning the reply arrived before
		// IsTimeout.
		Assert.True(Run(cmd, () => execute.Invoke(cmd, execute.GetParameters().Select(p => Arg(p.ParameterType)).ToArray())));

		Assert.False(cmd.ParseError());
		Assert.True(Result(cmd));
		// Exactly one request may reach the server, keyed by its endpoint name.
		KeyValuePair<string, string> request = Assert.Single(rig.server.Received);
		Assert.Equal(endpoint, request.Key);
		JSONObject fields = JSONObject.Parse(request.Value);
		// The account fields travel in every request body: UID and checksum come from the save the
		// rig wrote.
		Assert.Equal(1234, fields.GetNumber("UID"));
		Assert.Equal(4321, fields.GetNumber("checksum"));
	}

	[Fact]
	public void EnterGameFillsTheGlobalDataFromTheReply()
	{
		// No Reply is set here, so the answer is the as_enter_game file copied from the Replies
		// folder, and the values checked below are that file's.
		AS_ClientEnterGame cmd = new AS_ClientEnterGame();

		Assert.True(Run(cmd, () => cmd.Execute(1234)));

		Assert.False(cmd.ParseError());
		Assert.True(cmd.result);
		AS_GlobalData g = AS_GlobalData.Instance;
		Assert.Equal("Tester", g.playerData.playerName);
		Assert.Equal(12, g.playerData.playerRank);
		Assert.Equal(5000, g.playerData.playerMoney);
		Assert.Equal(30, g.playerData.magicStone);
		// The keys are sorted first because dictionary enumeration order is not part of the check.
		Assert.Equal(new[] { 101, 102, 103 }, g.questClearData.Keys.OrderBy(k => k));
		Assert.Equal(5, g.itemData.Single(i => i.itemID == 9).count);
		Assert.Equal(4, g.GetExGachaTicketData(3001).count);
		Assert.Equal(77u, g.contentTS);
		Assert.True(g.dailyAchievementEnabled && g.charHeartEnabled && !g.TicTacToeEnabled);
		Assert.True(g.loaded);
		// The body went protected under tag1/tag2 with the account fields and the action's sequence number.
		JSONObject fields = JSONObject.Parse(rig.server.Received.Single().Value);
		// Only the presence of seqNo and pad is checked; their values are not.
		Assert.Equal(AS_Define.CLIENT_VERSION, fields.GetValue("clientVersion").Str);
		Assert.True(fields.ContainsKey("seqNo") && fields.ContainsKey("pad"));
	}

	static AS_ClientCharSell Sell(params int[] uids)
	{
		// Seeds three characters, each with ID 100 + UID; for example UID 12 gets ID 112.
		foreach (int uid in new[] { 11, 12, 13 })
			AS_GlobalData.Instance.StoreNewCharacter(new AS_CharData { UID = uid, ID = 100 + uid });
		// The array always has MAX_SELL_CHAR slots. The given UIDs fill it from the front, the
		// rest stay 0, and CopyTo throws if more UIDs are given than there are slots.
		int[] sell = new int[AS_Define.MAX_SELL_CHAR];
		uids.CopyTo(sell, 0);
		AS_ClientCharSell cmd = new AS_ClientCharSell();
		Assert.True(Run(cmd, () => cmd.Execute(sell)));
		Assert.False(cmd.ParseError());
		return cmd;
	}

	static int[] CharUIDs()
	{
		return AS_GlobalData.Instance.charData.Select(c => c.UID).ToArray();
	}

	[Fact]
	public void SellingCharactersRemovesExactlyTheUIDsTheReplyLists()
	{
		// All three UIDs are asked for, yet the copied as_sell_char reply decides the outcome:
		// only 12 remains and the money becomes 900. Slots are named by array index, so sell[1] =
		// 12 travels as sellCharUID1, as a string.
		AS_ClientCharSell cmd = Sell(11, 12, 13);

		Assert.True(cmd.result);
		Assert.Equal(new[] { 12 }, CharUIDs());
		Assert.Equal(900, AS_GlobalData.Instance.playerData.playerMoney);
		JSONObject fields = JSONObject.Parse(rig.server.Received.Single().Value);
		Assert.Equal("12", fields.GetValue("sellCharUID1").Str);
	}

	[Fact]
	public void ARefusedReplyKeepsTheCharactersAndGivesThePrompt()
	{
		// The refusal lists UID 11 in deletedCharUID, but because result is 0 nothing is removed
		// and promptMsg is kept for display.
		rig.Reply("as_sell_char", "{\"result\": 0, \"promptMsg\": \"Locked character\", \"deletedCharUID\": [11]}");

		AS_ClientCharSell cmd = Sell(11);

		Assert.False(cmd.result);
		Assert.Equal("Locked character", cmd.promptMsg);
		Assert.Equal(new[] { 11, 12, 13 }, CharUIDs());
		Assert.True(AS_GlobalData.Instance.isDirty);
	}

	[Fact]
	public void ParseErrorWhenTheReplyIsNotJsonOrTheServerCouldNotReadTheRequest()
	{
		// A reply that is not JSON, protected (SendRequest_2) and plain (SendRequest).
		rig.Reply("as_get_gift_count", "<b>Fatal error</b>");
		rig.Reply("as_check_server", "<b>Fatal error</b>");
		AS_ClientGetGiftCount giftCount = new AS_ClientGetGiftCount();
		AS_ClientCheckServer checkServer = new AS_ClientCheckServer();
		// A non-JSON reply still counts as arrived, so Run returns true; ParseError is what
		// reports the failure, on both the protected and the plain send path.
		Assert.True(Run(giftCount, giftCount.Execute));
		Assert.True(Run(checkServer, checkServer.Execute));
		Assert.True(giftCount.ParseError());
		Assert.True(checkServer.ParseError());

		// The server's serverParseError: it could not read the request.
		rig.Reply("as_get_gift_count", "{\"result\": 0, \"serverParseError\": 1}");
		giftCount = new AS_ClientGetGiftCount();
		Assert.True(Run(giftCount, giftCount.Execute));
		Assert.True(giftCount.ParseError());
		Assert.False(giftCount.result);

		// A body the server cannot read is answered from the reply folder all the same.
		rig.Reply("as_get_gift_count", "{\"result\": 1}");
		// A raw WWW post whose body is "{?" shows that the server answers from the reply file even
		// when it cannot read the body. RunUntil returns true once the predicate holds.
		WWW www = new WWW("http://127.0.0.1:" + rig.server.Port + "/asserver/as_get_gift_count.php", new byte[] { (byte)'{', (byte)'?' });
		Assert.True(Engine.RunUntil(() => www.isDone));
		Assert.Equal("{\"result\": 1}", www.text);
	}

	[Fact]
	public void AGachaListFetchedOnceKeepsItsDraws()
	{
		// The draws arrive as an object keyed a and b, and infoList is expected in that order,
		// giving types 1 then 2.
		rig.Reply("as_get_gacha_list", "{\"result\": 1, \"list\": {\"a\": {\"type\": 1}, \"b\": {\"type\": 2}}}");
		AS_ClientGetGachaList cmd = new AS_ClientGetGachaList();

		Assert.True(Run(cmd, cmd.Execute));
		// Two extra frames run after the reply before infoList is read.
		Engine.RunFrames(2);

		Assert.Equal(new[] { 1, 2 }, AS_GachaList.Instance.infoList.Select(i => i.type));
	}

	[Fact]
	public void TwentyOneHelpersGiveTheFirstTwenty()
	{
		// The reply holds 21 helpers with playerUID 1 to 21. Only the first 20, in reply order,
		// are kept, so helper 21 is dropped.
		rig.Reply("as_get_quest_assist", "{\"result\": 1, \"assist\": [" + string.Join(",", Enumerable.Range(1, 21).Select(i => "{\"playerUID\": " + i + "}")) + "]}");
		AS_ClientGetQuestAssist cmd = new AS_ClientGetQuestAssist();

		Assert.True(Run(cmd, cmd.Execute));

		Assert.True(cmd.result);
		Assert.Equal(Enumerable.Range(1, 20), AS_GlobalData.Instance.assistData.Select(a => a.data.UID));
	}

	[Fact]
	public void BodiesCarryListsEmbeddedJsonAndTheActionsSequenceNumber()
	{
		rig.Reply("as_quest_fail", "{\"result\": 1}");
		rig.Reply("as_add_magic_stone", "{\"result\": 1}");
		// The global checkNumber2 list goes into the quest-fail body as the JSON array [3, 4].
		AS_GlobalData.Instance.checkNumber2 = new List<int> { 3, 4 };
		AS_ClientQuestFail fail = new AS_ClientQuestFail();
		Assert.True(Run(fail, () => fail.Execute(1, 2, 0, 0, 0, 1.5f, false)));
		// A retry of the action (no NewSeqNo) sends the same number.
		AS_ClientAddMagicStone stone = new AS_ClientAddMagicStone { count = 1, receipt = "{\"orderId\": \"A1\"}" };
		// Executed without Run, so NewSeqNo is not called, and CheckReply is polled until true
		// with no timeout check.
		stone.Execute();
		Assert.True(Engine.RunUntil(stone.CheckReply));

		JSONObject failFields = JSONObject.Parse(rig.server.Received[0].Value);
		JSONObject stoneFields = JSONObject.Parse(rig.server.Received[1].Value);
		Assert.Equal(new[] { 3.0, 4.0 }, failFields.GetValue("checkNumber2").Array.Select(v => v.Number));
		Assert.Equal(1.5, failFields.GetNumber("battleTime"));
		Assert.Equal("A1", stoneFields.GetValue("receipt").Obj.GetValue("orderId").Str);
		Assert.Equal(failFields.GetNumber("seqNo"), stoneFields.GetNumber("seqNo"));
		// This Run calls NewSeqNo once. If the first two bodies carried n, the third carries n +
		// 1.
		Assert.True(Run(fail, () => fail.Execute(1, 2, 0, 0, 0, 1.5f, false)));
		Assert.Equal(stoneFields.GetNumber("seqNo") + 1, JSONObject.Parse(rig.server.Received[2].Value).GetNumber("seqNo"));
	}

	[Fact]
	public void NoServerGivesIsTimeoutAfterTheReadTimeout()
	{
		// The server is stopped before the request, so no reply can come.
		rig.server.Stop();
		AS_ClientGetGiftCount cmd = new AS_ClientGetGiftCount();

		// false means IsTimeout ended the wait.
		Assert.False(Run(cmd, cmd.Execute));

		Assert.True(cmd.IsTimeout());
		// The engine clock had moved past AS_Define.DEFAULT_READ_TIMEOUT by the time the wait
		// ended.
		Assert.True(Time.time > AS_Define.DEFAULT_READ_TIMEOUT);
	}

	[Fact]
	public void AnUnchangedGiftExchangeListIsLeftOutOfTheReplyAndTheHeldOneStays()
	{
		AS_GlobalData g = AS_GlobalData.Instance;
		// The held timestamp 500 matches the reply's, and the reply carries no giftExchangeList.
		// The held entry at key 1 therefore stays as the only one, and 500 is what the request
		// sent as timeStamp.
		g.giftExchangeTimeStamp = 500;
		g.giftExchangeDataList[1] = new MS_GiftExchangeData();
		rig.Reply("ms_get_gift_exchange_list", "{\"result\": 1, \"giftExchangeTimeStamp\": 500}");
		MS_ClientGetGiftExchangeList list = new MS_ClientGetGiftExchangeList();

		Assert.True(Run(list, () => list.Execute(g.giftExchangeTimeStamp)));

		Assert.True(list.result);
		Assert.Single(g.giftExchangeDataList);
		Assert.Equal(500, JSONObject.Parse(rig.server.Received.Single().Value).GetNumber("timeStamp"));
	}
}
