using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace Shooter
{
	/// <summary>
	/// The player's bullets: a fixed pool whose first ActiveBullets entries are live, moved and
	/// drawn from the node's AdHocDraw.
	/// </summary>
	public class defaultexplosion : Node
	{
		public class Bullet
		{
			public SpriteBatch.FakeBatchSprite Sprite { get; set; }
			public int type;
			public float velocityY;
		}
		
		private static defaultexplosion instance;
		public static defaultexplosion Instance
		{
			get
			{
				if (instance == null)
					instance = new defaultexplosion();
				return instance;
			}
		}
		
		public List<Bullet> defaultBulletS;
		public int ActiveBullets;
		
		private int max_bullets { get { return 32; } }
		private const float BULLET_SPEED = 12.0f;
		
		private defaultexplosion()
		{
			defaultBulletS = new List<Bullet>();
			for (int i = 0; i < max_bullets; i++)
				defaultBulletS.Add(new Bullet());
			
			ActiveBullets = 0;
			AdHocDraw += DrawAdditive;
		}
		
		public void defaultexplosionInit()
		{
			ActiveBullets = 0;
		}
		
		/// <summary>
		/// Starts a bullet of type 1, 2 or 3 at x, y, moving up when topBottom is 0 (the ship at the
		/// bottom) and down when it is 1.
		/// </summary>
		public void FireBullet(float x, float y, int topBottom, int type)
		{
			// A full pool drops the shot.
			if (ActiveBullets >= defaultBulletS.Count)
				return;
			
			Bullet bullet = defaultBulletS[ActiveBullets];
			switch (type)
			{
			case 2:
				bullet.Sprite = SpriteBatchType.Bullet2;
				break;
			case 3:
				bullet.Sprite = SpriteBatchType.Bullet3;
				break;
			default:
				bullet.Sprite = SpriteBatchType.Bullet;
				break;
			}
			bullet.type = type;
			bullet.Sprite.Position = new Vector2(x, y);
			bullet.Sprite.FlipV = topBottom == 1;
			bullet.velocityY = topBottom == 1 ? -BULLET_SPEED : BULLET_SPEED;
			++ActiveBullets;
		}
		
		/// <summary>
		/// Swap-remove: the last live bullet takes slot i.
		/// </summary>
		public void RemoveBullet(int i)
		{
			Bullet bullet = defaultBulletS[i];
			defaultBulletS[i] = defaultBulletS[ActiveBullets - 1];
			defaultBulletS[ActiveBullets - 1] = bullet;
			--ActiveBullets;
		}
		
		public void DrawAdditive()
		{
			for (int i = 0; i < ActiveBullets; i++)
			{
				Bullet bullet = defaultBulletS[i];
				
				if (StarField.Instance.isPaused() == 0)
				{
					Vector2 position = bullet.Sprite.Position;
					bullet.Sprite.Position = new Vector2(position.X, position.Y + bullet.velocityY);
					
					// Off the screen, the bullet leaves the pool.
					if (bullet.Sprite.Position.Y > GlobalSettings.ScreenSize.Y || bullet.Sprite.Position.Y < 0.0f)
					{
						RemoveBullet(i);
						--i;
						continue;
					}
				}
				bullet.Sprite.BatchDraw();
			}
		}
	}
}
