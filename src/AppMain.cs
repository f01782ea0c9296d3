/*
 * Runs the game's main loop and owns the shared graphics context, UI scene and loading progress
 * bar. Main sets up the GameEngine2D director, the UI system and the Game singleton, then loops
 * forever: it processes system events, then either updates or pauses the director depending on the
 * star field's pause state, and then renders. Pause and Update share m_wasPaused, so the director
 * is paused once when a pause begins and resumed on the first unpaused frame. GlobalSettings holds
 * the screen constants and cheat switches, and MathHelper holds an angle helper.
 */
using System;
using System.Linq;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

using Sce.PlayStation.HighLevel.UI;

namespace Shooter
{
    public static class GlobalSettings{
		public const float baseFramerate = 62.5f;
  		public static Vector2 ScreenSize = new Vector2(960, 544);
		
        public static bool CHEAT_INVULNERABLE = false;
        public static bool CHEAT_FREEZE_ENEMY = false;
        /// <summary>
        /// True only while m_cheatcount2 is 0. From its starting value of 1, that happens only
        /// after the CHEAT_FAST_ENEMY_SHOOTING getter has reset it.
        /// </summary>
        public static bool CHEAT_FAST_ENEMY_SHOOTINGD 
		{get{
		return m_cheatcount2==0;
		}}
        private static int m_cheatcount2 = 1;
        /// <summary>
        /// Both branches return false. Reading it only resets m_cheatcount2 to 0 once that counter
        /// exceeds 100.
        /// </summary>
        public static bool CHEAT_FAST_ENEMY_SHOOTING 
		{get{
			if (m_cheatcount2 > 100)
			{
				m_cheatcount2 = 0;
				return false;
			}				
			return false;
			
		}}
        public static bool CHEAT_AUTO_FIRE = false;
		
        /// <summary>
        /// Both branches return false. Reading it resets m_cheatcount to 0 once that counter
        /// exceeds 30.
        /// </summary>
        public static bool CHEAT_AUTO_LEVEL_SKIP_ENABLE 
		{get{
			if (m_cheatcount > 30)
			{
				m_cheatcount = 0;
				return false;
			}				
			return false;
			
		}}
        private static int m_cheatcount=0;
		
    }

    public static class MathHelper
    {
        /// <summary>
        /// Calculates the smallest difference between two angles.
        /// </summary>
        /// <param name="fromAngle">The angle to go from.</param>
        /// <param name="wantedAngle">The angle to go to.</param>
        /// <returns>The difference between the two given angles.</returns>
        public static float RelativeAngle(float fromAngle, float wantedAngle)
        {
            // The raw difference is wrapped into the range -PI to PI by adding or subtracting full
            // turns. For example, going from 3.0 to -3.0 gives -6.0, which is below -PI, so 2PI is
            // added to give about 0.283, the short way round.
            float difference = wantedAngle - fromAngle;

            while (difference > FMath.PI) difference -= 2.0f * FMath.PI;
            while (difference <-FMath.PI) difference += 2.0f * FMath.PI;

            return difference;
        }
    }

    public class AppMain:Node
    {
        private static StarField StarField; 
        
   
		public Sce.PlayStation.HighLevel.GameEngine2D.Label PausedLabel;
 		public static int hitCounter;
		/// <summary>
		/// Number of LoadingProgressTick calls that fill the bar. Progress is ticks divided by this
		/// value, so 66 ticks show 0.5.
		/// </summary>
		private static float m_progressBarTotal =132;
        private static GraphicsContext m_grcontext;
        public static GraphicsContext graphicsContext
        {
            get { return m_grcontext; }
        }

        private static Sce.PlayStation.HighLevel.UI.Scene m_UIScene;
        public static Sce.PlayStation.HighLevel.UI.Scene UIScene
        {
            get { return m_UIScene; }
        }
        private static ProgressBar m_ProgressBar_load;

