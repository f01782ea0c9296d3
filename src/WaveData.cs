namespace Shooter
{
	/// <summary>
	/// Tuning values shared by the waves.
	/// </summary>
	public static class WaveData
	{
		/// <summary>
		/// The hit value that only flashes the shield on the ship, as a pickup does.
		/// </summary>
		public static int playerFlashTimerPickup = 50;
		
		/// <summary>
		/// Pixels a frame that a pickup icon and a score token drift toward the ship's edge.
		/// </summary>
		public static float defaultEnemyIconSpeed = 3.0f;
		public static float defaultScoreIconSpeed = 3.0f;
		
		/// <summary>
		/// Frames that an icon rests at the edge before it expires.
		/// </summary>
		public static int iconLifeTime = 180;
		
		/// <summary>
		/// What an enemy drops: one entry is picked, then rolled against its frequency.
		/// </summary>
		public static EnemyIconDrop.PickupDropDef[] enemyPickupDrops = {
			new EnemyIconDrop.PickupDropDef(EnemyIconDrop.Pickup_type.Invincibility, 0.2f),
			new EnemyIconDrop.PickupDropDef(EnemyIconDrop.Pickup_type.Max_Weapons, 0.2f),
			new EnemyIconDrop.PickupDropDef(EnemyIconDrop.Pickup_type.Slow, 0.2f),
			new EnemyIconDrop.PickupDropDef(EnemyIconDrop.Pickup_type.Weapont_2, 0.5f),
			new EnemyIconDrop.PickupDropDef(EnemyIconDrop.Pickup_type.Weapont_3, 0.5f),
		};
	}
}
