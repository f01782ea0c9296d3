/*
 * Plays the game one frame at a time through Play and checks what enemies, pickups, score tokens
 * and explosions do. Each test calls Play.ToGame first, so it starts from the game scene with ten
 * enemies, then feeds button names into frames. Assertions read the printed frame lines, where
 * quads show as file[tile]@x,y and sounds as "sound play" lines, along with counters on the
 * EnemyShips, PlayerShip and StarField singletons.
 */
using System.Collections.Generic;
using Xunit;
using Pickup = Shooter.EnemyIconDrop.Pickup_type;

namespace Shooter.Tests
{
	/// <summary>
	/// The "game" collection turns off parallel runs, because every test redirects the one Console
	/// and drives the same singletons.
	/// </summary>
	[Collection("game")]
	public class EnemyTests
	{
		static PlayerShip Ship { get { return Play.Ship; } }

		/// <summary>
		/// A drop list with the one type as its only entry, so the drop type is fixed.
		/// </summary>
		static EnemyIconDrop.PickupDropDef[] Always(Pickup type)
		{
			return new[] { new EnemyIconDrop.PickupDropDef(type, 1.0f) };
		}

		[Fact]
		public void ABulletDestroysTheEnemyAboveAndLeavesATokenAndWithWeapon2AnExplosion()
		{
			Play.ToGame();
			// At 3 pixels a frame this takes the ship from x 416 to 371, under an enemy.
			Play.Frames(15, "Left");
			Ship.setBulletType(2);
			string output = "";
			// Holds Cross until one of the ten enemies is gone, and fails after 60 frames so a
			// shot that never lands cannot hang the test.
			for (int frame = 0; EnemyShips.Instance.ActiveEnemies == 10; frame++)
			{
				Assert.True(frame < 60);
				output += Play.Frame("Cross");
			}
			Assert.Contains("Bullet2.png", output);
			// The frame after the kill must no longer draw that enemy's tile, and the ship's
			// bullet must be gone.
			output = Play.Frame();
			Assert.Equal(9, EnemyShips.Instance.ActiveEnemies);
			Assert.DoesNotContain("EnemyStripOuter.png[4,0]", output);
			Assert.Contains("EnemyBullet4.png", output);
			Assert.Contains("BulletExplosion3.png", output);
			Assert.Equal(0, Ship.NumberOfActiveBullets);
		}

		/// <summary>Drops a pickup of the type just above the ship and lets it drift into it.</summary>
		static string Collect(Pickup type)
		{
			// The icon starts 24 pixels right of the ship at Y 200; the pickup sound within 40
			// frames shows the ship took it.
			Play.Field.EnemyIconDrop.TriggerIcon(Ship.getPlayerX() + 24, 200, 0, Always(type));
			Assert.Contains("sound play BleepA2.wav", Play.Frames(40));
			return Play.Frame();
		}

		[Fact]
		public void PickupsSwitchTheWeaponOrShieldTheShipWhenFlownInto()
		{
			Play.ToGame();
			// Collecting weapon 2 changes the ship's tile to [1,0], still at 416,12.
			Assert.Contains("PlayerShip.png[1,0]@416,12", Collect(Pickup.Weapont_2));
			Assert.Equal(2, Ship.getWeapon());
			Assert.DoesNotContain("Icon_Weapon3.png", Collect(Pickup.Weapont_3));
			Assert.Equal(3, Ship.getWeapon());
			Collect(Pickup.Invincibility);
			Assert.True(Ship.getPlayerActive());
			// Invincibility leaves the ship active with a hit timer of up to three times
			// playerFlashTimerPickup, the timer a pickup flash sets.
			Assert.InRange(Ship.getplayerHit(), 1, WaveData.playerFlashTimerPickup * 3);
		}

		[Fact]
		public void ATokenFlownIntoFliesHomeAndALifeLostClearsTheOthers()
		{
			Play.ToGame();
			ScoreMultiplier tokens = Play.Field.ScoreMultiplier;
			tokens.FireMulitplyer(Ship.getPlayerX() + 44, 200, false, 0);
			string output = Play.Frames(40);
			Assert.Contains("sound play scoreMultplierMoving.wav", output);
			List<int> xs = new List<int>();
			string[] corners;
			// Records the x of the first Token.png quad in each frame until none is drawn; 50 to
			// 120 frames of falling x ending at 5 to 12 show it flew to the left corner.
			while ((corners = Play.Drawn(Play.Frame(), "Token.png")).Length > 0)
				xs.Add(int.Parse(corners[0].Split(',')[0]));
			Assert.InRange(xs.Count, 50, 120);
			Assert.True(xs[0] > xs[10] && xs[10] > xs[xs.Count - 1]);
			Assert.InRange(xs[xs.Count - 1], 5, 12);

			// With last argument 1 the token draws as EnemyBullet10.png, and a lost life must
			// clear it by the next frame.
			tokens.FireMulitplyer(100, 300, false, 1);
			Assert.Contains("EnemyBullet10.png", Play.Frame());
			Play.Field.loseLife();
			Assert.DoesNotContain("EnemyBullet10.png", Play.Frame());

			// A token that reaches the corner in the frame a life is lost is removed once.
			tokens.FireMulitplyer(Ship.getPlayerX() + 44, 200, false, 0);
			Play.Frames(40);
			ScoreMultiplier.Bullet token = tokens.defaultEnemyBulletS[0];
			// Predicts the next x as x - (x - 24) * 0.065 and stops when that would fall under 25,
			// which happens once x is under about 25.07 (26 gives 25.87, so it goes on).
			while (token.Position.X - (token.Position.X - 24) * 0.065f >= 25)
				Play.Frame();
			Play.Field.loseLife();
			Assert.DoesNotContain("Token.png", Play.Frame());
			// A token fired after a loss in that frame must still be drawn.
			tokens.FireMulitplyer(100, 300, false, 1);
			Assert.Contains("EnemyBullet10.png", Play.Frame());
		}

