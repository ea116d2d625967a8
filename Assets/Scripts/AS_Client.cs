using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Base of every server request (AS_Client*). A request sets url and isWaiting, calls BuildData,
/// adds its fields and sends; the caller then polls IsTimeout, CheckReply and ParseError once a
/// frame, and the base hands the reply object to the subclass's ParseReply.
/// </summary>
public abstract class AS_Client
{
	// Request tags, copied from AS_GlobalData.e1/e2 at start: the key and IV that protect the
	// bodies of SendRequest_2 and their replies.
	public static string tag1 = string.Empty;
	public static string tag2 = string.Empty;

	// Sequence number of the current user action; retries of that action reuse it.
	protected static int seqNo = 0;

	// Replies of the requests that ask for them to be logged (InternalCheckReply(true)).
	private static List<string> clientLog = new List<string>();

	protected string url = string.Empty;
	protected bool isWaiting = false;
	protected bool serverParseError = false;
	protected bool versionFail = false;

	private JSONObject data;
	private WWW www;
	private bool isProtected = false;
	private bool replyParseError = false;
	private float sendTime = 0f;

	public AS_Client()
	{
	}

	/// <summary>
	/// Takes a new sequence number; called once per user action, not on retries.
	/// </summary>
	public static void NewSeqNo()
	{
		seqNo++;
	}

	public static void ResetClientLog()
	{
		clientLog.Clear();
	}

	/// <summary>
	/// Starts a new body with the account fields every request carries.
	/// </summary>
	protected void BuildData()
	{
		serverParseError = false;
		versionFail = false;
		replyParseError = false;

		data = new JSONObject();
		data["UID"] = AS_GlobalData.Instance.playerData.UID;
		data["checksum"] = AS_GlobalData.Instance.playerData.checksum;
		if (AS_ProjectSetting.Instance.localization == AS_Localization.eLang_Japanese) {
			data["clientVersion"] = AS_Define.CLIENT_VERSION_JP;
		} else {
			data["clientVersion"] = AS_Define.CLIENT_VERSION;
		}
		data["seqNo"] = seqNo;
	}

	protected void AddField(string fieldName, string value)
	{
		data[fieldName] = value;
	}

	protected void AddField(string fieldName, int value)
	{
		data[fieldName] = value;
	}

	protected void AddField(string fieldName, float value)
	{
		data[fieldName] = value;
	}

	/// <summary>
	/// Embeds a JSON object given as text; text that is not an object goes as a plain string.
	/// </summary>
	protected void AddFieldJSON(string fieldName, string value)
	{
		JSONObject obj = JSONObject.Parse(value);
		if (obj != null) {
			data[fieldName] = obj;
		} else {
			data[fieldName] = value;
		}
	}

	protected void AddFieldJSON(string fieldName, JSONArray value)
	{
		data[fieldName] = value;
	}

	protected void AddFieldIntList(string fieldName, List<int> value)
	{
		JSONArray array = new JSONArray();
		if (value != null) {
			foreach (int v in value) {
				array.Add(v);
			}
		}
		data[fieldName] = array;
	}

	/// <summary>
	/// Posts the body as plain JSON text and returns at once.
	/// </summary>
	protected void SendRequest()
	{
		Send(false);
	}

	/// <summary>
	/// Posts the body protected under tag1/tag2 and returns at once; the reply comes back the same way.
	/// </summary>
	protected void SendRequest_2()
	{
		Send(true);
	}

	private void Send(bool protect)
	{
		isProtected = protect;
		string body = data.ToString();
		if (protect) {
			SetProtectKey();
			body = AS_Protect.EncryptRJ256(body);
		}
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = protect ? "text/plain" : "application/json";
		sendTime = Time.time;
		www = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
	}

	// AS_Protect keeps one key for the whole program, and the save files use another, so the
	// request key is set again before each use.
	private static void SetProtectKey()
	{
		AS_Protect.SetKey(tag1);
		AS_Protect.SetIV(tag2);
		AS_Protect.keySize = 256;
		AS_Protect.blockSize = 128;
	}

	/// <summary>
	/// False while the request is in flight; true once the reply has been handled. A failed
	/// exchange (no server, HTTP error) gives no reply, so the caller's IsTimeout ends the wait.
	/// With log set, the reply is kept in the client log.
	/// </summary>
	protected bool InternalCheckReply(bool log = false)
	{
		if (!isWaiting) {
			return true;
		}
		if (www == null || !www.isDone || !string.IsNullOrEmpty(www.error)) {
			return false;
		}
		isWaiting = false;

		string text = www.text;
		if (isProtected) {
			SetProtectKey();
			text = AS_Protect.DecryptRJ256(text);
		}
		if (log) {
			clientLog.Add(url + " " + text);
		}

		JSONObject reply = JSONObject.Parse(text);
		if (reply == null) {
			AS_Log.Error("AS_Client: reply is not JSON: " + url);
			replyParseError = true;
			return true;
		}
		ParseReply(reply);
		if (versionFail) {
			AS_Log.Error("AS_Client: client version refused by the server: " + url);
		}
		return true;
	}

	protected abstract bool ParseReply(JSONObject jsonObject);

	/// <summary>
	/// True once the reply has not come within AS_Define.DEFAULT_READ_TIMEOUT seconds of frame time.
	/// </summary>
	public bool IsTimeout()
	{
		return isWaiting && Time.time - sendTime > AS_Define.DEFAULT_READ_TIMEOUT;
	}

	/// <summary>
	/// True when the reply was not JSON or the server could not parse the request.
	/// </summary>
	public bool ParseError()
	{
		return replyParseError || serverParseError;
	}
}
