/*
 * Keeps a pool of 32 score-multiplier tokens that wobble around a centre point. Each token drifts
 * toward a resting band, and after the collision check hits it, it homes in on a point at the left
 * edge on the player's side. FireMulitplyer activates the next slot, Tick advances the wobble, and
 * DrawAdditive, hooked to AdHocDraw, moves, removes and draws the tokens. Active tokens occupy
 * indices 0 to ActiveBullets-1, and removals swap with the last active entry. A token is dropped
 * on a flush, on reaching x<25, or when the lives counter differs from its value at spawn.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Animator;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D.Particle;

using static Shooter.Support;
using System.Runtime.CompilerServices;

namespace Shooter
{

	public class ScoreMultiplier : Node
	{
		/// <summary>
		/// state 0 means floating toward the resting band; state 1 means homing after a collision.
		/// </summary>
		public class Bullet
		{
			public int state = 0;
			public int enemyType = 0;


			private float m_ang1;
			private float m_ang2;

			public float frame = 0;
			public int life;

			public bool flipV = false;
			private Vector2 m_centPos;
			private Vector2 m_offset;

			public SpriteBatch.FakeBatchSprite explosion{ get; set;}

			public Vector2 Position
			{
				get{ return m_centPos; }
				// Every assignment repositions the sprite at centre plus wobble offset, so
				// explosion must be set before Position is first assigned.
				set{ m_centPos=value; explosion.Position = m_centPos+m_offset; }
			}
			public void Tick (float dt)
			{
				// Two angles turn at 2 and 7 radians per second. The offset is the sum of two
				// unit-circle points, so it stays within 2 pixels, for example (2,0) when both
				// angles are 0.
				m_ang1 += dt * 2;
				m_ang2 += dt * 7;

				m_offset.X = (Sce.PlayStation.Core.FMath.Cos(m_ang1) + Sce.PlayStation.Core.FMath.Cos(m_ang2));
				m_offset.Y = (Sce.PlayStation.Core.FMath.Sin(m_ang1) + Sce.PlayStation.Core.FMath.Sin(m_ang2));

				// Reassigning the unchanged centre pushes the new offset into the sprite.
				Position = m_centPos;
			}
		}

		private static PlayerShip PlayerShip = null;
		public EnemyShips EnemyShips { get; set; }

		public List<Bullet> defaultEnemyBulletS;

		static upgradeScreen upgradeScreen = null;
		public StarField StarField { get; set; }

		private int ActiveBullets;
		private int max_bullets{ get { return 32; } }

		public ScoreMultiplier ()
		{

			defaultEnemyBulletS = new List<Bullet> ();
			for (int i = 0; i < max_bullets; i++) 
				defaultEnemyBulletS.Add(new Bullet()); 

			ActiveBullets = 0;
			PlayerShip = PlayerShip.Instance;
			EnemyShips = EnemyShips.Instance;
			upgradeScreen = upgradeScreen.Instance;
			StarField = StarField.Instance;
			AdHocDraw += DrawAdditive;
		}

		public void FireMulitplyer(float X, float Y, bool flipV, int enemy)
		{
			if (ActiveBullets >= defaultEnemyBulletS.Count)
				return;
			// Reuses the pooled object in the next free slot instead of allocating a new one.
			Bullet shot = defaultEnemyBulletS[ActiveBullets];

			shot.enemyType = enemy;
			// Values 3 and 4 share a sprite. Any other value leaves whatever sprite the slot
			// already held.
			switch (enemy) {

			case 0:
				shot.explosion = SpriteBatchType.Token;
				break;
			case 1:
				shot.explosion = SpriteBatchType.Enemy_Bullet10;
				break;
			case 2:
				shot.explosion = SpriteBatchType.Enemy_Bullet3;
				break;
			case 3:
				shot.explosion = SpriteBatchType.Enemy_Bullet4;
				break;
			case 4:
				shot.explosion = SpriteBatchType.Enemy_Bullet4;
				break;
			case 5:
				shot.explosion = SpriteBatchType.Enemy_Bullet5;
				break;
			case 6:
				shot.explosion = SpriteBatchType.Enemy_Bullet6;
				break;
			case 7:
				shot.explosion = SpriteBatchType.Enemy_Bullet7;
				break;
			case 8:
				shot.explosion = SpriteBatchType.Enemy_Bullet8;
				break;
			case 9:
				shot.explosion = SpriteBatchType.Enemy_Bullet9;
				break;


			} 

			shot.Position = new Vector2 (X, Y);

			shot.state = 0;

			shot.explosion.Visible = true;
			shot.flipV = flipV;
			// Records the lives counter so DrawAdditive can drop the token once that counter
			// changes.
			shot.life = StarField.getLivesCounter ();

			++ActiveBullets;
		}

		public void Tick(float dt)
		{
			if(StarField.isPaused() == 0)
			{
				for (int i=0; i<ActiveBullets; ++i)
					defaultEnemyBulletS[i].Tick(dt);
			}
		}



		public void DrawAdditive()
		{
			for (int i=0; i<ActiveBullets; ++i)
			{
				Bullet shot = defaultEnemyBulletS[i];

				if(StarField.isPaused() == 0)
				{
					if(!shot.explosion.Visible)
						continue;

					float x = shot.explosion.TextureInfo.TileSizeInPixelsf.X;
					float y = shot.explosion.TextureInfo.TileSizeInPixelsf.Y;

					if (shot.state == 0) {
						// On the first hit the token switches to homing and skips the rest of this
						// frame, including its draw.
						if (EnemyShips.enemyToMuitplyerCollision (shot.Position.X, shot.Position.Y, x, y)) {
							SoundSystem.Instance.Play ("/Sfx/scoreMultplierMoving.wav", 1.0f, false);
							shot.state = 1;
							continue;

						}
					}


					shot.explosion.TileIndex2D = new Vector2i(0, 0);
					if(StarField.getFlushObjects() !=0)
					{
						shot.explosion.Visible = false;

						defaultEnemyBulletS[i] = defaultEnemyBulletS[ActiveBullets - 1];
						defaultEnemyBulletS[ActiveBullets - 1] = shot;
						--ActiveBullets;
						--i;
						continue;
					
					}

					// While floating, the token moves up to y=100 when it is not flipped, or down
					// to y=428 (480-52) when it is, then holds there.
					if (shot.state == 0) {
						if (shot.flipV == false) {
							if (shot.Position.Y > 100.0f) {
								shot.Position = new Vector2 (shot.Position.X, shot.Position.Y - WaveData.defaultScoreIconSpeed);
							} 
						} else {
							if (shot.Position.Y < (480.0f-52.0f)) {
								shot.Position = new Vector2 (shot.Position.X, shot.Position.Y + WaveData.defaultScoreIconSpeed);
							} 
						}
					} else {
						// Homing moves 6.5% of the remaining distance each frame. Starting at
						// x=224 with a target of 24, the gap of 200 shrinks by 13, so x becomes
						// 211, and the token is removed once x drops below 25.
						Vector2 posf = new Vector2 (24.0f, 8.0f);
						if (PlayerShip.getPlayerToporBottom () != PlayerShip.SHIP_AT_BOTTOM) {
							posf = new Vector2 (24.0f, 480.0f + 16.0f);
						}

						Vector2 directionVector = shot.Position - posf;
						shot.Position -= directionVector * 0.065f;

						if (shot.Position.X < 25) {

							shot.explosion.Visible = false;

							defaultEnemyBulletS [i] = defaultEnemyBulletS [ActiveBullets - 1];
							defaultEnemyBulletS [ActiveBullets - 1] = shot;
							--ActiveBullets;
							--i;
							continue;

						}

					}


					// This removal has no continue, so the swapped-out token is still drawn once
					// on this pass.
					if(shot.life != StarField.getLivesCounter ())
					{
						shot.explosion.Visible = false;

						defaultEnemyBulletS[i] = defaultEnemyBulletS[ActiveBullets - 1];
						defaultEnemyBulletS[ActiveBullets - 1] = shot;
						--ActiveBullets;
						--i;

					}



				}
				// FlipV is reapplied before every draw, paused or not.
				shot.explosion.FlipV = shot.flipV;
				shot.explosion.BatchDraw();
			}


		}

	}
}
