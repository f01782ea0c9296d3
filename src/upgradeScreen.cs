using Sce.PlayStation.HighLevel.GameEngine2D;

namespace Shooter
{
	/// <summary>
	/// Holds the upgrades bought: four of each type, none at the start.
	/// </summary>
	public class upgradeScreen : Node
	{
		public enum UpgradeType
		{
			FireRate,
			ShipSpeed,
		}
		
		private static upgradeScreen instance;
		public static upgradeScreen Instance
		{
			get
			{
				if (instance == null)
					instance = new upgradeScreen();
				return instance;
			}
		}
		
		/// <summary>
		/// Indexed by UpgradeType, then by the upgrade's number, 0 to 3.
		/// </summary>
		public bool[,] upgradesBought = new bool[2, 4];
		
		private upgradeScreen()
		{
		}
		
		public bool returnUpgradesValues(UpgradeType type, int i)
		{
			return upgradesBought[(int)type, i];
		}
	}
}
