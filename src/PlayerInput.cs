using Sce.PlayStation.Core.Input;

namespace Shooter
{
	/// <summary>
	/// The game pad's controls, read from this frame's data.
	/// </summary>
	public static class PlayerInput
	{
		/// <summary>
		/// -1 while Left is held, +1 while Right is held, else 0.
		/// </summary>
		public static float LeftRightAxis()
		{
			GamePadButtons buttons = GamePad.GetData(0).Buttons;
			float axis = 0.0f;
			if ((buttons & GamePadButtons.Left) != 0)
				axis -= 1.0f;
			if ((buttons & GamePadButtons.Right) != 0)
				axis += 1.0f;
			return axis;
		}
		
		public static bool fireButtonAuto()
		{
			return (GamePad.GetData(0).Buttons & GamePadButtons.Cross) != 0;
		}
		
		public static bool fireButton()
		{
			return (GamePad.GetData(0).ButtonsDown & GamePadButtons.Cross) != 0;
		}
		
		public static bool thrustButton()
		{
			return (GamePad.GetData(0).Buttons & GamePadButtons.Circle) != 0;
		}
		
		public static bool ShoulderButtons()
		{
			return (GamePad.GetData(0).ButtonsDown & (GamePadButtons.L | GamePadButtons.R)) != 0;
		}
	}
}
