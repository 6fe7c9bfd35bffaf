// The host program: does what the engine's player does around the game's scripts. It builds the scenes and
// prefabs, starts at scene "Loading", runs the frames and reads typed commands (a file or standard input).
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "savedata";
			int seed = 0;
			string script = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data") data = args[++i];
				else if (args[i] == "--seed") seed = int.Parse(args[++i]);
				else script = args[i];
			}
			HostGame.Start(Path.GetFullPath(data), seed);
			TextReader input = script != null ? new StreamReader(script) : Console.In;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				HostGame.Execute(line);
			}
			return 0;
		}
	}
}
