/*
 * Drives the player ship as a lazily created singleton scene node. `PlayerShipInit` must run
 * before `Tick` or `DrawAdditive`, because it builds the ship, shield, thruster and dummy sprites.
 * Each frame, `Tick` moves the ship, applies thrust, handles the top/bottom swap, animates the
 * shield and updates the collision quad. It then fires bullets through `defaultexplosion` and runs
 * the post-hit respawn and blink sequence. Most gameplay state is static and shared by all these
 * methods: hit timers, respawn and stun counters, side, thrust and the fire delay. The thruster is
 * never added as a child; `DrawAdditive`, hooked to `AdHocDraw`, renders it by hand.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Shooter;

namespace Shooter {
	public class PlayerShip : Node {
		/// <summary>
		/// Backing field for `Instance`; the constructor is private, so the first read of
		/// `Instance` creates the only ship.
		/// </summary>
		private static PlayerShip instance;
		/// <summary>
		/// Frames left of red tint; set to 10 when the invulnerability cheat absorbs a hit, and
		/// counted down in `Tick`.
		/// </summary>
		private int m_flashCount;
		public static PlayerShip Instance {
			get {
				if (instance == null)
					instance = new PlayerShip ();
				return instance;
			}
		}
		private static StarField StarField;
		public float DEFAULT_PLAYER_SHIP_X_POSITION = 416;
		public float DEFAULT_PLAYER_SHIP_Y_POSITION = 12;
		/// <summary>
		/// Resting Y used by `playerThrustControl` while `playerTopBottom` is `SHIP_AT_TOP`, 110
		/// pixels short of the screen height.
		/// </summary>
		public float DEFAULT_PLAYER_SHIP_Y_POSITION_BOTTOM = GlobalSettings.ScreenSize.Y - 110;
		public float playerShipSpeed;
		public float shipVolcityX;
		/// <summary>
		/// Values stored in `playerTopBottom`; the bullet offset maps them to a sign with
		/// `playerTopBottom*-2+1`, giving +1 for 0 and -1 for 1.
		/// </summary>
		public int SHIP_AT_TOP = 1;
		public int SHIP_AT_BOTTOM = 0;
		/// <summary>
		/// Subtracted from `playerMaxHit`; firing, moving and swapping are refused while
		/// `playerHit` is above `playerMaxHit` minus this value.
		/// </summary>
		public int DELAYBEFORE_REAPEARING_SHIP;
		private static float SHIP_BULLET_OFFSET_Y = 2.0f;

		private static OverlayMessage.OverlayMessageHandler m_OverlayMessage;

		// temporary quad to hold the quad position component for the last draw - used to account for offset drawing (partially visible on screen but centre is not)
		private TRS m_lastDrawQuad = new TRS();

		/// <summary>
		/// Frames of stun; blocks firing and swapping, but it only counts down inside
		/// `playerShipMovement`, so it does not expire while movement returns earlier (e.g. during
		/// respawn).
		/// </summary>
		private static int stunTimer = 0;

		private static upgradeScreen upgradeScreen;
		/// <summary>
		/// Frames the ship stays hidden after a hit before `playerHit` starts counting down in
		/// `Tick`.
		/// </summary>
		private static int respawnPlayer;

		/// <summary>
		/// Only links the shared star field and bullet pool; the sprites stay null until
		/// `PlayerShipInit`.
		/// </summary>
		private PlayerShip ()
		{
			StarField = global::Shooter.StarField.Instance;
			this.defaultexplosion = global::Shooter.defaultexplosion.Instance;
			this.AddChild (this.defaultexplosion);
		}

		private SpriteTile playerShip { get; set; }

		private SpriteTile playerShipShield { get; set; }

		private SpriteTile playerShipThruster{ get; set; }

		private SpriteTile playerShipDummy { get; set; }
		/// <summary>
		/// Weapon type 1 to 3; selects the fire rate, the muzzle animation and the ship tile (`type
		/// - 1`).
		/// </summary>
		private static int playerBullettype = 2;

		public int NumberOfActiveBullets {
			get {
				return defaultexplosion.ActiveBullets;
			}
		}


        /// <summary>
        /// Accumulates `m_WeaponAnimSpeed * dt`; each whole unit advances one tile, so at 30 and dt
        /// 1/60 the animation steps every second frame.
        /// </summary>
        private float m_WeaponAnimTime;
        private float m_WeaponAnimSpeed = 30;

        private SpriteTile m_weaponAnim { get; set; } // weapon anim centred on ship

        /// <summary>
        /// Returns the narrowed quad computed in `Tick`, not the sprite's full bounds.
        /// </summary>
        public Sce.PlayStation.HighLevel.GameEngine2D.Base.Bounds2 Bounds2()
        {
            return m_lastDrawQuad.Bounds2();
        }

		
        public defaultexplosion defaultexplosion { get; set; }
        public void setBulletType(int b){
			playerBullettype=b;
		}
		public float getPlayerX(){
			return playerShip.Position.X;
		}
		
		public float getPlayerCenterX() {
			// Left edge plus half a tile width; for a 96-pixel tile at X 416 this gives 464.
			return playerShip.Position.X + (playerShip.TextureInfo.TileSizeInPixelsf.X * 0.5f);
		}

        public bool getPlayerActive(){
		    return playerShip.Visible;
		}
		public float getPlayerY(){
			return playerShip.Position.Y;
		}
		public void setplayerVis(){
			playerShip.Visible=true;
			playerShipThruster.Visible=false;	      
		}
		/// <summary>
		/// Unlike `resetPlayer1`, this keeps the default X and calls `setdelBul`, so firing waits
		/// 15 calls after the reset.
		/// </summary>
		public void resetPlayer(){
			playerShip.Position = new Vector2 (DEFAULT_PLAYER_SHIP_X_POSITION,DEFAULT_PLAYER_SHIP_Y_POSITION);
			playerShip.FlipV = false;
			playerTopBottom = SHIP_AT_BOTTOM;
			swapSidesEffectTimer = 0;
			StarField.setupShipScoreSheetTop();//Display score sheet on correct side
			playerBullettype = 1;
			respawnPlayer = 0;
			thrustSFXTimer=0;
			
			setdelBul();
		}
		public void resetPlayer1(){
			playerShip.Position = new Vector2 (DEFAULT_PLAYER_SHIP_X_POSITION+17,DEFAULT_PLAYER_SHIP_Y_POSITION);
			playerShip.FlipV = false;
			playerTopBottom = SHIP_AT_BOTTOM;
			swapSidesEffectTimer = 0;
			StarField.setupShipScoreSheetTop();//Display score sheet on correct side
			playerBullettype = 1;
			respawnPlayer = 0;
			thrustSFXTimer=0;
		}
		
		public void stunShip(int stun){
			stunTimer=stun;
		}

		/// <summary>
		/// The ship sheet has 3 tiles (one per weapon type) and the shield sheet 8, cycled by
		/// `m_shieldFrame`. The thruster is created but not added as a child, since `DrawAdditive`
		/// draws it.
		/// </summary>
		public void PlayerShipInit ()
		{
			defaultexplosion.defaultexplosionInit();

			playerShipShield = Support.TiledSpriteFromFile("/Application/assets/PlayerShield.png",8,1);
			this.AddChild(playerShipShield);
			playerShipShield.CenterSprite();
			playerShipShield.BlendMode = Sce.PlayStation.HighLevel.GameEngine2D.Base.BlendMode.Additive;
			
			playerShip = Support.TiledSpriteFromFile ("/Application/assets/PlayerShip.png",3,1);
			playerShip.BlendMode = Sce.PlayStation.HighLevel.GameEngine2D.Base.BlendMode.Additive;

			playerShipDummy = Support.TiledSpriteFromFile ("/Application/assets/PlayerShip.png", 3, 1);

			playerShipThruster = Support.TiledSpriteFromFile ("/Application/assets/Thruster.png", 8, 4);

			upgradeScreen = global::Shooter.upgradeScreen.Instance;
			playerShipDummy.Position = new Vector2 (1, 1);
			playerShip.Position = new Vector2 (DEFAULT_PLAYER_SHIP_X_POSITION, DEFAULT_PLAYER_SHIP_Y_POSITION);
			this.AddChild (playerShip);
			this.AddChild (playerShipDummy);
			playerShipDummy.Visible = true;
			playerShipDummy.Color = Support.Color (0, 255, 139, 0);

            playerTopBottom = SHIP_AT_BOTTOM;

            PlayerShip.frame = 0.0f;

			// Registers the manual thruster draw; calling `PlayerShipInit` again would register it
			// a second time.
			this.AdHocDraw += DrawAdditive;

			m_lastDrawQuad = new TRS();
		}


		/// <summary>
		/// `playerHit` counts frames of the post-hit sequence and `playerMaxHit` keeps its start
		/// value, so `playerMaxHit - playerHit` is the number of frames elapsed.
		/// </summary>
		private static int playerHit = 0;
		private static int playerMaxHit = 0;
		private static int init = 0;
		private static int playerTopBottom = 0;
		private static Vector2 playerThrust = new Vector2(0,0);
		public int swapSidesEffectTimer = 0;

		public int getPlayerToporBottom() {
			return(playerTopBottom);
		}
		

		/// <summary>
		/// Returns 1 only when no hit sequence is running.
		/// </summary>
		public int playerActive(){
			if(playerHit==0){
				return 1;
			}else{
				return 0;
			}
		}

		/// <summary>
		/// A hit lasts `h*3` frames, e.g. h 100 gives 300. A pickup flash (`h` equal to
		/// `WaveData.playerFlashTimerPickup`) skips the 64 hidden respawn frames. With the cheat
		/// on, only a 10-frame red tint is applied.
		/// </summary>
		public void setPlayerHit(int h){
			if (!GlobalSettings.CHEAT_INVULNERABLE) {
				playerHit = h * 3;
				playerMaxHit=playerHit;
				if(h!=WaveData.playerFlashTimerPickup){
					respawnPlayer = 64;
				}
			} else {
				m_flashCount = 10;
			}
		}
		public void resetPlayerHit(){
			playerHit = 0;
			playerMaxHit=playerHit;
			respawnPlayer = 0;
			playerShip.Visible = true;
			playerShipThruster.Visible = false;	
		}
		public int getplayerHit(){
			return (playerHit);
		}
		
		/// <summary>
		/// Calls of `playerFireBullet` to skip entirely before input is read again.
		/// </summary>
		static int delBul=0;
		public void setdelBul(){
			delBul=15;
		}
		public int	fireRate=30;
		public int lastFire=0;
		/// <summary>
		/// The muzzle animation advances before any early return, so it finishes even while firing
		/// is blocked. `fireRate` is rebuilt every call, so upgrade reductions never accumulate
		/// across frames.
		/// </summary>
		void playerFireBullet(float dt){
            if(m_weaponAnim != null && m_weaponAnim.Visible)
            {
                m_weaponAnim.Position = new Vector2(playerShip.Position.X + 46f, playerShip.Position.Y + 46f);
                m_WeaponAnimTime += (m_WeaponAnimSpeed * dt);
                if (m_WeaponAnimTime > 1.0f)
                {
                    m_WeaponAnimTime -= 1.0f;
                    // After the last tile the sprite is removed, so each muzzle flash plays once.
                    if (m_weaponAnim.TileIndex2D.X < m_weaponAnim.TextureInfo.NumTiles.X - 1)
                    {
                        ++m_weaponAnim.TileIndex2D.X;
                    }
                    else
                    {
                        RemoveChild(m_weaponAnim, false);
                        m_weaponAnim = null;
                    }
                }
            }

			if(delBul>0){
				delBul--;
				return;
			}

			bool fire = false;
			// Name entry reads the plain fire button instead of the auto-repeat variant, and the
			// auto-fire cheat does not apply there.
			if (StarField.getGameState () == StarField.GameState.ENTER_NAME) {
				fire = PlayerInput.fireButton ();
			} else {
				fire = PlayerInput.fireButtonAuto () || GlobalSettings.CHEAT_AUTO_FIRE;
			}
			switch(playerBullettype) {
			case 1:
					fireRate = 15;
					break;
			case 2:
					fireRate = 24;
					break;
			case 3:
					fireRate = 24;
					break;
			}
			
			if (stunTimer>0){
				return;
			}
			if(playerShip.Visible==false&&playerHit==0)
				return;
			if(respawnPlayer>0)
				return;

			// Each of up to 4 fire-rate upgrades removes 3, so weapon 1 can go from 15 down to 3.
			for(int i = 0; i < 4; ++i){
				if(upgradeScreen.returnUpgradesValues(upgradeScreen.UpgradeType.FireRate,i)){
					fireRate-=3;
				}
			}
			// `lastFire` counts up to `fireRate`; with 15 the shot comes on the 16th call after
			// the previous one while fire is held.
			if(fireRate>lastFire){
				lastFire++;
				return;
			}
			// During name entry, shots happen only while the letter-entry option is highlighted.
			if(StarField.getGameState()!=StarField.GameState.ENTER_NAME||StarField.enterLeterState==StarField.hiLightOption.EnterLetter){
				if(fire&&playerHit<=playerMaxHit-DELAYBEFORE_REAPEARING_SHIP){
					lastFire=0;
					// Spawns 44 pixels into the sprite, nudged 2 pixels up or down by side; the
					// side is passed on so the pool can aim the bullet.
					defaultexplosion.FireBullet(playerShip.Position.X+44, playerShip.Position.Y+44+SHIP_BULLET_OFFSET_Y*(playerTopBottom*-2+1), playerTopBottom,playerBullettype);

                    // Drops any flash still playing so only one muzzle sprite exists.
                    if(m_weaponAnim != null)
                    {
                        RemoveChild(m_weaponAnim, false);
                        m_weaponAnim = null;
                    }

                    // Weapon 1 has no muzzle animation, so `m_weaponAnim` stays null for it.
                    switch (playerBullettype)
                    {
                    case 2:
                        m_weaponAnim = Support.TiledSpriteFromFile("/Application/assets/Bullet2_Fire.png", 8, 1);
                        m_weaponAnim.Visible = true;
                        break;
                    case 3:
                        m_weaponAnim = Support.TiledSpriteFromFile("/Application/assets/Bullet3_Fire.png", 11, 1);
                        m_weaponAnim.Visible = true;
                        break;
                    }
                    if (m_weaponAnim != null && m_weaponAnim.Visible)
                    {
                        m_WeaponAnimTime = 0.0f;
                        m_weaponAnim.TileIndex2D.X = 0;
                        m_weaponAnim.CenterSprite();
                        m_weaponAnim.BlendMode = BlendMode.Additive;
                        AddChild(m_weaponAnim);
                    }
                }
			}
		}
		/// <summary>
		/// Hides the ship and thruster; with `playerHit` at 0, movement, thrust, swap and firing
		/// then all return early.
		/// </summary>
		public void setShipOn(bool v){
			playerShip.Visible = false;
			playerShipThruster.Visible=false;
		}

		/// <summary>
		/// The local `playerShipSpeed` shadows the field. Speed is 3 plus 1 per ship-speed upgrade
		/// (at most 7), and X is clamped to -32 .. screen width - 64 before thrust adds its
		/// vertical offset.
		/// </summary>
		void playerShipMovement() {
			float direction = PlayerInput.LeftRightAxis();
			float playerShipSpeed = 3.0f;
			if (StarField.getGameState () == StarField.GameState.ENTER_NAME){
				// Name entry pins the ship at Y 72 and skips all other movement.
				playerShip.Position = new Vector2 (playerShip.Position.X,72);
				
				return;
			}
			if(respawnPlayer>0){
				return;
			}
			if(playerShip.Visible==false&&playerHit==0)
				return;
			if(stunTimer>0){
				stunTimer--;
				return;
			}
			for(int i = 0; i < 4; ++i){
				if(upgradeScreen.returnUpgradesValues(upgradeScreen.UpgradeType.ShipSpeed,i)){
					playerShipSpeed+=1;
				}
			}
			if(playerHit>playerMaxHit-DELAYBEFORE_REAPEARING_SHIP){
				return;
			}
			
			float shipVolcityX=direction*playerShipSpeed;
			playerShip.Position = new Vector2 (playerShip.Position.X+shipVolcityX,playerShip.Position.Y);
			Vector2 playerPos=new Vector2(FMath.Clamp (playerShip.Position.X, -32, GlobalSettings.ScreenSize.X - 64), playerShip.Position.Y);

			if (playerTopBottom == SHIP_AT_BOTTOM) {
				playerShip.Position = playerPos+playerThrust;
				// The thruster sits 24 pixels down on the bottom side and 64 on the top, matching
				// the flipped sprite.
				playerShipThruster.Position = new Vector2 (playerShip.Position.X +44,playerShip.Position.Y +24);
			}else{
				playerShip.Position = playerPos+playerThrust;
				playerShipThruster.Position = new Vector2 (playerShip.Position.X +44,playerShip.Position.Y +64);
			}
			
			playerShipThruster.Rotation = playerShip.Rotation;
			playerShipThruster.FlipV = playerShip.FlipV;

            // `frame` wraps at 32 over the 8x4 thruster sheet; frame 10 gives column 2 and row 3 -
            // 1 = 2, so rows play from 3 down to 0.
            frame++;
            frame %= 4 * 8.0f;
            int u = (int)(frame % 8.0f);
            int v = (3 - (int)(frame / 8.0));
            playerShipThruster.TileIndex2D = new Vector2i(u, v);
        }

		/// <summary>
		/// A press starts a 64-frame timer and plays the swap sound; the side only flips when the
		/// timer reaches 0. The countdown branch skips the score-display and round-complete checks,
		/// so a swap already started still completes there.
		/// </summary>
		public void playerSwapTopBottom() {
			bool swap = PlayerInput.ShoulderButtons ();

			if (stunTimer>0){
				return;
			}
			if(playerShip.Visible==false&&playerHit==0)
				return;
			if(respawnPlayer>0){
				return;
			}
			if(StarField.getGameState()==StarField.GameState.ENTER_NAME){
				return;
			}

			if(swapSidesEffectTimer==0){
				if (StarField.getGameState () == StarField.GameState.ENEMY_SHIP_SCORE_DISPLAY) {
					return;
				}
				if (StarField.getGameState () == StarField.GameState.ROUND_COMPLETE) {
					return;
				}
				if(swap&&playerHit<=playerMaxHit-DELAYBEFORE_REAPEARING_SHIP){
					Support.SoundSystem.Instance.Play ("/Sfx/swapTopBottomScreen.wav", false);
					swapSidesEffectTimer=64;
				}
			}else{
				swapSidesEffectTimer--;
				if(swapSidesEffectTimer>0){
					return;
				}
				if(playerTopBottom==SHIP_AT_BOTTOM){
					playerTopBottom=SHIP_AT_TOP;
					playerShip.FlipV=true;
					StarField.setupShipScoreSheetBottom();
				}else{
					playerTopBottom=SHIP_AT_BOTTOM;
					// Rotation is reset only when returning to the bottom side.
					playerShip.Rotation = Vector2.Rotation(0.0f);
					playerShip.FlipV=false;
					StarField.setupShipScoreSheetTop();
				}
			}
		}
		private static int thrustSFXTimer=0;
		/// <summary>
		/// During a swap the thruster shows and thrust applies without replaying the sound. While
		/// thrust is held, the sound restarts every 33 calls (32 countdown steps, then replay).
		/// </summary>
		public void playerThrustControl(){
			bool thrust=PlayerInput.thrustButton();
			if (StarField.getGameState () == StarField.GameState.ENTER_NAME){
				return;
			}
			if(playerShip.Visible==false&&playerHit==0)
				return;
			if (StarField.getGameState () == StarField.GameState.ENEMY_SHIP_SCORE_DISPLAY) {
				thrust=false;
			}
			if (StarField.getGameState () == StarField.GameState.ROUND_COMPLETE) {
				thrust=false;
			}
			if(thrust==false){
				thrustSFXTimer=0;
				Support.SoundSystem.Instance.Stop ("/Sfx/Thrust.wav");
			}
			if(thrust==true||swapSidesEffectTimer>0){
				if(swapSidesEffectTimer==0){
					if(thrustSFXTimer==0){
						thrustSFXTimer=32;
						Support.SoundSystem.Instance.Play ("/Sfx/Thrust.wav", 1.0f, false);
					}else{
						thrustSFXTimer --;
					}
				}
				playerShipThruster.Visible=true;
				if(playerTopBottom==SHIP_AT_BOTTOM){
					// Speed grows by 0.35 up to 7 while the ship is below Y 420; otherwise it
					// drops by 0.75, which pulls the ship back.
					if(playerThrust.Y<7&&playerShip.Position.Y<420){
						playerThrust=new Vector2(0,playerThrust.Y+=0.35f);
					}else{
						playerThrust = new Vector2 (0,playerThrust.Y-=0.75f);
					}
				}else{
					if(playerThrust.Y>-7&&playerShip.Position.Y>72){
						playerThrust=new Vector2(0,playerThrust.Y-=0.35f);
					}else{
						playerThrust = new Vector2 (0,playerThrust.Y+=0.75f);
					}
				}
			}else{
				playerShipThruster.Visible=false;
				//Return ship to default position.
				if(playerTopBottom==SHIP_AT_BOTTOM){
					if(playerShip.Position.Y>DEFAULT_PLAYER_SHIP_Y_POSITION){
						if(playerThrust.Y>-7){
							playerThrust=new Vector2(0,playerThrust.Y-=0.5f);
						}
				}else{
						playerThrust = new Vector2 (0,0);
						Vector2 objTarget = new Vector2(playerShip.Position.X, DEFAULT_PLAYER_SHIP_Y_POSITION);
						Vector2 direction = playerShip.Position - objTarget;
						playerShip.Position -= direction*0.15f;
					}
				}else{
					if(playerShip.Position.Y<DEFAULT_PLAYER_SHIP_Y_POSITION_BOTTOM){
						if(playerThrust.Y<7){
							playerThrust=new Vector2(0,playerThrust.Y+=0.5f);
						}
					}else{
						playerThrust = new Vector2 (0,0);
						Vector2 objTarget = new Vector2(playerShip.Position.X, DEFAULT_PLAYER_SHIP_Y_POSITION_BOTTOM);
						Vector2 direction = playerShip.Position - objTarget ;
						playerShip.Position -= direction*0.15f;
					}
				}
			}
		}
		
		private int m_shieldFrame;
		private static float frame = 0.0f;
		/// <summary>
		/// Order matters: thrust set in `playerThrustControl` is applied by `playerShipMovement` on
		/// the next `Tick`, and the swap runs after both.
		/// </summary>
		public void Tick(float dt) {
			if (m_flashCount > 0) {
				m_flashCount--;
				playerShip.Color = new Vector4 (1, 0, 0, 1);
			} else {
				playerShip.Color = new Vector4 (1, 1, 1, 1);
			}

			playerShipMovement();
			
			playerThrustControl();
			
			playerSwapTopBottom();
			
			m_shieldFrame++;
			// Masking with 7 wraps the shield frame over its 8 tiles.
			m_shieldFrame &= 7;
			playerShipShield.TileIndex2D.X = m_shieldFrame;
			playerShip.TileIndex2D.X = playerBullettype - 1;
			playerShipDummy.TileIndex2D.X = playerBullettype - 1;
	
			// The collision quad is the ship quad with 24 pixels trimmed from each side (a 96-wide
			// quad becomes 48), moved to the ship position; `Bounds2` returns it.
			m_lastDrawQuad = playerShip.Quad;
			   Bounds2 bounds=m_lastDrawQuad.Bounds2();
			   bounds.Min.X+=24.0f;
			   bounds.Max.X-=24.0f;
			   m_lastDrawQuad = new TRS(bounds);
                m_lastDrawQuad.T = m_lastDrawQuad.T + playerShip.Position;
			if (playerHit > 0) {
				playerShipShield.Visible = true;
			} else {
				playerShipShield.Visible = false;
			}
			playerShipShield.Rotate (0.15f);
			// Outside `ENEMY_ROUND` the shield and any muzzle flash are hidden even during a hit.
			if (StarField.getGameState () != StarField.GameState.ENEMY_ROUND) {
				playerShipShield.Visible=false;
                if (m_weaponAnim != null && m_weaponAnim.Visible)
                {
                    RemoveChild(m_weaponAnim, false);
                    m_weaponAnim = null;
                }
            }

			playerShipShield.Position = new Vector2(playerShip.Position.X + 46f, playerShip.Position.Y + 46f);

			// Score display and round completion skip firing and freeze the hit countdown.
			if(StarField.getGameState()==StarField.GameState.ENEMY_SHIP_SCORE_DISPLAY){
				return;
			}
			if(StarField.getGameState()==StarField.GameState.ROUND_COMPLETE){
				return;
			}
			playerFireBullet (dt);

			// After the hidden respawn frames, the ship shows steadily for 64 frames while
			// `playerHit` is above 128, then blinks on bit 1, 2 frames on and 2 off. With h 100,
			// it is steady while `playerHit` goes from 300 to 237 and blinks from 236.
			if(playerHit>0){
				if(respawnPlayer>0){
					playerShip.Visible=false;
					respawnPlayer--;
				}else{
					playerHit--;
					if(playerHit>playerMaxHit-64&&playerHit>128) {
						playerShip.Visible=true;
					}else{
						if((playerHit&2)==0){
							playerShip.Visible=false;
						}else{
							playerShip.Visible=true;
						}
					}
				}
			}else{
				playerShip.Visible=true;
			}
			
		}
		
		public int getWeapon(){
			return (playerBullettype);
		}

        /// <summary>
        /// Called through `AdHocDraw`. While paused, it hides the shield, drops the muzzle flash
        /// and skips the thruster.
        /// </summary>
        public void DrawAdditive()
        {
            if (StarField.isPaused() != 0)
            {
                playerShipShield.Visible = false;
                if (m_weaponAnim != null && m_weaponAnim.Visible)
                {
                    RemoveChild(m_weaponAnim, false);
                    m_weaponAnim = null;
                }
                return;
            }
            if (playerShip.Visible)
            {
                if (playerTopBottom != SHIP_AT_BOTTOM)
                {
                    playerShip.FlipV = true;
                }
                else
                {
                    playerShip.FlipV = false;
                }
            }
            if (playerShipThruster.Visible)
            {
                playerShipThruster.Shader.SetColor(ref playerShipThruster.Color);
                Director.Instance.SpriteRenderer.BeginSprites(playerShipThruster.TextureInfo, playerShipThruster.Shader, 1);

                // Shifts the quad by half a tile so the thruster position is its centre.
                float posx = playerShipThruster.Position.X - playerShipThruster.TextureInfo.TileSizeInPixelsf.X / 2.0f;
                float posy = playerShipThruster.Position.Y - playerShipThruster.TextureInfo.TileSizeInPixelsf.Y / 2.0f;
                playerShipThruster.Quad.T = new Vector2(posx, posy);


                TRS drawQuad = playerShipThruster.Quad;
                if (playerTopBottom != SHIP_AT_BOTTOM)
                {
                    // The renderer flip is set on every draw, so the thruster always matches the
                    // current side.
                    Director.Instance.SpriteRenderer.FlipV = true;
                }
                else
                {
                    Director.Instance.SpriteRenderer.FlipV = false;
                }
                Director.Instance.SpriteRenderer.AddSprite(ref drawQuad, playerShipThruster.TileIndex2D);
                Director.Instance.SpriteRenderer.EndSprites();
            }
        }
    }
}
