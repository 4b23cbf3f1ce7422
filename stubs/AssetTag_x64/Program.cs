// Stand-in for AssetTag_x64.exe, the program that Launcher starts elevated; it is not part of
// this code. It shows what arrived, so that a launch can be checked by hand.
using System;

namespace AssetTag_x64
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Brackets show where each argument begins and ends, so an empty one shows as [].
			foreach (var arg in args)
			{
				Console.WriteLine("[" + arg + "]");
			}
			// The elevated console closes on exit, so it waits to be read.
			Console.WriteLine("Press Enter to exit.");
			Console.ReadLine();
			// Launcher exits with this code, so it shows the hand-over.
			return args.Length;
		}
	}
}
