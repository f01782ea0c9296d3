using System;
using System.IO;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Xunit;

namespace Shooter.Tests
{
	[CollectionDefinition("game", DisableParallelization = true)]
	public class GameCollection { }

	/// <summary>Drives the game as AppMain.Main does, one frame per call, and returns what it printed.</summary>
	public static class Play
	{
		static StringWriter s_out;

		public static PlayerShip Ship { get { return PlayerShip.Instance; } }
		public static StarField Field { get { return StarField.Instance; } }

		public static void Start()
		{
			s_out = new StringWriter();
			Console.SetOut(s_out);
			AppMain.Initialize();
		}

		/// <summary>Starts the game and runs it until the game scene is current.</summary>
		public static void ToGame()
		{
			Start();
			while (Director.Instance.CurrentScene != Game.Instance.GameScene)
				Frame();
		}

		public static string Frame(string buttons = "")
		{
			Console.SetIn(new StringReader(buttons + "\n"));
			Take();
			SystemEvents.CheckEvents();
			if (Field.isPaused() == 0)
				AppMain.Update();
			else
			{
				AppMain.Pause();
				Field.unPaused();
			}
			AppMain.Render();
			return Take();
		}

		/// <summary>What was printed since the last call.</summary>
		public static string Take()
		{
			string output = s_out.ToString();
			s_out.GetStringBuilder().Clear();
			return output;
		}

		public static string Frames(int count, string buttons = "")
		{
			string output = "";
			for (int i = 0; i < count; i++)
				output += Frame(buttons);
			return output;
		}

		/// <summary>The corners at which a tile of the file was drawn, as "x,y".</summary>
		public static string[] Drawn(string output, string file)
		{
			MatchCollection matches = Regex.Matches(output, Regex.Escape(file) + @"\[\d+,\d+\]v?u?@(-?\d+,-?\d+)");
			string[] corners = new string[matches.Count];
			for (int i = 0; i < corners.Length; i++)
				corners[i] = matches[i].Groups[1].Value;
			return corners;
		}
	}
}
