// Stand-in for the handheld's system events: standard input plays the game pad, one line a frame.
using System;
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		/// <summary>
		/// Reads this frame's line: the names of the buttons held, space separated, blank for none.
		/// At the end of the input the system closes the app, with exit code 0.
		/// </summary>
		public static void CheckEvents()
		{
			string line = Console.In.ReadLine();
			if (line == null)
			{
				Console.Out.Flush();
				System.Environment.Exit(0);
			}
			GamePadButtons held = 0;
			foreach (string name in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				GamePadButtons button;
				if (Enum.TryParse(name, true, out button))
					held |= button;
			}
			GamePad.SetButtons(held);
		}
	}
}
