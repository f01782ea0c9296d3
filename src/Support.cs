using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Audio;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Shooter
{
	/// <summary>
	/// Shared helpers: sprite loading with a texture cache, colours, random numbers, sound and
	/// particle effects.
	/// </summary>
	public static class Support
	{
		private static Dictionary<string, Texture2D> m_textureCache = new Dictionary<string, Texture2D>();
		
		/// <summary>
		/// A sprite showing one tile of a sheet of x by y tiles. Each file is loaded once; every load
		/// ticks the loading bar.
		/// </summary>
		public static SpriteTile TiledSpriteFromFile(string filename, int x, int y)
		{
			Texture2D texture;
			if (!m_textureCache.TryGetValue(filename, out texture))
			{
				texture = new Texture2D(filename, false);
				m_textureCache[filename] = texture;
				AppMain.LoadingProgressTick();
			}
			
			SpriteTile sprite = new SpriteTile(new TextureInfo(texture, new Vector2i(x, y)));
			sprite.Quad = new TRS(new Bounds2(new Vector2(0, 0), sprite.TextureInfo.TileSizeInPixelsf));
			return sprite;
		}
		
		public static void DumpTextureCacheInfo()
		{
			Console.WriteLine("texture cache: " + m_textureCache.Count + " textures");
			foreach (KeyValuePair<string, Texture2D> entry in m_textureCache)
				Console.WriteLine("  " + entry.Key + " " + entry.Value.Width + "x" + entry.Value.Height);
		}
		
		/// <summary>
		/// A colour from 0..255 components.
		/// </summary>
		public static Vector4 Color(float r, float g, float b, float a)
		{
			return new Vector4(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
		}
		
		/// <summary>
		/// A number in [0, 1).
		/// </summary>
		public static float NextFloat(this System.Random random)
		{
			return (float)random.NextDouble();
		}
		
		/// <summary>
		/// Plays the sounds under /Application, one player per sound.
		/// </summary>
		public class SoundSystem
		{
			public static readonly SoundSystem Instance = new SoundSystem();
			
			private Dictionary<string, SoundPlayer> m_players = new Dictionary<string, SoundPlayer>();
			private float m_volume = 1.0f;
			
			public void Play(string name, bool loop)
			{
				Play(name, 1.0f, loop);
			}
			
			public void Play(string name, float volume, bool loop)
			{
				SoundPlayer player;
				if (!m_players.TryGetValue(name, out player))
				{
					player = new Sound("/Application" + name).CreatePlayer();
					m_players[name] = player;
				}
				player.Volume = volume * m_volume;
				player.Loop = loop;
				player.Play();
			}
			
			public void Stop(string name)
			{
				SoundPlayer player;
				if (m_players.TryGetValue(name, out player))
					player.Stop();
			}
			
			public void setvol(float volume)
			{
				m_volume = volume;
				foreach (SoundPlayer player in m_players.Values)
					player.Volume = volume;
			}
		}
		
		/// <summary>
		/// Particles that spread out, fade and die. They advance each time the manager is drawn,
		/// and are drawn through the sprite batch.
		/// </summary>
		public class ParticleEffectsManager : Node
		{
			private class Particle
			{
				public Vector2 Position;
				public Vector2 Velocity;
				public Vector4 Colour;
				public int Life;
			}
			
			private const int LIFE_DRAWS = 60;
			private List<Particle> m_particles = new List<Particle>();
			
			public ParticleEffectsManager()
			{
				AdHocDraw += DrawParticles;
			}
			
			/// <summary>
			/// Starts count particles at position, each moving at velocity plus up to spread*scale
			/// pixels a draw in a random direction, and fading out over 60 draws.
			/// </summary>
			public void AddParticlesBurst(int count, Vector2 position, Vector2 velocity, Vector4 colour, float spread, float scale)
			{
				for (int i = 0; i < count; i++)
				{
					Particle particle = new Particle();
					particle.Position = position;
					float angle = Game.Instance.Random.NextFloat() * 2.0f * FMath.PI;
					particle.Velocity = velocity + Vector2.Rotation(angle) * (spread * scale * Game.Instance.Random.NextFloat());
					particle.Colour = colour;
					particle.Life = LIFE_DRAWS;
					m_particles.Add(particle);
				}
			}
			
			public void DrawParticles()
			{
				if (StarField.Instance.isPaused() != 0)
					return;
				
				for (int i = 0; i < m_particles.Count; i++)
				{
					Particle particle = m_particles[i];
					if (--particle.Life <= 0)
					{
						// Swap-remove, then visit the moved particle in this slot.
						m_particles[i] = m_particles[m_particles.Count - 1];
						m_particles.RemoveAt(m_particles.Count - 1);
						i--;
						continue;
					}
					particle.Position += particle.Velocity;
					Vector4 colour = particle.Colour;
					colour.W *= (float)particle.Life / LIFE_DRAWS;
					Game.Instance.SpriteBatch.Register(SpriteBatchType.particle_dot, particle.Position, new Vector2i(0, 0), false, false, colour, BlendMode.Additive);
				}
			}
		}
		
		public class StarEffectsManager : Node
		{
		}
	}
}
