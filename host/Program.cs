using System;
using System.IO;
using UnityEngine;

/// <summary>
/// dotnet run --project host -- &lt;persistent folder&gt;: starts the first scene, runs frames until the
/// tables are loaded, prints what was loaded, then quits (the save is written).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: dotnet run --project host -- <persistent folder>");
			return 2;
		}
		GameHost.Boot(Path.GetFullPath(args[0]));
		bool loaded = GameHost.RunUntilLoaded();
		GameHost.Report(Console.Out);
		Engine.Quit();
		return loaded ? 0 : 1;
	}
}
