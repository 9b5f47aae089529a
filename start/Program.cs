// The start: builds the first scene (or the one named by the first argument) and reads the user's
// commands, one a line, from standard input.
using System;
using UnityEngine;

namespace GameStart
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			Commands.Boot(args.Length > 0 ? args[0] : null);
			Console.WriteLine("commands: tap NAME, hold NAME, drag NAME TARGET, type NAME TEXT, back, wait SECONDS, show, quit");
			string line;
			while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") break;
				var output = Commands.Run(line);
				if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
			}
		}
	}
}
