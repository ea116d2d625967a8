using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Base of every server request (AS_Client*). A request sets url and isWaiting, calls BuildData,
/// adds its fields and sends; the caller then polls IsTimeout, CheckReply and ParseError once a
/// frame, and the base hands the reply object to the subclass's ParseReply.
/// </summary>
public abstract class AS_Client
{
	// Request tags, copied from AS_GlobalData.e1/e2 at start.
	public static string tag1 = string.Empty;
	public static string tag2 = string.Empty;

	// Sequence number of the current user action; retries of that action reuse it.
	protected static int seqNo = 0;

	protected string url = string.Empty;
	protected bool isWaiting = false;
	protected bool serverParseError = false;
	protected bool versionFail = false;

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
		// TODO(shell): clear the client log; called from AS_GlobalData.Init at start, so it must not throw.
		return;
	}

	protected void BuildData()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddField(string fieldName, string value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddField(string fieldName, int value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddField(string fieldName, float value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddFieldJSON(string fieldName, string value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddFieldJSON(string fieldName, JSONArray value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void AddFieldIntList(string fieldName, List<int> value)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void SendRequest()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected void SendRequest_2()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// False while the request is in flight; true once the reply has been handled.
	/// </summary>
	protected bool InternalCheckReply(bool b = false)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	protected abstract bool ParseReply(JSONObject jsonObject);

	public bool IsTimeout()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	public bool ParseError()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