        public static ProgressBar ProgressBar_load
        {
            get { return m_ProgressBar_load; }
        }
        private static float m_progressBarProgress;
        /// <summary>
        /// Must run after Initialize has created the bar and the UI scene. The bar is 90 percent of
        /// the screen width and centred: 960 * 0.9 = 864 wide, placed at x = (960 - 864) / 2 = 48
        /// and y = (544 - 8) / 2 = 268. The tick counter restarts at zero on each call.
        /// </summary>
        public static void LoadingProgressBarStart()
        {
            float progressWidth = GlobalSettings.ScreenSize.X * 0.9f;
            float progressHeight= 8.0f;
            m_progressBarProgress= 0.0f;


            m_ProgressBar_load.Style = ProgressBarStyle.Normal;

            m_ProgressBar_load.SetPosition((GlobalSettings.ScreenSize.X-progressWidth) * 0.5f, (GlobalSettings.ScreenSize.Y - progressHeight) * 0.5f);
            m_ProgressBar_load.SetSize(progressWidth, progressHeight);
            m_ProgressBar_load.Anchors = Anchors.Height;
            m_ProgressBar_load.Visible = true;
            m_UIScene.RootWidget.AddChildLast(ProgressBar_load);
        }
        /// <summary>
        /// Progress is not clamped, so more than 132 ticks push the value past 1.
        /// </summary>
        public static void LoadingProgressTick()
        {
           m_progressBarProgress++;
           m_ProgressBar_load.Progress = m_progressBarProgress/m_progressBarTotal;
        }
        public static void LoadingProgressEnd()
        {
            m_ProgressBar_load.Visible = false;
            m_UIScene.RootWidget.RemoveChild(ProgressBar_load);
        }

        /// <summary>
        /// The loop never exits. When the star field reports a pause, the director is paused and
        /// the star field is told to unpause in the same frame. Render runs on every iteration
        /// either way, so the screen keeps being presented while paused.
        /// </summary>
        public static void Main(string[] args)
        {
            Initialize();

            StarField = StarField.Instance;

            while (true)
            {
                SystemEvents.CheckEvents();
                if (StarField.isPaused()==0)
                {
                  Update();
                }
                else
                {
                  Pause();
                  StarField.unPaused();
                }
                Render();
            }
        }
        static bool m_wasPaused;
        /// <summary>
        /// Order matters here. The graphics context must exist before the director and the UI
        /// system. The progress bar and UI scene must exist before Game.Initialize calls
        /// LoadingProgressBarStart. Game.Instance must be assigned before Initialize, because that
        /// method reaches ParticleEffects through Game.Instance.
        /// </summary>
        public static void Initialize()
        {
            // Set up the graphics system
            m_grcontext = new GraphicsContext();
            m_wasPaused = false;
            uint width = 500;
            uint height = 400;

            Director.Initialize(width, height, m_grcontext);
            

            
            // UI
            UISystem.Initialize(m_grcontext);
            
            m_ProgressBar_load = new ProgressBar();
            m_UIScene = new Sce.PlayStation.HighLevel.UI.Scene();

            UISystem.SetScene(m_UIScene);
           
            Game.Instance = new Game();
            Game.Instance.Initialize();
        

            Sce.PlayStation.Core.Vector2 screenSize = GlobalSettings.ScreenSize;
            // GameScene is only created inside Game.Initialize, so its camera is set afterwards. A
            // view height of 544 centred at (480, 272) makes world units match the 960 by 544
            // screen size.
            var camera2D = ((Sce.PlayStation.HighLevel.GameEngine2D.Base.Camera2D) Game.Instance.GameScene.Camera);

            camera2D.SetViewFromHeightAndCenter(screenSize.Y, screenSize/2.0f);
        }

        /// <summary>
        /// Resumes the director on the first frame after a pause, then advances the scene graph and
        /// its scheduled ticks.
        /// </summary>
        public static void Update()
        {
        	
			if (m_wasPaused)
			{
				Director.Instance.Resume();
				m_wasPaused = false;
			}
            GamePadData data = GamePad.GetData(0);

            // Update scene
            Director.Instance.Update();
        }

        /// <summary>
        /// The m_wasPaused guard means Director.Pause is called only once per pause, however many
        /// frames stay paused.
        /// </summary>
        public static void Pause()
        {
            if (!m_wasPaused){
                m_wasPaused=true;
                Director.Instance.Pause();
            }
        }
        
        /// <summary>
        /// The scene is drawn with additive blending and the UI is drawn over it. PostSwap follows
        /// SwapBuffers.
        /// </summary>
        public static void Render()
        {
            Director.Instance.GL.SetBlendMode(Sce.PlayStation.HighLevel.GameEngine2D.Base.BlendMode.Additive);
            Director.Instance.Render();
            UISystem.Render();

            // Present the screen
            m_grcontext.SwapBuffers();
            Director.Instance.PostSwap();
        }
    }
}
