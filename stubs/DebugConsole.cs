// Stand-in for the in-game debug console (an outside plug-in): messages go to the standard output.
using System;

public static class DebugConsole
{
	public static void Log(string message)
	{
		Console.WriteLine(message);
	}
}
