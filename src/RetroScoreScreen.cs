/*
 * Creates one empty node on first use of Instance; the private constructor allows no other
 * instances.
 */
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace Shooter
{
	public class RetroScoreScreen : Node
	{
		private static RetroScoreScreen instance;
		public static RetroScoreScreen Instance
		{
			get
			{
				if (instance == null)
					instance = new RetroScoreScreen();
				return instance;
			}
		}
		
		private RetroScoreScreen()
		{
		}
	}
}
