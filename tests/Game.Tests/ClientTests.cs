using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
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

	readonly string dir = Path.Combine(Path.GetTempPath(), "ClientTests-" + Guid.NewGuid().ToString("N"));
	readonly string replies;
	readonly GameServer server;

	public ClientTests()
	{
		replies = Path.Combine(dir, "replies");
		Directory.CreateDirectory(replies);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Replies")))
			File.Copy(file, Path.Combine(replies, Path.GetFileName(file)));
		server = GameServer.Start(0, replies);
		server.Log = TextWriter.Null;
		Boot("http://127.0.0.1:" + server.Port + "/asserver");
	}

	public void Dispose()
	{
		server.Stop();
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	// The first scene's Data object, started from a plain-JSON save whose debugServerPath names the server.
	void Boot(string serverPath)
	{
		Engine.Reset();
		string save = Path.Combine(dir, "save");
		Directory.CreateDirectory(save);
		Application.persistentDataPath = save;
		File.WriteAllText(save + "/AS_SaveData.dat", "{\"debugServerPath\": \"" + serverPath + "\"}");
		File.WriteAllText(save + "/AS_BaseData.dat", "{\"UID\": 1234, \"creationTime\": 1600000000, \"checksum\": 4321}");

		GameObject data = new GameObject();
		data.name = "Data";
		data.AddComponent<AS_ProjectSetting>();
		AS_GlobalData global = data.AddComponent<AS_GlobalData>();
		global.debug1 = global.debug3 = "SaveKeyForTheClientTests32Bytes.";
		global.debug2 = global.debug4 = "SaveIVForTests16";
		using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(GameServer.DefaultSettingsPath)))
		{
			AS_Client.tag1 = settings.RootElement.GetProperty("e1").GetString();
			AS_Client.tag2 = settings.RootElement.GetProperty("e2").GetString();
		}
		global.Load();
	}

	// Runs cmd as its caller does; true when the reply came, false when IsTimeout ended the wait.
	static bool Run(AS_Client cmd, Action execute)
	{
		AS_Client.NewSeqNo();
		execute();
		MethodInfo checkReply = cmd.GetType().GetMethod("CheckReply");
		bool replied = false, timedOut = false;
		Engine.RunUntil(() =>
		{
			timedOut = cmd.IsTimeout();
			if (!timedOut)
				replied = (bool)checkReply.Invoke(cmd, null);
			return replied || timedOut;
		});
		return replied;
	}

	static bool Result(AS_Client cmd)
	{
		return (bool)cmd.GetType().GetField("result").GetValue(cmd);
	}

	void Reply(string endpoint, string text)
	{
		File.WriteAllText(Path.Combine(replies, endpoint + ".json"), text);
	}

	public static IEnumerable<object[]> AllRequests()
	{
		return Requests.Split('|').Select(r => r.Split(' ')).Select(r => new object[] { r[0], r[1] });
	}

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
		Reply(endpoint, "{\"result\": 1, \"UID\": 1234}");
		Type type = typeof(AS_Client).Assembly.GetType(className);
		AS_Client cmd = (AS_Client)Activator.CreateInstance(type);
		MethodInfo execute = type.GetMethod("Execute");

		Assert.True(Run(cmd, () => execute.Invoke(cmd, execute.GetParameters().Select(p => Arg(p.ParameterType)).ToArray())));

		Assert.False(cmd.ParseError());
		Assert.True(Result(cmd));
		KeyValuePair<string, string> request = Assert.Single(server.Received);
		Assert.Equal(endpoint, request.Key);
		JSONObject fields = JSONObject.Parse(request.Value);
		Assert.Equal(1234, fields.GetNumber("UID"));
		Assert.Equal(4321, fields.GetNumber("checksum"));
	}
}
