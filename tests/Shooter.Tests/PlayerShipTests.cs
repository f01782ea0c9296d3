/*
 * Checks the player ship's movement, fire rate, top-bottom swap, thrust, hit shield and pause by
 * driving frames through Play. Upgrades are switched on by writing all four levels of a type into
 * upgradesBought. A finally clears them again, so they are off even when an assertion fails.
 */
using Xunit;

namespace Shooter.Tests
{
	[Collection("game")]
	public class PlayerShipTests
	{
		static PlayerShip Ship { get { return Play.Ship; } }

		static void Upgrade(upgradeScreen.UpgradeType type, bool bought)
		{
			for (int i = 0; i < 4; i++)
				upgradeScreen.Instance.upgradesBought[(int)type, i] = bought;
		}

		[Fact]
		public void MoveIsThreePixelsAFrameClampedAt896AndEachSpeedUpgradeAddsOne()
		{
			Play.ToGame();
			Assert.Equal(416, Ship.getPlayerX());
			Play.Frame("Right");
			Assert.Equal(419, Ship.getPlayerX());
			// Left and Right held together cancel, so x stays at 419.
			Play.Frame("Left Right");
			Assert.Equal(419, Ship.getPlayerX());
			// 200 frames at 3 pixels would pass 1000, so the ship must stop at the 896 clamp.
			Assert.Contains("PlayerShip.png[0,0]@896,12", Play.Frames(200, "Right"));
			Assert.Equal(896, Ship.getPlayerX());
			Upgrade(upgradeScreen.UpgradeType.ShipSpeed, true);
			try
			{
				Play.Frame("Left");
				// Four speed levels make a step of 3 + 4 = 7, so 896 becomes 889.
				Assert.Equal(889, Ship.getPlayerX());
			}
			finally
			{
				Upgrade(upgradeScreen.UpgradeType.ShipSpeed, false);
			}
		}

		/// <summary>Frames from Cross held to the first shot, or between two shots.</summary>
		static int FramesToShot()
		{
			for (int frame = 1; frame < 100; frame++)
			{
				Play.Frame("Cross");
				// lastFire is 0 on the frame a shot leaves; counting starts at 1, so the result
				// includes that frame.
				if (Ship.lastFire == 0)
					return frame;
			}
			return -1;
		}

		[Fact]
		public void FireRateFollowsTheWeaponAndUpgradesAndResetHoldsFireFifteenTicks()
		{
			Play.ToGame();
			Ship.resetPlayer();
			// After resetPlayer the first shot comes on frame 16, and weapon 1 then fires every 16
			// frames.
			Assert.Equal(16, FramesToShot());
			Assert.Equal(1, Ship.NumberOfActiveBullets);
			Assert.Equal(16, FramesToShot());
			Ship.setBulletType(2);
			// Discards the interval begun under weapon 1, so the next count shows weapon 2's own
			// period of 25.
			FramesToShot();
			Assert.Equal(25, FramesToShot());
			Ship.setBulletType(3);
			Assert.Equal(25, FramesToShot());
			Assert.Contains("Bullet3.png", Play.Frame());
			Ship.setBulletType(1);
			Upgrade(upgradeScreen.UpgradeType.FireRate, true);
			try
			{
				FramesToShot();
				// With all four fire-rate levels, weapon 1 drops from 16 frames to 4.
				Assert.Equal(4, FramesToShot());
			}
			finally
			{
				Upgrade(upgradeScreen.UpgradeType.FireRate, false);
			}
		}

