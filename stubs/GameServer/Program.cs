using System;
using System.IO;
using System.Threading;

// The game server stand-in as a console program:
//   dotnet run --project stubs/GameServer -- <port> <reply folder> [settings file]
// It serves until Ctrl+C.
public static class Program
{
	public static int Main(string[] args)
	{
		int port;
		if (args.Length < 2 || !int.TryParse(args[0], out port) || !Directory.Exists(args[1]))
		{
			Console.Error.WriteLine("usage: GameServer <port> <reply folder> [settings file]");
			return 2;
		}
		GameServer server = GameServer.Start(port, args[1], args.Length > 2 ? args[2] : null);
		Console.WriteLine("GameServer: http://127.0.0.1:" + server.Port + "/asserver, replies from " + Path.GetFullPath(args[1]));
		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		stop.WaitOne();
		server.Stop();
		return 0;
	}
}
