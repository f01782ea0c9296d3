/*
 * Runs the game one frame at a time from Tick, which first checks for pause, then scrolls the
 * stars, then steps the round state machine, and last ticks the ship, the enemy row and the score
 * multiplier in that order. Rounds cycle from ENEMY_ROUND, once no enemy is left, through
 * ROUND_COMPLETE and ENEMY_SHIP_SCORE_DISPLAY for 64 ticks each, then back with a fresh row.
 * StarFieldInit must run before Tick, since it fills the ship and enemy fields that Tick uses.
 * While paused, Tick does nothing, and unPaused watches for the press that resumes.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Shooter
{
	/// <summary>
	/// The scrolling stars behind the game, the score sheet, and the game's state: rounds, lives,
	/// the flush between rounds and pause. The game's parts are joined in StarFieldInit.
	/// </summary>
	public class StarField : Node
	{
		public enum GameState
		{
			ENEMY_ROUND,
			ROUND_COMPLETE,
			ENEMY_SHIP_SCORE_DISPLAY,
			ENTER_NAME,
		}
		
		public enum hiLightOption
		{
			EnterLetter,
		}
		
		private static StarField instance;
		public static StarField Instance
		{
			get
			{
				if (instance == null)
					instance = new StarField();
				return instance;
			}
		}
		
		private class Star
		{
			public Vector2 Position;
			public float speed;
		}
		
		private const int NUMBER_OF_STARS = 32;
		// Ticks that ROUND_COMPLETE and then ENEMY_SHIP_SCORE_DISPLAY last.
		public const int ROUND_STAGE_TICKS = 64;
		private const int START_LIVES = 3;
		// The height of scoreBG.png.
		private const float SCORE_SHEET_HEIGHT = 32.0f;
		
		private List<Star> m_stars = new List<Star>();
		private GameState m_gameState = GameState.ENEMY_ROUND;
		/// <summary>
		/// Counts down the ticks left in ROUND_COMPLETE or ENEMY_SHIP_SCORE_DISPLAY.
		/// </summary>
		private int m_stateTimer;
		/// <summary>
		/// Is 1 only during the tick that ends a round, because every Tick clears it first.
		/// </summary>
		private int m_flushObjects;
		private int m_paused;
		private int m_lives;
		/// <summary>
		/// Stays 0, the bottom edge, until one of the setupShipScoreSheet methods sets it.
		/// </summary>
		private float m_scoreSheetY;
		
		public hiLightOption enterLeterState;
		
		private PlayerShip PlayerShip;
		private EnemyShips EnemyShips;
		public ScoreMultiplier ScoreMultiplier;
		public EnemyIconDrop EnemyIconDrop;
		public bullet2Explosion bullet2Explosion;
		
		private StarField()
		{
			AdHocDraw += DrawAdditive;
		}
		
		/// <summary>
		/// Loads the ship's textures ahead of play.
		/// </summary>
		public void PrecacheSprites()
		{
			Support.TiledSpriteFromFile("/Application/assets/PlayerShield.png", 8, 1);
			Support.TiledSpriteFromFile("/Application/assets/Thruster.png", 8, 4);
			Support.TiledSpriteFromFile("/Application/assets/Bullet2_Fire.png", 8, 1);
			Support.TiledSpriteFromFile("/Application/assets/Bullet3_Fire.png", 11, 1);
		}
		
		/// <summary>
		/// Stars at random places, each with its own scrolling speed.
		/// </summary>
		public void generateStarField()
		{
			m_stars.Clear();
			for (int i = 0; i < NUMBER_OF_STARS; i++)
			{
				Star star = new Star();
				// NextFloat lies in [0, 1), so each star starts inside the screen.
				star.Position = new Vector2(Game.Instance.Random.NextFloat() * GlobalSettings.ScreenSize.X, Game.Instance.Random.NextFloat() * GlobalSettings.ScreenSize.Y);
				// Gives 1 to just under 3 pixels a tick, so stars drift at different speeds.
				star.speed = 1.0f + 2.0f * Game.Instance.Random.NextFloat();
				m_stars.Add(star);
			}
		}
		
		/// <summary>
		/// Starts a game: the ship, the first row of enemies and the pools that they feed.
		/// </summary>
		public void StarFieldInit(int x, int y)
		{
			// The ship is made and attached once; later games only reset it.
			if (PlayerShip == null)
			{
				PlayerShip = PlayerShip.Instance;
				PlayerShip.PlayerShipInit();
				AddChild(PlayerShip);
			}
			m_gameState = GameState.ENEMY_ROUND;
			m_stateTimer = 0;
			m_flushObjects = 0;
			m_paused = 0;
			m_lives = START_LIVES;
			PlayerShip.resetPlayerHit();
			PlayerShip.resetPlayer();
			// Empties the bullet pool, so no shot from an earlier game stays live.
			PlayerShip.defaultexplosion.defaultexplosionInit();
			
			EnemyShips = EnemyShips.Instance;
			// Each call makes a new multiplier, icon drop and explosion pool, and hands them to
			// the enemy row, whose init also lays out a full row.
			ScoreMultiplier = new ScoreMultiplier();
			EnemyIconDrop = new EnemyIconDrop();
			bullet2Explosion = new bullet2Explosion();
			EnemyShips.EnemyShipsInit(ScoreMultiplier, EnemyIconDrop, bullet2Explosion);
			
			NoCleanupScene scene = Game.Instance.GameScene;
			scene.AddChild(EnemyShips);
			scene.AddChild(ScoreMultiplier);
			scene.AddChild(EnemyIconDrop);
			scene.AddChild(bullet2Explosion);
		}
		
		public void Tick(float dt)
		{
			// Cleared before the pause check, so the flag never outlasts its frame.
			m_flushObjects = 0;
			// ButtonsDown reports only a new press, so holding Start does not pause again.
			if ((GamePad.GetData(0).ButtonsDown & GamePadButtons.Start) != 0)
			{
				m_paused = 1;
				return;
			}
			
			foreach (Star star in m_stars)
			{
				// Stars fall toward Y 0 and wrap by one screen height; a star at 1 with speed 2.5
				// reaches -1.5 and moves to height minus 1.5.
				star.Position.Y -= star.speed;
				if (star.Position.Y < 0.0f)
					star.Position.Y += GlobalSettings.ScreenSize.Y;
			}
			
			switch (m_gameState)
			{
			case GameState.ENEMY_ROUND:
				if (EnemyShips.ActiveEnemies == 0)
				{
					m_gameState = GameState.ROUND_COMPLETE;
					m_stateTimer = ROUND_STAGE_TICKS;
					// Icons and tokens drawn this frame are cleared; explosions skip this draw.
					m_flushObjects = 1;
				}
				break;
			case GameState.ROUND_COMPLETE:
				// With the timer at 64, the 64th tick in this state brings it to 0.
				if (--m_stateTimer == 0)
				{
					m_gameState = GameState.ENEMY_SHIP_SCORE_DISPLAY;
					m_stateTimer = ROUND_STAGE_TICKS;
				}
				break;
			case GameState.ENEMY_SHIP_SCORE_DISPLAY:
				if (--m_stateTimer == 0)
				{
					m_gameState = GameState.ENEMY_ROUND;
					EnemyShips.NewRound();
				}
				break;
			}
			
			// The state switch runs before the enemy tick, so a row emptied on this tick is
			// noticed on the next one.
			PlayerShip.Tick(dt);
			EnemyShips.Tick(dt);
			ScoreMultiplier.Tick(dt);
		}
		
		public GameState getGameState()
		{
			return m_gameState;
		}
		
		public int getFlushObjects()
		{
			return m_flushObjects;
		}
		
		public int getLivesCounter()
		{
			return m_lives;
		}
		
		public void loseLife()
		{
			m_lives--;
		}
		
		public int isPaused()
		{
			return m_paused;
		}
		
		/// <summary>
		/// Called each paused frame: Start newly pressed ends the pause.
		/// </summary>
		public void unPaused()
		{
			if ((GamePad.GetData(0).ButtonsDown & GamePadButtons.Start) != 0)
				m_paused = 0;
		}
		
		public void setupShipScoreSheetTop()
		{
			// The 32-pixel sheet then ends at the screen's top edge.
			m_scoreSheetY = GlobalSettings.ScreenSize.Y - SCORE_SHEET_HEIGHT;
		}
		
		public void setupShipScoreSheetBottom()
		{
			m_scoreSheetY = 0.0f;
		}
		
		public void DrawAdditive()
		{
			SpriteBatch batch = Game.Instance.SpriteBatch;
			Vector4 white = new Vector4(1.0f, 1.0f, 1.0f, 1.0f);
			foreach (Star star in m_stars)
				batch.Register(SpriteBatchType.particle_dot1, star.Position, new Vector2i(0, 0), false, false, white, BlendMode.Additive);
			
			batch.Register(SpriteBatchType.scoreBG, new Vector2(0.0f, m_scoreSheetY), new Vector2i(0, 0), false, false, white, BlendMode.None);
			// The 1Up text sits 8 pixels in from the sheet's corner on both axes.
			batch.Register(SpriteBatchType.Text_1Up, new Vector2(8.0f, m_scoreSheetY + 8.0f), new Vector2i(0, 0), false, false, white, BlendMode.Additive);
		}
	}
}
