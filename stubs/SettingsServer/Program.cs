// Stand-in for the game's settings server, as a console program:
//   SettingsServer [--port N] [--root DIR]
// --port 0 (the default) picks a free port; --root defaults to the Data folder beside the program.
// Runs until standard input closes or the process is killed.
using System;

namespace SettingsServer
{
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			int port = 0;
			string root = null;
			for (int i = 0; i < pArgs.Length; i++)
			{
				string value = i + 1 < pArgs.Length ? pArgs[i + 1] : null;
				if (pArgs[i] == "--port" && int.TryParse(value, out port) && port >= 0 && port <= 65535)
					i++;
				else if (pArgs[i] == "--root" && value != null)
				{
					root = value;
					i++;
				}
				else
				{
					Console.Error.WriteLine("Usage: SettingsServer [--port N] [--root DIR]");
					return 2;
				}
			}

			Server server = Server.Start(port, root);
			Console.WriteLine("Settings server listening on http://127.0.0.1:" + server.Port);
			Console.Out.Flush();
			while (Console.In.ReadLine() != null)
			{
			}
			server.Stop();
			return 0;
		}
	}
}
