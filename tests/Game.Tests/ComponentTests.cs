using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Boomlagoon.JSON;
using UnityEngine;
using UTNotifications;
using Xunit;

// The scene components (push messages, sound, statistics, title background, credits,
// billboards, UV scrolling), each run from its life cycle in engine frames or from its handler.
public class ComponentTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "ComponentTests-" + Guid.NewGuid().ToString("N"));

	public ComponentTests()
	{
		Directory.CreateDirectory(dir);
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(dir, true);
	}

	// The host's first scene.
	void Boot()
	{
		GameHost.Boot(dir);
	}

	static void Call(object target, string method)
	{
		target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, null);
	}

	static string ShownText(Component layer)
	{
		return layer.transform.Find("Text").GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void PushTokenReachesTheServerAndNotificationsShowAsMessages()
	{
		using ScreenRig rig = new ScreenRig();
		rig.Reply("as_set_push_token", "{\"result\": 1}");

		AS_PushMsgManager push = AS_PushMsgManager.Instance;
		push.Initialize();
		Assert.True(push.initOK);
		Engine.RunFrames(1);

		// The plug-in hands over the device token: it goes to the server with the provider (2 off Android).
		Manager.Instance.SimulateRegistration("APNS", "device-token-1");
		Assert.True(Engine.RunUntil(() => rig.Endpoints().Count == 1, 3000));
		Assert.Equal("as_set_push_token", rig.Endpoints()[0]);
		JSONObject fields = rig.Sent("as_set_push_token");
		Assert.Equal("device-token-1", fields.GetValue("token").Str);
		Assert.Equal(2, fields.GetValue("provider").Number);

		// A refused token shows the server's prompt.
		rig.Reply("as_set_push_token", "{\"result\": 0, \"promptMsg\": \"Token refused\"}");
		Manager.Instance.SimulateRegistration("APNS", "device-token-2");
		Assert.True(Engine.RunUntil(() => AS_MessageDialogClass.instance != null, 3000));
		Assert.Equal("Token refused", ShownText(AS_MessageDialogClass.instance));

		// A notification received in the foreground shows as an in-game message.
		Manager.Instance.SimulateReceived(new List<ReceivedNotification> { new ReceivedNotification("Stamina", "is full") });
		Assert.Equal("Stamina is full", ShownText(AS_MessageClass.instance));
		Assert.True(AS_MessageClass.instance.gameObject.activeSelf);
	}

	[Fact]
	public void SoundAndVoiceLoadOnceThenPlayFromTheCache()
	{
		Boot();
		AS_GlobalData.Instance.sfxVolume = 0.5f;
		AS_GlobalData.Instance.voiceVolume = 0.8f;
		GameObject obj = new GameObject();
		AudioSource source = obj.AddComponent<AudioSource>();
		AS_SoundPlayer player = obj.AddComponent<AS_SoundPlayer>();
		Engine.RunFrames(1);

		player.Play("se_button");
		AudioClip sound = source.lastPlayedClip;
		Assert.NotNull(sound);
		Assert.Equal(0.5f, source.volume);
		player.PlayWithPath("Voice/v_0001_01");
		AudioClip voice = source.lastPlayedClip;
		Assert.NotNull(voice);
		Assert.NotSame(sound, voice);
		Assert.Equal(0.8f, source.volume);

		// The second time each plays the clip loaded the first time.
		player.Play("se_button");
		Assert.Same(sound, source.lastPlayedClip);
		player.PlayWithPath("Voice/v_0001_01");
		Assert.Same(voice, source.lastPlayedClip);

		// A preloaded clip plays as given; after clearing, a name loads again.
		AudioClip preloaded = new AudioClip();
		player.AddPreLoadAudioClip("se_preloaded", preloaded);
		player.Play("se_preloaded");
		Assert.Same(preloaded, source.lastPlayedClip);
		player.ClearAudioClip();
		player.Play("se_button");
		Assert.NotSame(sound, source.lastPlayedClip);
	}

	[Fact]
	public void StatisticsEventsGoToFacebookOnlyWithItsFlag()
	{
		Facebook.Unity.FB.LoggedEvents.Clear();
		AS_Statistics.SendEvent(AS_StatisticsType.FACEBOOK, "sharesend");
		AS_Statistics.SendEvent(AS_StatisticsType.APSALAR, "apsalar_only");
		AS_Statistics.SendEvent(AS_StatisticsType.ALL, "everywhere");
		Assert.Equal(new[] { "sharesend", "everywhere" }, Facebook.Unity.FB.LoggedEvents);
	}

	[Fact]
	public void TitleBackgroundLoadsFromTheDownloadedBundle()
	{
		string bundle = Path.Combine(dir, "Other", "TitleBG.unity3d");
		// The title screen's background, from the start of the host's first scene.
		Func<Texture> start = () =>
		{
			Boot();
			Engine.RunFrames(1);
			return GameObject.Find("TitleBG").GetComponent<AS_TitleBGClass>().meshTitleBG.material.mainTexture;
		};

		// No bundle downloaded: the scene's blank placeholder stays.
		Assert.Null(start());
		// A Unity 4 bundle is not read.
		Directory.CreateDirectory(Path.GetDirectoryName(bundle));
		File.WriteAllText(bundle, "UnityWeb\0old");
		Assert.Null(start());
		// A downloaded bundle gives the texture.
		File.WriteAllText(bundle, "UnityFS\0new");
		Assert.NotNull(start());
	}

	[Fact]
	public void CreditsRollSkipAndExit()
	{
		Boot();
		Assert.True(GameHost.RunUntilLoaded(300));
		// The StaffLayer prefab holds the script, which drives the layer itself.
		GameObject prefab = (GameObject)Resources.Load("UIPrefabs/StaffLayer", typeof(GameObject));
		prefab.AddComponent<AS_StaffClass>().StaffLayer = prefab;

		AS_StaffClass.CreateUI();
		AS_StaffClass staff = AS_StaffClass.instance;
		Assert.False(staff.StaffLayer.activeSelf);
		staff.Show();
		Transform list = staff.StaffLayer.transform.Find("TextList");
		// A row from the table's first line: a heading when it starts with '@', else a name.
		string first = AS_StaffTable.Instance.Stuff.Split('\n')[0];
		Transform row = list.Find(first.StartsWith("@") ? "TextT(Clone)" : "Text(Clone)");
		Assert.Equal(first.Replace("@", string.Empty), row.GetComponent<TextMesh>().text);
		Assert.Equal(0f, row.localPosition.y);

		// 100 units a second; 500 while Skip is held; 150 after it is released.
		foreach (float speed in new[] { 100f, 500f, 150f })
		{
			if (speed == 500f)
				Call(staff, "SkipButtonDown");
			if (speed == 150f)
				Call(staff, "SkipButtonUp");
			float y = list.localPosition.y;
			Engine.RunFrames(30);
			Assert.Equal(speed, list.localPosition.y - y, 1);
		}
		// At the end of the roll the screen closes itself.
		Assert.True(Engine.RunUntil(() => AS_StaffClass.instance == null, 3000));
		Assert.True(staff.StaffLayer == null);

		// The exit button closes it at once.
		AS_StaffClass.CreateUI();
		staff = AS_StaffClass.instance;
		staff.Show();
		Engine.RunFrames(1);
		staff.ExitButton();
		Assert.Null(AS_StaffClass.instance);
		Assert.True(staff.StaffLayer == null);
	}

	static Vector3 Forward(Transform t)
	{
		return t.rotation * Vector3.forward;
	}

	[Fact]
	public void BillboardAndLookAtPointTurnTowardTheirTargetsOverFrames()
	{
		Engine.Reset();
		GameObject camera = new GameObject();
		camera.name = "3DBGCamera";
		GameObject quad = new GameObject();
		quad.transform.position = new Vector3(5f, 0f, 0f);
		quad.AddComponent<AS_QuadBillboard>();
		GameObject looker = new GameObject();
		looker.transform.position = new Vector3(0f, 0f, 0f);
		LookAtPoint look = looker.AddComponent<LookAtPoint>();
		look.lookAtPoint = new Vector3(3f, 0f, 0f);

		// A quarter turn about y: the camera looks along +x.
		float h = (float)Math.Sqrt(0.5);
		camera.transform.rotation = new Quaternion(0f, h, 0f, h);
		Engine.RunFrames(1);
		Assert.True(Forward(quad.transform) == Forward(camera.transform), Forward(quad.transform).ToString());
		Assert.Equal(1f, quad.transform.localScale.z);

		Assert.True(Forward(looker.transform) == new Vector3(1f, 0f, 0f));
		look.lookAtPoint = new Vector3(0f, 4f, 0f);
		Engine.RunFrames(1);
		Assert.True(Forward(looker.transform) == new Vector3(0f, 1f, 0f), Forward(looker.transform).ToString());
	}

	[Fact]
	public void UVAnimationScrollsTheTextureWithTimeAtItsSpeeds()
	{
		Engine.Reset();
		GameObject obj = new GameObject();
		Material material = obj.AddComponent<MeshRenderer>().material;
		UVAnimation uv = obj.AddComponent<UVAnimation>();
		uv.scrollSpeedX = 0.5f;
		uv.scrollSpeedY = -0.25f;

		Engine.RunFrames(30);
		// Update ran in the last frame, before Time.time stepped.
		float t = Time.time - Time.deltaTime;
		Assert.Equal(-t * 0.5f, material.mainTextureOffset.x, 4);
		Assert.Equal(t * 0.25f, material.mainTextureOffset.y, 4);
	}
}
