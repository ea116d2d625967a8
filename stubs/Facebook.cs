// Stand-in for the Facebook SDK for Unity (Facebook.Unity): never logged in; log-in answers with an
// error; app events are recorded in FB.LoggedEvents so a test can see them.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface IGraphResult : IResult { }

	public interface ILoginResult : IResult { }

	class ErrorResult : IGraphResult, ILoginResult
	{
		public string Error { get { return "Facebook is not available"; } }
		public string RawResult { get { return string.Empty; } }
		public IDictionary<string, object> ResultDictionary { get { return new Dictionary<string, object>(); } }
	}

	public static class FB
	{
		public static readonly List<string> LoggedEvents = new List<string>();

		public static bool IsLoggedIn { get { return false; } }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, WWWForm formData = null)
		{
			callback?.Invoke(new ErrorResult());
		}

		public static void LogAppEvent(string logEvent)
		{
			LoggedEvents.Add(logEvent);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			callback?.Invoke(new ErrorResult());
		}
	}
}
