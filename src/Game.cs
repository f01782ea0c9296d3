/*
 * Builds the title and game scenes, shows a splash image, then switches to gameplay. Initialize is
 * called once by AppMain after Game.Instance is set. It creates both scenes, attaches the
 * particle, score, upgrade, sprite batch and star field nodes to the game scene, and hands off to
 * StartTitle. StartTitle and StartGame each swap which scene's tick is scheduled and fade to that
 * scene. TickTitle counts frames on the title scene and calls StartGame once the count passes 128.
 */
using System;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;

namespace Shooter
{
    public class Game:Node
    {
        public static Game Instance;
        private static SpriteTile redVerticalLineBackground;
        public NoCleanupScene TitleScene,GameScene;
        public System.Random Random = new System.Random();
        public float flashStart = 0;
        public SpriteBatch SpriteBatch;
        public StarField StarField;
        public SpriteTile Title;
        
        public Scene Scene { get; set; }
        public Support.ParticleEffectsManager ParticleEffects { get; set; }
        public Support.StarEffectsManager StarEffects { get; set; }

        public Label pressStart;
        public RetroScoreScreen RetroScoreScreen;
        public upgradeScreen upgradeScreen;
        public Game()
        {
        }

        public void Initialize()
        {
            AppMain.LoadingProgressBarStart();
            TitleScene = new NoCleanupScene();
            
            Title=Support.TiledSpriteFromFile("/Application/assets/SuperIconSplash.png", 1, 1);
              
            TitleScene.AddChild(Title);
            
            Vector2 screenSize = GlobalSettings.ScreenSize;
            ((Camera2D) TitleScene.Camera).SetViewFromHeightAndCenter(screenSize.Y, screenSize/2.0f);
            
            GameScene = new NoCleanupScene();
            
            // An empty scene is run so the director has a current scene, which StartTitle later
            // uses as the previous scene of its fade.
            Director.Instance.RunWithScene(new Scene(), true);

            StarEffects = new Support.StarEffectsManager();
            
            StarField = StarField.Instance;
            Director.Instance.Update();  
            
            ParticleEffects=new Support.ParticleEffectsManager();
            GameScene.AddChild(ParticleEffects);

            RetroScoreScreen= RetroScoreScreen.Instance;
            GameScene.AddChild(RetroScoreScreen);
            upgradeScreen=upgradeScreen.Instance;
            GameScene.AddChild(upgradeScreen);
            
            SpriteBatch= new SpriteBatch();
            // Added with order 10, a higher order than the children added without one.
            GameScene.AddChild(SpriteBatch,10);
            Vector2 effectVelocity=new Vector2(.01f, .01f);
            Vector2 location= new Vector2(128f, 128f);
            // Uses Game.Instance rather than this, so it depends on AppMain assigning Instance
            // before calling Initialize. It emits 256 particles at (128, 128).
            Game.Instance.ParticleEffects.AddParticlesBurst(256, location,effectVelocity, Support.Color(255, 10, 10, 255), 8.25f, 1.0f);
            
            // Sprites are precached and the field is generated and initialised before the star
            // field joins the scene.
            StarField.PrecacheSprites();
            StarField.generateStarField();
            StarField.StarFieldInit( 0,0);
            GameScene.AddChild(StarField);  
            
            GameScene.AddChild(StarEffects);
            
            
            
            
            introTimer=0;
            AppMain.LoadingProgressEnd();
            
            StartTitle();
        }

     public int introTimer;
        /// <summary>
        /// TickGame is unscheduled first so only one of the two ticks is active. The fade lasts 1.5
        /// seconds with a linear tween.
        /// </summary>
        public void StartTitle()
        {
                Scheduler.Instance.Unschedule(GameScene, TickGame);
                Scheduler.Instance.Schedule(TitleScene, TickTitle);
                var scene = new TransitionSolidFade(TitleScene);
                scene.PreviousScene = Director.Instance.CurrentScene;
                scene.Duration = 1.5f;
                scene.Tween = new DTween(Sce.PlayStation.HighLevel.GameEngine2D.Base.Math.Linear);
                Director.Instance.ReplaceScene(scene);
          
        }

        public void TickTitle(float dt)
        {
            // While the fade runs, the current scene is the transition, so counting starts only
            // once the title scene is fully shown.
            if (Director.Instance.CurrentScene != TitleScene)
               return;
            
            introTimer++;
            // After 129 counted ticks the volume is set twice, ending at 0.75. StartGame then
            // unschedules this method, so it does not fire again.
            if (introTimer > 128){
             Support.SoundSystem.Instance.setvol(0.1f);
              Support.SoundSystem.Instance.setvol(0.75f);
                
            StartGame();
            }
        }

        /// <summary>
        /// Mirrors StartTitle: TickGame replaces TickTitle and the game scene fades in over 1.5
        /// seconds, after which texture cache information is dumped.
        /// </summary>
        public void StartGame()
        {
            Scheduler.Instance.Unschedule(TitleScene, TickTitle);
            Scheduler.Instance.Schedule(GameScene, TickGame);
            var scene = new TransitionSolidFade(GameScene);
            scene.PreviousScene = Director.Instance.CurrentScene;
            scene.Duration = 1.5f;
            scene.Tween = new DTween(Sce.PlayStation.HighLevel.GameEngine2D.Base.Math.Linear);
            Director.Instance.ReplaceScene(scene);
            Support.DumpTextureCacheInfo();
        }
        
        /// <summary>
        /// The only per-frame gameplay work scheduled here is the star field's Tick, passed the
        /// elapsed time.
        /// </summary>
        public void TickGame(float dt)
        {
            StarField.Tick(dt);
        }
    }
}
