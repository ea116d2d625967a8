// Stand-in for the game server. It listens on 127.0.0.1 at a given port and answers
// `POST /asserver/<name>.php` with the file `<name>.json` of a given reply folder, read at each
// request. A request body is either plain JSON (AS_Client.SendRequest) or Base64 AES text under the
// key pair of its settings file (AS_Client.SendRequest_2); a protected request gets its reply
// protected the same way. It prints each request's fields (a body it cannot read as it came). It
// holds no game rules: the replies are what the folder holds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer
{
	readonly HttpListener listener = new HttpListener();
	readonly byte[] key;
	readonly byte[] iv;
	readonly string replyDir;

	public int Port { get; private set; }
	public TextWriter Log { get; set; } = Console.Out;

	// Each request handled: the endpoint name and the body as read (decrypted when protected).
	public List<KeyValuePair<string, string>> Received { get; } = new List<KeyValuePair<string, string>>();

	GameServer(string replyDir, string settingsPath)
	{
		this.replyDir = replyDir;
		using (JsonDocument settings = JsonDocument.Parse(File.ReadAllText(settingsPath ?? DefaultSettingsPath)))
		{
			key = Encoding.UTF8.GetBytes(settings.RootElement.GetProperty("e1").GetString());
			iv = Encoding.UTF8.GetBytes(settings.RootElement.GetProperty("e2").GetString());
		}
	}

	static string DefaultSettingsPath
	{
		get { return Path.Combine(AppContext.BaseDirectory, "serversettings.json"); }
	}

	/// <summary>
	/// Starts listening on 127.0.0.1:port (a free port when port is 0) and returns at once.
	/// </summary>
	public static GameServer Start(int port, string replyDir, string settingsPath = null)
	{
		GameServer server = new GameServer(replyDir, settingsPath);
		server.Port = port != 0 ? port : FreePort();
		server.listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
		server.listener.Start();
		Task.Run(server.Serve);
		return server;
	}

	public void Stop()
	{
		listener.Close();
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return;
			}
			try
			{
				Answer(context);
			}
			catch (Exception e)
			{
				Log.WriteLine("error: " + e.Message);
			}
			finally
			{
				context.Response.Close();
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		if (context.Request.HttpMethod != "POST" || !path.StartsWith("/asserver/") || !path.EndsWith(".php"))
		{
			Log.WriteLine(context.Request.HttpMethod + " " + path + ": not a request");
			context.Response.StatusCode = 404;
			return;
		}
		string name = path.Substring("/asserver/".Length, path.Length - "/asserver/".Length - ".php".Length);

		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd().Trim();
		bool isProtected = !body.StartsWith("{");
		string fields = isProtected ? Decrypt(body) ?? body : body;

		Print(name, fields);
		string file = Path.Combine(replyDir, name + ".json");
		if (!File.Exists(file))
		{
			Log.WriteLine(name + ": no reply file " + file);
			context.Response.StatusCode = 404;
			return;
		}
		string reply = File.ReadAllText(file);
		lock (Received)
			Received.Add(new KeyValuePair<string, string>(name, fields));

		byte[] bytes = Encoding.UTF8.GetBytes(isProtected ? Encrypt(reply) : reply);
		context.Response.ContentType = isProtected ? "text/plain" : "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	// Prints "name: key=value ...", or the body as it came when it is not a JSON object.
	void Print(string name, string fields)
	{
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(fields))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					throw new JsonException();
				StringBuilder line = new StringBuilder(name + ":");
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					line.Append(' ').Append(p.Name).Append('=').Append(p.Value.GetRawText());
				Log.WriteLine(line.ToString());
			}
		}
		catch (JsonException)
		{
			Log.WriteLine(name + ": unreadable body " + fields);
		}
	}

	string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			aes.Key = key;
			return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv, PaddingMode.PKCS7));
		}
	}

	string Decrypt(string text)
	{
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), iv, PaddingMode.PKCS7));
			}
		}
		catch (Exception)
		{
			return null;
		}
	}
}
