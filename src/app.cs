/*
 * Keeps a fixed pool of 32 explosion animations and plays them through the node's ad hoc draw,
 * alongside several enemy-control classes that only store shared singleton instances.
 * TriggerExplosion2 starts the next free slot at frame 0. DrawAdditive advances each active slot
 * and retires it once its animation ends. Active slots are always the first ActiveBullets entries
 * of the list.
 */
namespace Shooter
{
	using System.Collections.Generic;
	using Sce.PlayStation.Core;
	using Sce.PlayStation.Core.Graphics;
	using Sce.PlayStation.Core.Environment;
	using Sce.PlayStation.HighLevel.GameEngine2D;
	using Sce.PlayStation.HighLevel.GameEngine2D.Base;
	
	public class bullet2Explosion : Node
	{	
		public class Bullet
		{
			public SpriteBatch.FakeBatchSprite explosion { get; set; }
			/// <summary>
			/// Animation position, stepped by 0.5 per draw call, so each tile shows for two calls.
			/// </summary>
			public float frame;
			public int fx, fy;
		}
		
		public List<Bullet> defaultEnemyBulletS;
		
		public SpriteTile playerShip { get; set; }
		public StarField StarField{ get; set; }
		public EnemyShips EnemyShips{ get; set; }
		
		private static upgradeScreen upgradeScreen;
		
		private int max_bullets { get { return 32; } }
		
		public bullet2Explosion()
		{	

			defaultEnemyBulletS = new List<Bullet>();
			for ( int i = 0; i < max_bullets; i++) {
				defaultEnemyBulletS.Add(new Bullet());
			}
			
			ActiveBullets = 0;
			
			EnemyShips = Shooter.EnemyShips.Instance;
			upgradeScreen = Shooter.upgradeScreen.Instance;
			StarField = Shooter.StarField.Instance;
			
			// Hooks the animation step into the node's ad hoc draw, so explosions advance only
			// when this node is drawn.
			base.AdHocDraw += DrawAdditive;
		}
		
		public void TriggerExplosion2(float X, float Y)
		{
			// When all 32 slots are active, a new explosion is dropped silently.
			if (ActiveBullets >= defaultEnemyBulletS.Count)
				return;
			
			Bullet bullet = defaultEnemyBulletS[ActiveBullets];
			
			// The sprite is assigned once per slot and then reused, and it moves with its Bullet
			// object when slots are swapped.
			if ( bullet.explosion == null )
			{
			
				bullet.explosion = SpriteBatchType.bulletExplosion3;
			}
			
			bullet.explosion.Position = new Vector2(X + 44, Y + 32);
			
			bullet.frame = 0;
			ActiveBullets++;
		}
		
		private int ActiveBullets;
		
		public void DrawAdditive()
		{				
			for (int di = 0; di < ActiveBullets; di++)
			{
				Bullet bullet = defaultEnemyBulletS[di];
				
				// Hidden explosions are skipped without advancing, so they keep their active slot.
				if (!bullet.explosion.Visible) continue;
				
				bullet.frame += 0.5f;
				

				// A nonzero result ends the whole pass after this slot's step, so later slots are
				// neither drawn nor advanced this call.
				if (StarField.getFlushObjects() != 0) return;
				
				if (bullet.frame >= 28)
				{
					// Swap-remove, for example with three active and slot 0 finished: slot 2 moves
					// to index 0, the count drops to 2, and di-- revisits index 0.
					defaultEnemyBulletS[di] = defaultEnemyBulletS[ActiveBullets-1];
					defaultEnemyBulletS[ActiveBullets-1] = bullet;
					
					ActiveBullets--;
					di--;
					
					this.RemoveChild(bullet.explosion, true);
					continue;
				}
			
				
				// Maps the frame to an 8-wide sheet, for example 13.5 gives column 5, row 1.
				// Frames below 28 use rows 0 to 3.
				int x = ((int)bullet.frame % 8);
				int y = ((int)bullet.frame / 8);
				
				bullet.explosion.TileIndex2D = new Vector2i(x, y); // select the appropriate frame
				bullet.explosion.BatchDraw();
			}
		}
	}
	
	public class CrossFireEnemyTypeControl
	{

		
		private static PlayerShip PlayerShip;
		
		private static EnemyShips EnemyShips;
		private static StarField StarField;
		
		public CrossFireEnemyTypeControl()
		{
			StarField = Shooter.StarField.Instance;
			EnemyShips = Shooter.EnemyShips.Instance;
			PlayerShip = Shooter.PlayerShip.Instance;
		}	
	}
	
	public class BezierPathsGenterator
	{
		private static EnemyShips EnemyShips;

		public BezierPathsGenterator()
		{
		}
	}
	
	public class RetroEnemyStyleControl
	{
		private static StarField StarField;
		private static EnemyShips EnemyShips;
		
		private static BezierPathsGenterator BezierPathsGenterator { get; set; }
		
		public RetroEnemyStyleControl ()
		{
			EnemyShips = Shooter.EnemyShips.Instance;
			StarField = Shooter.StarField.Instance;
			
			// Each new instance replaces the static generator shared by all instances of this
			// class.
			BezierPathsGenterator = new BezierPathsGenterator();
		}
	}
	
	public class GalagaEnemyStyleControl
	{
		private static EnemyShips EnemyShips;
		
		private static BezierPathsGenterator BezierPathsGenterator { get; set; }	

		public GalagaEnemyStyleControl ()
		{
			EnemyShips = Shooter.EnemyShips.Instance;

			
			BezierPathsGenterator = new BezierPathsGenterator();
			
		}
	}
}
