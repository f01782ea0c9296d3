// Stand-in for the handheld's game pad, fed one frame at a time by SystemEvents.CheckEvents.
using System;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1, Up = 2, Right = 4, Down = 8,
		Square = 16, Cross = 32, Circle = 64, Triangle = 128,
		L = 256, R = 512, Start = 1024, Select = 2048,
	}

	public struct GamePadData
	{
		/// <summary>Held this frame.</summary>
		public GamePadButtons Buttons;
		/// <summary>Held this frame and not in the frame before.</summary>
		public GamePadButtons ButtonsDown;
		/// <summary>Held in the frame before and not in this one.</summary>
		public GamePadButtons ButtonsUp;
	}

	public static class GamePad
	{
		private static GamePadData s_data;

		public static GamePadData GetData(int deviceIndex)
		{
			return s_data;
		}

		internal static void SetButtons(GamePadButtons held)
		{
			s_data.ButtonsDown = held & ~s_data.Buttons;
			s_data.ButtonsUp = s_data.Buttons & ~held;
			s_data.Buttons = held;
		}
	}
}