		[Fact]
		public void SwapTakes64TicksThenFlipsTheShipToTheTopAndTheScoreSheetToTheBottom()
		{
			Play.ToGame();
			Assert.Contains("sound play swapTopBottomScreen.wav", Play.Frame("L"));
			Play.Frames(30);
			Play.Frame("R");
			Play.Frames(32);
			// L, 30 frames, R and 32 frames make 64, so an R press during the swap changes
			// nothing, and the flip comes on frame 65.
			Assert.Equal(0, Ship.getPlayerToporBottom());
			Assert.Equal(1, Ship.swapSidesEffectTimer);
			string output = Play.Frame();
			Assert.Equal(1, Ship.getPlayerToporBottom());
			Assert.Contains("scoreBG.png[0,0]@0,0", output);
			// On the top side the ship is drawn flipped ("v") and the score sheet sits at 0,0.
			Assert.Matches(@"PlayerShip\.png\[0,0\]v@416,", output);
			Play.Frames(60);
			Assert.InRange(Ship.getPlayerY(), 433.5f, 434.5f);
			Play.Frame("L");
			output = Play.Frames(64);
			Assert.Equal(0, Ship.getPlayerToporBottom());
			Assert.Contains("scoreBG.png[0,0]@0,512", output);
		}

		[Fact]
		public void ThrustBuildsBy035UpTo7APassesTheLimitThenEasesBackWhenReleased()
		{
			Play.ToGame();
			float y = Ship.getPlayerY(), step = 0, maxStep = 0, maxY = 0;
			for (int frame = 0; frame < 100; frame++)
			{
				Play.Frame("Circle");
				float next = Ship.getPlayerY();
				if (frame == 2)
					Assert.Equal(step + 0.35f, next - y, 3);
				step = next - y;
				y = next;
				maxStep = System.Math.Max(maxStep, step);
				maxY = System.Math.Max(maxY, y);
			}
			// The check comes before the step, so the last step may pass 7 by less than 0.35.
			Assert.InRange(maxStep, 7.0f, 7.36f);
			Assert.InRange(maxY, 420, 460);
			Play.Frames(150);
			// 150 frames after thrust is released, the ship is back near its start at Y 12.
			Assert.InRange(Ship.getPlayerY(), 11.5f, 12.5f);
		}

		[Fact]
		public void HitShowsTheShieldHidesTheShip64TicksThenBlinksButAPickupFlashOnlyShields()
		{
			Play.ToGame();
			Ship.setPlayerHit(100);
			Assert.Contains("PlayerShield.png", Play.Frames(64));
			Assert.False(Ship.getPlayerActive());
			// After 64 shielded frames the ship is shown again, with the hit timer at 299.
			Assert.Contains("PlayerShip.png[0,0]@416,12", Play.Frame());
			Assert.Equal(299, Ship.getplayerHit());
			Play.Frames(100);
			string shown = "";
			for (int i = 0; i < 8; i++)
			{
				Play.Frame();
				shown += Ship.getPlayerActive() ? "1" : "0";
			}
			// Doubling the string catches the two-hidden, two-shown blink when it wraps across the
			// eight-frame window.
			Assert.Contains("0011", shown + shown);
			Play.Frames(200);
			Assert.Equal(1, Ship.playerActive());
			Assert.DoesNotContain("PlayerShield.png", Play.Frame());

			Ship.setPlayerHit(WaveData.playerFlashTimerPickup);
			string output = Play.Frame();
			Assert.True(Ship.getPlayerActive());
			Assert.Contains("PlayerShield.png", output);
			// A pickup flash keeps the ship active and sets the timer to three times the value,
			// less the one frame run.
			Assert.Equal(WaveData.playerFlashTimerPickup * 3 - 1, Ship.getplayerHit());
		}

		[Fact]
		public void StartPausesEveryPositionWhileFramesGoOnAndStartAgainResumes()
		{
			Play.ToGame();
			Play.Frame("Start");
			Assert.Equal(1, Play.Field.isPaused());
			string before = Play.Frame("Right");
			Play.Frames(4, "Right");
			string paused = Play.Frame("Right");
			Assert.StartsWith("frame ", paused);
			// The paused frames print the same quads after "frame N:", and x stays at 416.
			Assert.Equal(before.Substring(before.IndexOf(':')), paused.Substring(paused.IndexOf(':')));
			Assert.Equal(416, Ship.getPlayerX());
			Play.Frame("Start Right");
			Assert.Equal(0, Play.Field.isPaused());
			Play.Frame("Right");
			// 419 rather than 422 shows that the Start frame that resumes does not move the ship.
			Assert.Equal(419, Ship.getPlayerX());
		}
	}
}