		[Fact]
		public void AnExplosionPlays55TilesOverTwoDrawsEachAndRetiresOnThe56th()
		{
			Play.ToGame();
			// The explosion is matched at 128,116, where a trigger at 100,100 draws it.
			Play.Field.bullet2Explosion.TriggerExplosion2(100, 100);
			List<string> tiles = new List<string>();
			for (int i = 0; i < 60; i++)
			{
				System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(Play.Frame(), @"BulletExplosion3\.png(\[\d+,\d+\])@128,116");
				if (m.Success)
					tiles.Add(m.Groups[1].Value);
			}
			Assert.Equal(55, tiles.Count);
			// After [0,0] each tile is drawn on two frames; frames 56 to 60 draw none.
			Assert.Equal(new[] { "[0,0]", "[1,0]", "[1,0]", "[2,0]" }, tiles.GetRange(0, 4));
			Assert.Equal("[3,3]", tiles[54]);
		}

		[Fact]
		public void AnIconRestsAtTheEdgeBlinkingAndExpiresAfterItsLifeTime()
		{
			Play.ToGame();
			// The icon drifts from Y 190 to 100, then rests there.
			Play.Field.EnemyIconDrop.TriggerIcon(700, 190, 0, Always(Pickup.Slow));
			int lastSeen = 0, hidden = 0;
			string lastCorner = "";
			for (int frame = 1; frame < 300; frame++)
			{
				string[] corners = Play.Drawn(Play.Frame(), "SlowIcon.png");
				if (corners.Length > 0)
				{
					lastSeen = frame;
					lastCorner = corners[0];
				}
				else if (frame < 200)
					hidden++;
			}
			// 30 frames of drift to Y 100, then WaveData.iconLifeTime frames of rest; it blinks,
			// hidden 7 frames in 16.
			Assert.Equal("700,100", lastCorner);
			// Eight frames of slack, because the last frames before expiry may fall in a hidden
			// part of the blink.
			Assert.InRange(lastSeen, 30 + WaveData.iconLifeTime - 8, 30 + WaveData.iconLifeTime + 1);
			// 199 * 7 / 16 is 87 in integer division, so 80 to 94 hidden frames pass.
			Assert.InRange(hidden, 199 * 7 / 16 - 7, 199 * 7 / 16 + 7);
		}

		[Fact]
		public void TheTenthEnemyDownFlushesTheDropsThenTheRoundStagesBringANewRow()
		{
			Play.ToGame();
			// One explosion in each enemy column, from FIRST_ENEMY_X in steps of ENEMY_SPACING_X,
			// so within two frames the whole row is down.
			for (int i = 0; i < EnemyShips.ENEMIES_PER_ROUND; i++)
				defaultexplosion.Instance.FireBullet(EnemyShips.FIRST_ENEMY_X + i * EnemyShips.ENEMY_SPACING_X, 230, 0, 1);
			Play.Field.EnemyIconDrop.TriggerIcon(700, 400, 0, Always(Pickup.Slow));
			Assert.Contains("Token.png", Play.Frames(2));
			Assert.Equal(0, EnemyShips.Instance.ActiveEnemies);
			Assert.Equal(StarField.GameState.ENEMY_ROUND, Play.Field.getGameState());
			// The state changes only on the frame after the last enemy falls, and that frame
			// flushes tokens and icons.
			string output = Play.Frame();
			Assert.Equal(StarField.GameState.ROUND_COMPLETE, Play.Field.getGameState());
			Assert.Equal(1, Play.Field.getFlushObjects());
			Assert.DoesNotContain("Token.png", output);
			Assert.DoesNotContain("SlowIcon.png", output);
			Assert.DoesNotContain("EnemyBullet", Play.Frames(20));
			Assert.Equal(0, Play.Field.getFlushObjects());
			// 1 + 20 + (ROUND_STAGE_TICKS - 21) frames bring ROUND_COMPLETE to its last tick, so
			// the next frame starts the score display.
			Play.Frames(StarField.ROUND_STAGE_TICKS - 21);
			Assert.Equal(StarField.GameState.ROUND_COMPLETE, Play.Field.getGameState());
			Play.Frame();
			Assert.Equal(StarField.GameState.ENEMY_SHIP_SCORE_DISPLAY, Play.Field.getGameState());
			output = Play.Frames(StarField.ROUND_STAGE_TICKS);
			Assert.Equal(StarField.GameState.ENEMY_ROUND, Play.Field.getGameState());
			// Ten quads over all those frames means the new row is drawn only on the last one.
			Assert.Equal(10, Play.Drawn(output, "EnemyStripOuter.png").Length);
		}

		[Fact]
		public void ThrustingIntoAnEnemyHitsTheShipAndLosesALife()
		{
			Play.ToGame();
			Play.Frames(15, "Left");
			int lives = Play.Field.getLivesCounter();
			// Thrusts until the ship is hit, and fails after 60 frames.
			for (int frame = 0; Ship.playerActive() == 1; frame++)
			{
				Assert.True(frame < 60);
				Play.Frame("Circle");
			}
			Assert.Equal(lives - 1, Play.Field.getLivesCounter());
			// The hit sets the timer to 300; on the next frame the ship is hidden, and all ten
			// enemies remain.
			Assert.Equal(300, Ship.getplayerHit());
			Play.Frame("Circle");
			Assert.False(Ship.getPlayerActive());
			Assert.Equal(10, EnemyShips.Instance.ActiveEnemies);
		}
	}
}
