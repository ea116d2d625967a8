/*
 * Checks two low-level pieces without a server. The first is the AS_Protect encrypt and decrypt
 * pair, whose static key size, block size, key and IV are set before use. The second is
 * AS_LoginGiftTable, which parses a login gift month, saves it to Data/AS_LoginGiftTable.json
 * under persistentDataPath, and reads the saved JSON back under German culture.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using Boomlagoon.JSON;
using UnityEngine;
using Xunit;

public class FoundationTests
{
	[Fact]
	public void ProtectRoundTripsUnderAKeyPairAndRefusesAnotherKey()
	{
		// These are static settings, shared by every AS_Protect call in the process, and they are
		// set before the key and IV.
		AS_Protect.keySize = 256;
		AS_Protect.blockSize = 128;
		AS_Protect.SetKey("0123456789abcdef0123456789abcdef");
		AS_Protect.SetIV("fedcba9876543210");
		string secret = AS_Protect.EncryptRJ256("{\"UID\":42}");

		Assert.NotEqual("{\"UID\":42}", secret);
		Assert.Equal("{\"UID\":42}", AS_Protect.DecryptRJ256(secret));

		AS_Protect.SetKey("abcdef0123456789abcdef0123456789");
		// After the key changes, decrypting the old text gives an empty string rather than
		// throwing, and so does input that is not base64.
		Assert.Equal("", AS_Protect.DecryptRJ256(secret));
		Assert.Equal("", AS_Protect.DecryptRJ256("not base64 at all"));
	}

	[Fact]
	public void LoginGiftTableReadsJsonAndWritesItBack()
	{
		Engine.Reset();
		string dir = Directory.CreateTempSubdirectory("foundation").FullName;
		Directory.CreateDirectory(dir + "/Data");
		Application.persistentDataPath = dir;
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		// German culture writes numbers with a comma as the decimal separator, so any
		// culture-dependent number handling in parsing or saving would show up here. The finally
		// block restores the thread's culture.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			AS_LoginGiftTable table = new GameObject().AddComponent<AS_LoginGiftTable>();
			table.ParseLoginGiftTable(JSONObject.Parse(
				"{ \"md5\": \"abc\", \"loginGift\": [ { \"year\": 2026, \"month\": 12, " +
				"\"1\": { \"m\": 1500 }, \"2\": { \"c\": 7, \"count\": 2 }, \"3\": { \"gachaEx\": 1 }, \"5\": { \"energy\": 2 } } ] }"));
			// totalDay counts the day entries 1, 2, 3 and 5, giving 4 rather than the highest day,
			// 5.
			Assert.Equal(4, table.loginGift.totalDay);

			table.SaveData();
			string text = File.ReadAllText(dir + "/Data/AS_LoginGiftTable.json");
			JSONObject saved = JSONObject.Parse(text);
			Assert.Equal("abc", saved.GetValue("md5").Str);
			JSONObject month = saved.GetValue("loginGift").Array[0].Obj;
			// The saved month keeps its keys in input order, with year and month first.
			Assert.Equal(new[] { "year", "month", "1", "2", "3", "5" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(month, p => p.Key)));
			Assert.Contains("1500", text);
			Assert.Null(saved.GetValue("missing"));

			Engine.Reset();
			AS_LoginGiftTable again = new GameObject().AddComponent<AS_LoginGiftTable>();
			// Parsing the saved JSON again shows the round trip. gift is indexed by day number, so
			// gift[5] exists although there are four days. "c" becomes CHARACTER with count 2,
			// "gachaEx" becomes GACHA_TICKET_EX, and "energy" becomes ENERGY_TICKET with its value
			// in number.
			again.ParseLoginGiftTable(saved);
			Assert.Equal(2026, again.loginGift.year);
			Assert.Equal(AS_LoginGiftType.CHARACTER, again.loginGift.gift[2].type);
			Assert.Equal(2, again.loginGift.gift[2].count);
			Assert.Equal(AS_LoginGiftType.GACHA_TICKET_EX, again.loginGift.gift[3].type);
			Assert.Equal(AS_LoginGiftType.ENERGY_TICKET, again.loginGift.gift[5].type);
			Assert.Equal(2, again.loginGift.gift[5].number);
		}
		finally
		{
			Thread.CurrentThread.CurrentCulture = culture;
		}
	}
}
