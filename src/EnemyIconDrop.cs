/*
 * Keeps a fixed pool of 32 pickup icons that enemies can drop, and spawns, moves, collects,
 * expires and draws them. TriggerIcon fills the next free slot from a caller-supplied table of
 * types and odds. DrawAdditive is hooked to AdHocDraw in the constructor and does both the
 * per-frame update and the drawing, so Tick is empty. Active pickups occupy indices 0 to
 * ActiveBullets-1, and every removal swaps the finished entry with the last active one. While the
 * star field reports paused, no icon moves or is removed, but every active slot is still drawn.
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



namespace Shooter
{
	public class EnemyIconDrop : Node
	{
		/// <summary>
		/// Pairs a pickup type with a frequency that TriggerIcon compares against a random draw, so
		/// a higher value makes that type drop more often.
		/// </summary>
		public struct PickupDropDef
		{
			private Pickup_type m_Type;
			private float m_frequency;

			public PickupDropDef (Pickup_type Type, float frequency)
			{
				m_Type = Type;
				m_frequency = frequency;
			}

			public Pickup_type Type
			{
				get{ return m_Type; }
			}

			public float Frequency
			{
				get{ return m_frequency; }
			}
		}

		public enum Pickup_type
		{
			Invincibility,
			Max_Weapons,
			Slow,
			Weapont_2,
			Weapont_3,

		}

		public class Pickup
		{
			private Pickup_type m_Type;

			public SpriteBatch.FakeBatchSprite Sprite{ get; set; }

			public int flipV = 0;
			public float frame = 0;
			public int lifeTimer = 0;
			public int flash = 0;

			public Pickup ()
			{
			}

			public Pickup (Pickup_type Type, float X, float Y, int f)
			{
				m_Type = Type;

				switch (m_Type) {
				case Pickup_type.Invincibility:
					Sprite = SpriteBatchType.Pickup_Invincibility;
					break;
				case Pickup_type.Max_Weapons:
					Sprite = SpriteBatchType.Pickup_Max_Weapons;
					break;
				case Pickup_type.Slow:
					Sprite = SpriteBatchType.Pickup_Slow;
					break;
				case Pickup_type.Weapont_2:
					Sprite = SpriteBatchType.Pickup_Weapont_2;
					break;
				case Pickup_type.Weapont_3:
					Sprite = SpriteBatchType.Pickup_Weapont_3;
					break;
				}

				Sprite.Position = new Vector2 (X, Y);
				Sprite.Visible = true;

				flipV = f;
				// lifeTimer counts only frames the icon spends at its resting edge, not frames
				// while moving.
				lifeTimer = 0;
			}

			public Pickup_type Type
			{
				get{ return m_Type; }
			}

		}

		private static PlayerShip PlayerShip = null;
		public EnemyShips EnemyShips { get; set; }

		List<Pickup> Pickups;

		static upgradeScreen upgradeScreen = null;
		public StarField StarField { get; set; }

		private int ActiveBullets;
		private int max_bullets{ 
			get { return 32;}
		}

		public EnemyIconDrop ()
		{
			Pickups = new List<Pickup> ();
			for (int i = 0; i < max_bullets; i++) 
				Pickups.Add(new Pickup()); 

			ActiveBullets = 0;
			EnemyShips = EnemyShips.Instance;
			upgradeScreen = upgradeScreen.Instance;

			StarField = StarField.Instance;
			AdHocDraw += DrawAdditive;

			PlayerShip = PlayerShip.Instance;
		}

		public void TriggerIcon (float X, float Y, int f, PickupDropDef[] PickupDropArray)
		{
			// Once all 32 slots are active, further drops are ignored.
			if (ActiveBullets >= Pickups.Count)
				return;

			// Picks one table entry uniformly, for example 4 entries and a draw of 0.6 give index
			// 2, then rolls again against that entry's frequency.
			int i = (int)(PickupDropArray.GetLength (0) * Game.Instance.Random.NextFloat ());
			if(PickupDropArray[i].Frequency >= Game.Instance.Random.NextFloat ()) {
				Pickups[ActiveBullets] = new Pickup (PickupDropArray[i].Type, X, Y,f);
				++ActiveBullets;
				SoundSystem.Instance.Play ("/Sfx/BleepA2.wav", false);
			}
		}



		public void Tick(float dt)
		{

		}

		public void DrawAdditive()
		{
			for (int i=0; i<ActiveBullets; ++i)
			{
				Pickup shot = Pickups[i];

				if(StarField.isPaused() == 0)
				{
					if(!shot.Sprite.Visible)
						continue;


					// The icon drifts toward the player's side: up to y=100 when the ship is at
					// the bottom, otherwise down to y=394 (480-86). Once it arrives, it starts
					// ageing.
					if (PlayerShip.getPlayerToporBottom() == PlayerShip.SHIP_AT_BOTTOM) {
						if (shot.Sprite.Position.Y > 100.0f) {
							shot.Sprite.Position = new Vector2 (shot.Sprite.Position.X, shot.Sprite.Position.Y - WaveData.defaultEnemyIconSpeed);
						} else {
							shot.lifeTimer++;
						}

					} else {
						if (shot.Sprite.Position.Y < (480.0f - 86.0f)) {
							shot.Sprite.Position = new Vector2 (shot.Sprite.Position.X, shot.Sprite.Position.Y + WaveData.defaultEnemyIconSpeed);
						} else {
							shot.lifeTimer++;
						}
					}
						



					// The sprite's tile size serves as the icon's hit box.
					float x = shot.Sprite.TextureInfo.TileSizeInPixelsf.X;
					float y = shot.Sprite.TextureInfo.TileSizeInPixelsf.Y;

					if(EnemyShips.playerToIconCollision(shot.Sprite.Position.X, shot.Sprite.Position.Y, x, y, shot.Type ))
					{
						// Only the two weapon pickups change the player here; the other types are
						// just removed.
						switch(shot.Type){
						case Pickup_type.Invincibility:
							break;
						case Pickup_type.Max_Weapons:
							break;
						case Pickup_type.Slow:
							break;

						case Pickup_type.Weapont_2:
							PlayerShip.setBulletType (2);
							break;
						case Pickup_type.Weapont_3:
							PlayerShip.setBulletType (3);
							break;

						}

						shot.Sprite.Visible = false;
	
						SoundSystem.Instance.Play("/Sfx/BleepA2.wav", false);

						// Swap-remove: with 3 active, removing index 0 moves entry 2 into slot 0.
						// The count drops to 2, and --i makes the loop revisit slot 0 so the moved
						// entry is not skipped.
						Pickups[i] = Pickups[ActiveBullets - 1];
						Pickups[ActiveBullets - 1] = shot;
						--ActiveBullets;
						--i;
						continue;

					}
					int rows;
					int cols;
					switch (shot.Type) {
					case Pickup_type.Invincibility:
						rows = 0;
						cols = 0;
						break;

					case Pickup_type.Weapont_2:
						rows = 8;
						cols = 4;
						break;
					case Pickup_type.Weapont_3:
						rows = 4;
						cols = 4;
						break;

					default:
						rows = 4;
						cols = 4;
						break;


					}

					shot.Sprite.TileIndex2D = new Vector2i(0, 0);
					// A flush request from the star field clears every active icon on this pass.
					if(StarField.getFlushObjects() !=0)
					{
						shot.Sprite.Visible = false;

						Pickups[i] = Pickups[ActiveBullets - 1];
						Pickups[ActiveBullets - 1] = shot;
						--ActiveBullets;
						--i;
						continue;

					}


					// An icon expires once it has rested longer than iconLifeTime frames.
					if(shot.lifeTimer > WaveData.iconLifeTime)
					{
						shot.Sprite.Visible = false;

						Pickups[i] = Pickups[ActiveBullets - 1];
						Pickups[ActiveBullets - 1] = shot;
						--ActiveBullets;
						--i;
						continue;

					}
					// Blinks by skipping the draw when flash%16 is 0 to 6, so the icon is hidden 7
					// of every 16 frames.
					shot.flash++;
					if( (shot.flash % 16)<7)
						continue;

				}


				shot.Sprite.BatchDraw();
			}


		}

	}
}
