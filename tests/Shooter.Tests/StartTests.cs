/*
 * Runs the start-up through the splash and title into the game scene, and checks the counts and
 * spread of the star and burst particles. Another test registers sprites on the game's SpriteBatch
 * and draws the batch straight to the stub context, to check colour grouping, trimming, pivots,
 * flips and overlap. A third test checks MathHelper.RelativeAngle on wrapped angles.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Xunit;

namespace Shooter.Tests
{
	[Collection("game")]
	public class StartTests
	{
		[Fact]
		public void TitleFadesInThenTheGameSceneStartsAfterTheTitlesTicks()
		{
			Play.Start();
			int frame = 1;
			while (!Play.Frame().Contains("SuperIconSplash.png[0,0]@0,0"))
				frame++;
			// The splash fades in, so its full quad first shows 40 to 50 frames in.
			Assert.InRange(frame, 40, 50);
			for (; Director.Instance.CurrentScene != Game.Instance.TitleScene; frame++)
				Play.Frame();
			int titleShown = frame;
			string output;
			while (!(output = Play.Frame()).Contains("PlayerShip.png["))
				frame++;
			// The game starts 129 to 179 frames after the title scene becomes current.
			Assert.InRange(frame - titleShown, 129, 129 + 50);
			Assert.DoesNotContain("SuperIconSplash", output);
			Assert.Contains("scoreBG.png[0,0]@0,512", output);
			Assert.Equal(32, Play.Drawn(output, "particle_dot1.png").Length);
			string[] burst = Play.Drawn(output, "particle_dot.png");
			Assert.Equal(256, burst.Length);
			// The burst must not all sit at 128,128, and every x must stay within 0 to 256.
			Assert.Contains(burst, corner => corner != "128,128");
			Assert.All(burst, corner => Assert.InRange(Array.ConvertAll(corner.Split(','), int.Parse)[0], 0, 256));
			string[] stars = Play.Drawn(output, "particle_dot1.png");
			// The stars move between two frames in a row.
			Assert.NotEqual(stars, Play.Drawn(Play.Frame(), "particle_dot1.png"));
		}

		[Fact]
		public void SpriteBatchGroupsByColourAndDrawsTrimmedPivotedAndFlippedQuads()
		{
			Play.Start();
			SpriteBatch batch = Game.Instance.SpriteBatch;
			Vector4 red = new Vector4(1, 0, 0, 1), white = new Vector4(1, 1, 1, 1);
			batch.Register(SpriteBatchType.scoreX, new Vector2(1, 1), new Vector2i(0, 0), false, false, red, BlendMode.None);
			batch.Register(SpriteBatchType.scoreX, new Vector2(2, 2), new Vector2i(0, 0), false, false, white, BlendMode.None);
			batch.Register(SpriteBatchType.scoreX, new Vector2(3, 3), new Vector2i(0, 0), false, false, red, BlendMode.Additive);
			// Same colour joins the first group, whatever its blend mode, and is drawn with the
			// group's mode; groups draw in the order their colours first came.
			Assert.Equal(new[] { "1,1", "3,3", "2,2" }, Play.Drawn(DrawBatch(batch), "scoreX.png"));
			Assert.Equal(BlendMode.None, Director.Instance.GL.BlendMode);
			// A second draw prints nothing, so DrawBatch empties the registered sprites.
			Assert.DoesNotContain("scoreX", DrawBatch(batch));
			SpriteBatch.FakeBatchSprite token = SpriteBatchType.Token;
			token.SetTrim(new Vector2(2, 3));
			token.Position = new Vector2(100, 100);
			token.BatchDraw();
			SpriteBatch.FakeBatchSprite flipped = SpriteBatchType.Token;
			flipped.Position = new Vector2(100, 110);
			flipped.FlipV = true;
			flipped.BatchDraw();
			string output = DrawBatch(batch);
			// Token.png is 32x32 with pivot (0.5, 0): trimmed to 28x26 from the pivot, and a flip
			// mirrors the pivot to (0.5, 1).
			Assert.Contains("Token.png[0,0]@86,100", output);
			// Untrimmed and flipped with pivot (0.5, 1): x is 100 - 16 = 84 and y is 110 - 32 =
			// 78.
			Assert.Contains("Token.png[0,0]v@84,78", output);
			Bounds2 bounds = token.Bounds2();
			Assert.Equal(new Vector2(28, 26), bounds.Max - bounds.Min);
			// The trimmed token spans 86 to 114 by 100 to 126, and the flipped one spans 84 to 116
			// by 78 to 110, so they overlap; at x 200 the flipped one spans 184 to 216 and they no
			// longer do.
			Assert.True(token.Overlaps(flipped));
			flipped.Position = new Vector2(200, 100);
			flipped.BatchDraw();
			Assert.False(token.Overlaps(flipped));
		}

		static string DrawBatch(SpriteBatch batch)
		{
			// Discards earlier output, so the result holds only this draw and its frame line.
			Play.Take();
			batch.DrawBatch();
			AppMain.graphicsContext.SwapBuffers();
			return Play.Take();
		}

		[Fact]
		public void RelativeAngleTakesTheShortWayRoundAndFoldsWholeTurns()
		{
			// -3 - 3 = -6, and adding 2π gives 0.2832, the short way round.
			Assert.Equal(0.2832f, MathHelper.RelativeAngle(3.0f, -3.0f), 3);
			Assert.Equal(-0.2832f, MathHelper.RelativeAngle(-3.0f, 3.0f), 3);
			Assert.Equal(0.5f, MathHelper.RelativeAngle(0.0f, 4 * FMath.PI + 0.5f), 3);
			Assert.Equal(-1.0f, MathHelper.RelativeAngle(1.0f, 0.0f), 3);
		}
	}
}
