/*
 * Draws the game's sprites in batches, one batch per texture and tint colour. The constructor
 * loads every texture into a SpriteList, and an enum value cast to int picks the list. During a
 * frame, callers register quads, either directly or through FakeBatchSprite nodes that build a
 * transformed quad in BatchDraw. Each list files a quad into a SpriteColorList whose colour
 * matches exactly. When the engine draws this node, DrawBatch walks the lists in array order, and
 * each colour group sends its items to the SpriteRenderer in a single Begin/End pass and then
 * empties its item list.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;


namespace Shooter
{
	/// <summary>
	/// Its draw work is done through the AdHocDraw hook, so the batch is only rendered while this
	/// node is in the scene.
	/// </summary>
	public class SpriteBatch : Node
	{
		public Sce.PlayStation.Core.Graphics.ShaderProgram ShaderProgram;
		
		/// <summary>
		/// The order must match the SpriteBatchType enum, because Register and SetSpriteID index
		/// this array with the enum cast to int. Lists later in the array are also drawn after
		/// earlier ones.
		/// </summary>
		protected SpriteList[] m_SpriteLists;
		// #############################################################
		public SpriteBatch()
		{
			// The two numbers after a file name are the tile columns and rows of the sheet. The
			// optional pair is the pivot in normalized quad coordinates (0.5, 0.5 is the centre).
			// Entries without a pivot keep the default that TiledSpriteFromFile gives.
			m_SpriteLists = new SpriteList[55]{
				new SpriteList("/Application/assets/Font_30.png", 16, 4),
				//TitleScreen.png
				new SpriteList("/Application/assets/TitleScreen.png", 1, 1),
				//Text_Numbers.png
				new SpriteList("/Application/assets/Text_Numbers.png", 10, 1),
				//Overlays.png
				new SpriteList("/Application/assets/Overlays.png", 1, 4, 0.5f, 0.5f),
				//GameScreen_Add.png
				new SpriteList("/Application/assets/GameScreen_Add.png", 1, 1),
				//PlayerShip.png
				new SpriteList("/Application/assets/PlayerShip.png", 3, 1),
				//Thruster.png
				new SpriteList("/Application/assets/Thruster.png", 8, 4),
				//EnemyStripInner.png
				new SpriteList("/Application/assets/EnemyStripInner.png", 10, 1, 0.5f, 0.5f),
				//EnemyStripOuter.png
				new SpriteList("/Application/assets/EnemyStripOuter.png", 10, 1, 0.5f, 0.5f),
				//particle_dot.png
				new SpriteList("/Application/assets/particle_dot.png", 1, 1),
				//Text_1Up.png
				new SpriteList("/Application/assets/Text_1Up.png", 1, 1),
				//Text_Wave.png
				new SpriteList("/Application/assets/Text_Wave.png", 1, 1),
				//Text_Lives.png
				new SpriteList("/Application/assets/Text_Lives.png", 1, 1),
				//scoreX.png
				new SpriteList("/Application/assets/scoreX.png", 1, 1),
				//particle_dot1.png
				new SpriteList("/Application/assets/particle_dot1.png", 1, 1),
				//Explosion.png
				new SpriteList("/Application/assets/Explosion.png", 8, 4, 0.5f, 0.5f),
				//Explosion3.png
				new SpriteList("/Application/assets/Explosion3.png", 8, 4, 0.5f, 0.5f),
				//BulletExplosion.png
				new SpriteList("/Application/assets/BulletExplosion.png", 8, 3, 0.5f, 0.5f),
				//BulletExplosion2.png
				new SpriteList("/Application/assets/BulletExplosion2.png", 4, 4, 0.5f, 0.5f),
				//BulletExplosion3.png
				new SpriteList("/Application/assets/BulletExplosion3.png", 8, 1, 0.5f, 0.5f),
				//scoreBG.png
				new SpriteList("/Application/assets/scoreBG.png", 1, 1),
				//Text_Shop.png
				new SpriteList("/Application/assets/Text_Shop.png", 1, 1),
				//Bosses_Inner.png
				new SpriteList("/Application/assets/Bosses_Inner.png", 6, 1, 0.5f, 0.5f),
				//Bosses_Outer.png
				new SpriteList("/Application/assets/Bosses_Outer.png", 6, 1, 0.5f, 0.5f),
				//EnemyBullet.png
				new SpriteList("/Application/assets/EnemyBullet.png", 4, 1, 0.5f, 0.5f),
				//EnemyBullet2.png
				new SpriteList("/Application/assets/EnemyBullet2.png", 4, 1, 0.5f, 0.5f),
				//EnemyBullet3.png
				new SpriteList("/Application/assets/EnemyBullet3.png", 6, 1, 0.5f, 0.5f),
				//EnemyBullet4.png
				new SpriteList("/Application/assets/EnemyBullet4.png", 6, 1, 0.5f, 0.5f),
				//EnemyBullet5.png
				new SpriteList("/Application/assets/EnemyBullet5.png", 8, 1, 0.5f, 0.5f),
				//EnemyBullet6.png
				new SpriteList("/Application/assets/EnemyBullet6.png", 8, 1, 0.5f, 0.5f),
				//EnemyBullet7.png
				new SpriteList("/Application/assets/EnemyBullet7.png", 6, 1, 0.5f, 0.5f),
				//EnemyBullet8.png
				new SpriteList("/Application/assets/EnemyBullet8.png", 6, 1, 0.5f, 0.5f),
				//EnemyBullet9.png
				new SpriteList("/Application/assets/EnemyBullet9.png", 4, 4, 0.5f, 0.5f),
				//EnemyBullet10.png
				new SpriteList("/Application/assets/EnemyBullet10.png", 4, 4, 0.5f, 0.5f),
				//BossBullet1.png
				new SpriteList("/Application/assets/BossBullet1.png", 6, 1, 0.5f, 0.5f),
				//BossBullet2.png
				new SpriteList("/Application/assets/BossBullet2.png", 6, 1, 0.5f, 0.5f),
				//BossBullet3.png
				new SpriteList("/Application/assets/BossBullet3.png", 6, 1, 0.5f, 0.5f),
				//BossBullet4.png
				new SpriteList("/Application/assets/BossBullet4.png", 6, 1, 0.5f, 0.5f),
				//BossBullet5.png
				new SpriteList("/Application/assets/BossBullet5.png", 6, 1, 0.5f, 0.5f),
				//BossBullet6.png
				new SpriteList("/Application/assets/BossBullet6.png", 6, 1, 0.5f, 0.5f),
				//EnemyLaser.png
				new SpriteList("/Application/assets/EnemyLaser.png", 1, 1, 0.5f, 1.0f),
				//EnemyLaserOrigin.png
				new SpriteList("/Application/assets/EnemyLaserOrigin.png", 1, 1, 0.5f, 0.0f),
				//Bullet.png
				new SpriteList("/Application/assets/Bullet.png", 4, 1, 0.5f, 0.0f),
				//Bullet2.png
				new SpriteList("/Application/assets/Bullet2.png", 1, 1, 0.5f, 0.0f),
				//Bullet3.png
				new SpriteList("/Application/assets/Bullet3.png", 1, 1, 0.5f, 0.0f),
				//Bullet2_Fire.png
				new SpriteList("/Application/assets/Bullet2_Fire.png", 8, 1, 0.5f, 0.0f),
				//Bullet3_Fire.png
				new SpriteList("/Application/assets/Bullet3_Fire.png", 11, 1, 0.5f, 0.0f),
				//Token.png
				new SpriteList("/Application/assets/Token.png", 1, 1, 0.5f, 0.0f),
				//particle_dot1.png
				new SpriteList("/Application/assets/particle_dot1.png", 1, 1, 0.5f, 0.5f),
				//infiniteLifeIcon.png
				new SpriteList("/Application/assets/infiniteLifeIcon.png", 1, 1),
				//MaxIcon.png
				new SpriteList("/Application/assets/MaxIcon.png", 1, 1),
				//SlowIcon.png
				new SpriteList("/Application/assets/SlowIcon.png", 1, 1),
				//Icon_Weapon2.png
				new SpriteList("/Application/assets/Icon_Weapon2.png", 1, 1),
				//Icon_Weapon3.png
				new SpriteList("/Application/assets/Icon_Weapon3.png", 1, 1),
				//Medals.png
				new SpriteList("/Application/assets/Medals.png", 11, 1),
			};
			
			//Load and Compile our custom shader program.
			ShaderProgram = new ShaderProgram("/Application/shaders/pfx.cgx");
			// Binds DrawBatch to the node's ad hoc draw, so the engine triggers the batched
			// drawing when it draws this node.
			AdHocDraw += new DDraw(DrawBatch);
		}
		public void PrecacheSprites()
		{
		}
		//=============================================
		
		public void Register(SpriteBatchType type, Vector2 position, Vector2i tile, bool flip_u, bool flip_v, Vector4 color, BlendMode blendmode)
		{
			// The position overload places a quad of the tile's size by its pivot, with no
			// rotation, scale or trim.
			m_SpriteLists[(int)type].Register(position, tile, flip_u, flip_v, color, blendmode);
		}
		//=============================================
		
		private void Register(SpriteBatchType type, TRS quad, Vector2i tile, bool flip_u, bool flip_v, Vector4 color, BlendMode blendmode)
		{
			// FakeBatchSprite can call this private overload because it is nested here. The quad
			// must already be fully transformed and in place.
			m_SpriteLists[(int)type].Register(quad, tile, flip_u, flip_v, color, blendmode);
		}
		//=============================================
		
		public void Clear()
		{
			for (int i = 0; i < m_SpriteLists.GetLength (0); i++)
			{
				// This drops each list's colour groups as a whole. Their item lists already empty
				// themselves after each draw.
				m_SpriteLists[i].Clear();
			}
		}
		//=============================================
		
		public void DrawBatch()
		{
			// Resets the blend state before the lists draw. Each colour group then sets its own
			// mode before drawing.
			Director.Instance.GL.SetBlendMode(BlendMode.None);
			
			for (int i = 0; i < m_SpriteLists.GetLength (0); i++)
			{
				m_SpriteLists[i].DrawBatch();
			}
		}
		//=============================================
		
		public class FakeBatchSprite : Node 
		{
			/// <summary>
			/// Holds the array index into m_SpriteLists. It is set only through SetSpriteID so that
			/// m_Sprite stays in step with it.
			/// </summary>
			private SpriteBatchType m_SpriteID;
			//##############################################################
			Sce.PlayStation.HighLevel.GameEngine2D.SpriteTile	m_Sprite;
			//##############################################################
			Vector2i	m_TileIndex2D;
			Vector4		m_Colour;
			/// <summary>
			/// Keeps the quad from the last visible BatchDraw for the bounds and overlap queries.
			/// Until that first draw it holds the default TRS that Init sets.
			/// </summary>
			TRS m_lastDrawQuad;
			BlendMode	m_Blendmode;
			/// <summary>
			/// Shrinks the drawn quad on each side by this many units per axis. For example, a quad
			/// 32 wide with a trim X of 4 becomes 24 wide.
			/// </summary>
			Vector2 m_trim = new Vector2(0f, 0f);
			public void SetTrim(Vector2 trim)
			{
				m_trim = trim;
			}
			//==================
			public Bounds2 Bounds2()//default bounding box
			{
				// These are the bounds of the last drawn quad, including trim, rotation, scale and
				// position, not the current node state.
				return m_lastDrawQuad.Bounds2();
			}
			//==================
			
			public bool FlipV
			{
				get;
				set;
			}
			public bool FlipU
			{
				get;
				set;
			}
			
			//##############################################################
			public FakeBatchSprite()
			{
				Init();
			}	
			//##############################################################
			
			public FakeBatchSprite(SpriteBatchType spriteID)
			{
				// Init must run before SetSpriteID, and SetSpriteID reads
				// Game.Instance.SpriteBatch. The game's batch must therefore exist before a sprite
				// is created with an ID.
				Init();
				SetSpriteID(spriteID);
			}
			//=============================================
			
			public void Init()
			{
				m_Colour = new Vector4(1f, 1f, 1f, 1f);
				m_TileIndex2D = new Vector2i(0, 0);
				FlipV = false;
				FlipU = false;
				Visible = true;
				m_lastDrawQuad = new TRS();
				// Sprites draw additively unless the BlendMode property is set.
				m_Blendmode = BlendMode.Additive;
			}
			//=============================================================
			
			public void BatchDraw()
			{
				// While hidden, nothing is registered and m_lastDrawQuad keeps its previous value,
				// so overlap tests still use the last visible quad.
				if (Visible)
				{
					
					// Starts from the shared tile's quad, whose size is one tile of the sheet.
					m_lastDrawQuad = m_Sprite.Quad;
					Bounds2 bounds = m_lastDrawQuad.Bounds2();
					bounds.Min.X += m_trim.X;
					bounds.Max.X -= m_trim.X;
					bounds.Min.Y += m_trim.Y;
					bounds.Max.Y -= m_trim.Y;
					
					// Rebuilding the TRS from the trimmed bounds drops any rotation, so the node's
					// rotation and scale are applied only after this. The trim therefore works in
					// unrotated, unscaled units.
					m_lastDrawQuad = new TRS(bounds);
					
					m_lastDrawQuad.R = Rotation;
					// Scale multiplies per axis. A 24 by 24 quad at scale 2, 1 becomes 48 by 24.
					m_lastDrawQuad.S *= Scale;
					
					Vector2 origin = m_Sprite.Pivot;
					// Mirrors the pivot vertically when flipped, so a 0.5, 0 pivot becomes 0.5, 1
					// and the image stays anchored at the same spot.
					if(FlipV)	origin.Y = 1.0f - origin.Y;
					// Shifts the quad so its pivot point lies at the origin. Adding Position next
					// puts the pivot at the node position.
					m_lastDrawQuad.Centering(origin);
					m_lastDrawQuad.T = m_lastDrawQuad.T + Position;
					// Registers through the batch's private TRS overload with this sprite's own
					// colour and blend mode.
					Game.Instance.SpriteBatch.Register(m_SpriteID, m_lastDrawQuad, m_TileIndex2D, FlipU, FlipV, m_Colour, m_Blendmode);
				}
			}
			//##############################################################
			
			public bool Overlaps(FakeBatchSprite other)
			{
				// Both sides compare axis-aligned boxes of their last drawn quads, so a rotated
				// quad is tested by its enclosing box.
				return m_lastDrawQuad.Bounds2().Overlaps(other.m_lastDrawQuad.Bounds2());
			}
			//##############################################################
			public bool Overlaps(TRS other)
			{
				return m_lastDrawQuad.Bounds2().Overlaps(other.Bounds2());
			}
			//##############################################################
			
			public Vector2 CalcSizeInPixels()
			{
				// Uses the untrimmed tile quad, so the trim is not reflected in this size.
				TRS	quad = m_Sprite.Quad;
				quad.S *= Scale;
				return quad.S;
			}
			//=============================================================
			
			public static implicit operator FakeBatchSprite(SpriteBatchType spriteID)
			{
				// Lets an enum value be assigned where a FakeBatchSprite is expected. Each
				// conversion creates a new sprite with default settings.
				return new FakeBatchSprite(spriteID);
			}
			//=============================================================
			
			public static implicit operator SpriteBatchType(FakeBatchSprite fsprite)
			{
				return fsprite.SpriteID;
			}
			//=============================================================
			
			public void SetSpriteID(SpriteBatchType spriteID)
			{
				m_SpriteID = spriteID;
				// The SpriteTile is shared by every sprite of the same type and by the list
				// itself, so changes to it affect all of them.
				m_Sprite = Game.Instance.SpriteBatch.m_SpriteLists[(int)m_SpriteID].Sprite;
			}
			//=============================================================
			
			public SpriteBatchType SpriteID
			{
				get
				{
					return m_SpriteID;
				}
				set
				{
					// Setting the ID also swaps the shared tile that size, pivot and texture come
					// from.
					SetSpriteID(value);
				}
			}
			//=============================================================
			
			public Vector4 Color
			{
				get
				{
					return m_Colour;
				}
				set
				{
					// Sprites whose colours differ even slightly land in separate colour groups,
					// and each group is a separate draw call.
					m_Colour = value;
				}
			}
			//=============================================================
			public BlendMode BlendMode
			{
				get
				{
					return m_Blendmode;
				}
				set
				{
					m_Blendmode = value;
				}
			}
			//=============================================================
			
			public TextureInfo TextureInfo
			{
				get
				{
					return m_Sprite.TextureInfo;
				}
			}
			//=============================================================
			
			public Vector2i TileIndex2D
			{
				get
				{
					return m_TileIndex2D;
				}
				set
				{
					// Selects the column and row of the tile within the sheet that this sprite's
					// ID chose.
					m_TileIndex2D = value;
				}
			}
			
			public void CenterSprite()
			{
				// This acts on the shared tile, so it changes the pivot for every sprite of this
				// type. It also affects quads that the list's position overload places.
				m_Sprite.CenterSprite();
			}
		}
		//=============================================================
		
		
		
		
		public struct VertexData
	    {
	        public Vector2 position;
	        public Vector2 uv;
	        public Vector4 color;
	    };
		
	    //=============================================================
		
		public class SpriteList
	    {
			private Sce.PlayStation.HighLevel.GameEngine2D.SpriteTile	m_Sprite;
			public	Sce.PlayStation.HighLevel.GameEngine2D.SpriteTile	Sprite
			{
				get
				{
					return m_Sprite;
				}
			}
			
			/// <summary>
			/// One group per distinct colour, kept in order of first use. Groups are drawn in that
			/// order.
			/// </summary>
			private List<SpriteColorList> m_spriteColourList = new List<SpriteColorList>();
			
			//=================
			public SpriteList(string fname, int tilex, int tiley)
			{
				// Cuts the texture into a grid of tilex by tiley tiles.
				m_Sprite = Support.TiledSpriteFromFile(fname, tilex, tiley);
			}
			//=================
			
			public SpriteList(string fname, int tilex, int tiley, float pivotX, float pivotY)
			{
				m_Sprite = Support.TiledSpriteFromFile(fname, tilex, tiley);
				m_Sprite.Pivot = new Vector2(pivotX, pivotY);
			}
			//=================
			
			public void Register(Vector2 position, Vector2i tile, bool flip_u, bool flip_v, Vector4 color, BlendMode blendmode)
			{
				for (int i = 0; i < m_spriteColourList.Count; i++)
				{
					// Colours must match exactly. The blend mode passed in is used only when a new
					// group is created, so the group's first registration fixes its blend mode.
					if (m_spriteColourList[i].Colour == color)
					{
						m_spriteColourList[i].Register(position, tile, flip_u, flip_v);
						return;
					}
				}
				// If no group has this colour, a new one is appended and takes the item.
				m_spriteColourList.Add(new SpriteColorList(this, color, blendmode));
				m_spriteColourList[m_spriteColourList.Count - 1].Register(position, tile, flip_u, flip_v);
			}
			//=================
			
			public void Register(TRS quad, Vector2i tile, bool flip_u, bool flip_v, Vector4 color, BlendMode blendmode)
			{
				for (int i = 0; i < m_spriteColourList.Count; i++)
				{
					if (m_spriteColourList[i].Colour == color)
					{
						m_spriteColourList[i].Register(quad, tile, flip_u, flip_v);
						return;
					}
				}
				m_spriteColourList.Add(new SpriteColorList(this, color, blendmode));
				m_spriteColourList[m_spriteColourList.Count - 1].Register(quad, tile, flip_u, flip_v);
			}
			//=================
			
			public void DrawBatch()
			{
				// Draws the groups in creation order. Each group empties its items but stays in
				// the list until Clear.
				for (int i = 0; i < m_spriteColourList.Count; i++)
				{
					m_spriteColourList[i].Draw();
				}
			}
			//=================
			public void Clear()
			{
				m_spriteColourList.Clear();
			}
			//=================
			public class SpriteColorList
			{
				private SpriteList	m_parent;
				/// <summary>
				/// Applied to the whole group when it draws, so every item in a group shares this
				/// blend mode.
				/// </summary>
				public BlendMode	m_blendmode;
				public Vector4		m_colour;
				public struct SpriteItem
				{
					public TRS quad;
					public Vector2i tile;
					/// <summary>
					/// This field is not assigned by either Register overload.
					/// </summary>
					public Vector2 size;
					public bool flip_u, flip_v;
				};
				public List<SpriteItem> spItem = new List<SpriteItem>();
				//=============================
				
				public SpriteColorList(SpriteList parent, Vector4 colour, BlendMode blendmode)
				{
					m_parent = parent;
					m_colour = colour;
					m_blendmode = blendmode;
				}
				//=============================
				
				public Vector4 Colour
				{
					get { return m_colour; }
				}
				//=============================
				
				public void Draw()
				{
					// Empty groups are skipped entirely, with no blend or shader change and no
					// empty renderer pass.
					if(spItem.Count > 0)
					{
						Director.Instance.GL.SetBlendMode(m_blendmode);
						// The colour is set once on the shared shader for the pass, which is why
						// items are grouped by colour rather than coloured one by one.
						m_parent.Sprite.Shader.SetColor(ref m_colour);
						// Passing the item count sizes the renderer pass for this group.
						Director.Instance.SpriteRenderer.BeginSprites(m_parent.Sprite.TextureInfo, m_parent.Sprite.Shader, spItem.Count);
						for(int i = 0; i < spItem.Count; i++)
						{
							SpriteItem item = spItem[i];
							// Flip flags are set on the renderer before each AddSprite, so each
							// item can be flipped on its own.
							Director.Instance.SpriteRenderer.FlipV = item.flip_v;
							Director.Instance.SpriteRenderer.FlipU = item.flip_u;
							Director.Instance.SpriteRenderer.AddSprite(ref item.quad, item.tile);
						}
						Director.Instance.SpriteRenderer.EndSprites();
						// Items last for one draw only, so callers must register them again every
						// frame.
						spItem.Clear();
					}
				}
				//=============================
				
				public void Register(Vector2 position, Vector2i tile, bool flip_u, bool flip_v)
				{
					TRS	quad = m_parent.Sprite.Quad;
					// Centres the tile-sized quad on the list's current pivot, then moves it by
					// position. No rotation or scale is applied.
					quad.Centering(m_parent.m_Sprite.Pivot);
					quad.T = quad.T + position;
					spItem.Add(new SpriteItem(){quad = quad, tile = tile, flip_u = flip_u, flip_v = flip_v});
				}
				//=============================
				
				public void Register(TRS quad, Vector2i tile, bool flip_u, bool flip_v)
				{
					// Stores the quad exactly as given, already transformed by the caller.
					spItem.Add(new SpriteItem(){quad = quad, tile = tile, flip_u = flip_u, flip_v = flip_v});
				}
			}
	    }
	}
}
