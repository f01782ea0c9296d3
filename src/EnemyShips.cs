using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Shooter
{
	/// <summary>
	/// Each round's row of ten enemies, types 0 to 9, across the middle of the screen. Only the
	/// first ActiveEnemies entries are live.
	/// </summary>
	public class EnemyShips : Node
	{
		public class Enemy
		{
			public SpriteBatch.FakeBatchSprite outer { get; set; }
			public SpriteBatch.FakeBatchSprite inner { get; set; }
			public int type;
		}
		
		private static EnemyShips instance;
		public static EnemyShips Instance
		{
			get
			{
				if (instance == null)
					instance = new EnemyShips();
				return instance;
			}
		}
		
		// Centres 96 pixels apart leave gaps wider than the ship's hit area; the ship's start
		// position lies in the gap between the fifth and sixth enemy.
		public const int ENEMIES_PER_ROUND = 10;
		public const float FIRST_ENEMY_X = 30.0f;
		public const float ENEMY_SPACING_X = 96.0f;
		public const float ENEMY_ROW_Y = 272.0f;
		
		private List<Enemy> Enemies;
		public int ActiveEnemies;
		
		private static PlayerShip PlayerShip;
		private static defaultexplosion defaultexplosion;
		private static ScoreMultiplier ScoreMultiplier;
		private static EnemyIconDrop EnemyIconDrop;
		private static bullet2Explosion bullet2Explosion;
		
		private EnemyShips()
		{
			Enemies = new List<Enemy>();
			for (int i = 0; i < ENEMIES_PER_ROUND; i++)
				Enemies.Add(new Enemy());
			
			ActiveEnemies = 0;
			AdHocDraw += DrawAdditive;
		}
		
		/// <summary>
		/// Joins the pools that a destroyed enemy feeds, then starts the first row.
		/// </summary>
		public void EnemyShipsInit(ScoreMultiplier scoreMultiplier, EnemyIconDrop enemyIconDrop, bullet2Explosion explosion)
		{
			PlayerShip = PlayerShip.Instance;
			defaultexplosion = defaultexplosion.Instance;
			ScoreMultiplier = scoreMultiplier;
			EnemyIconDrop = enemyIconDrop;
			bullet2Explosion = explosion;
			NewRound();
		}
		
		public void NewRound()
		{
			for (int i = 0; i < ENEMIES_PER_ROUND; i++)
			{
				Enemy enemy = Enemies[i];
				enemy.type = i;
				enemy.outer = SpriteBatchType.EnemyStripOuter;
				enemy.inner = SpriteBatchType.EnemyStripInner;
				enemy.outer.Position = new Vector2(FIRST_ENEMY_X + i * ENEMY_SPACING_X, ENEMY_ROW_Y);
				enemy.inner.Position = enemy.outer.Position;
				enemy.outer.TileIndex2D = new Vector2i(i, 0);
				enemy.inner.TileIndex2D = new Vector2i(i, 0);
			}
			ActiveEnemies = ENEMIES_PER_ROUND;
		}
		
		/// <summary>
		/// A player bullet on a live enemy destroys both and leaves a token, maybe a pickup and, for
		/// weapon 2, an explosion. The ship on a live enemy is hit and a life is lost.
		/// </summary>
		public void Tick(float dt)
		{
			for (int e = 0; e < ActiveEnemies; e++)
			{
				Enemy enemy = Enemies[e];
				
				if (PlayerShip.playerActive() == 1 && PlayerShip.getPlayerActive() && enemy.outer.Overlaps(new TRS(PlayerShip.Bounds2())))
				{
					PlayerShip.setPlayerHit(100);
					StarField.Instance.loseLife();
				}
				
				for (int b = 0; b < defaultexplosion.ActiveBullets; b++)
				{
					defaultexplosion.Bullet bullet = defaultexplosion.defaultBulletS[b];
					if (!bullet.Sprite.Overlaps(enemy.outer))
						continue;
					
					int bulletType = bullet.type;
					defaultexplosion.RemoveBullet(b);
					DestroyEnemy(e, bulletType);
					e--;
					break;
				}
			}
		}
		
		private void DestroyEnemy(int e, int bulletType)
		{
			Enemy enemy = Enemies[e];
			float x = enemy.outer.Position.X;
			float y = enemy.outer.Position.Y;
			int playerSide = PlayerShip.getPlayerToporBottom();
			
			ScoreMultiplier.FireMulitplyer(x, y, playerSide == PlayerShip.SHIP_AT_TOP, enemy.type);
			EnemyIconDrop.TriggerIcon(x, y, playerSide, WaveData.enemyPickupDrops);
			if (bulletType == 2)
				bullet2Explosion.TriggerExplosion2(x, y);
			
			// Swap-remove, as the other pools do.
			Enemies[e] = Enemies[ActiveEnemies - 1];
			Enemies[ActiveEnemies - 1] = enemy;
			--ActiveEnemies;
		}
		
		/// <summary>
		/// True when the box x, y, w, h overlaps the shown ship; an invincibility pickup also
		/// flashes the ship's shield.
		/// </summary>
		public bool playerToIconCollision(float x, float y, float w, float h, EnemyIconDrop.Pickup_type type)
		{
			if (!enemyToMuitplyerCollision(x, y, w, h))
				return false;
			if (type == EnemyIconDrop.Pickup_type.Invincibility)
				PlayerShip.setPlayerHit(WaveData.playerFlashTimerPickup);
			return true;
		}
		
		/// <summary>
		/// True when the box x, y, w, h overlaps the shown ship.
		/// </summary>
		public bool enemyToMuitplyerCollision(float x, float y, float w, float h)
		{
			if (!PlayerShip.getPlayerActive())
				return false;
			return new Bounds2(new Vector2(x, y), new Vector2(x + w, y + h)).Overlaps(PlayerShip.Bounds2());
		}
		
		public void DrawAdditive()
		{
			for (int e = 0; e < ActiveEnemies; e++)
			{
				Enemies[e].outer.BatchDraw();
				Enemies[e].inner.BatchDraw();
			}
		}
	}
}
