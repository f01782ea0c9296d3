// Stand-in for the handheld's 2D engine base types: transforms, bounds, textures and a sprite
// renderer that records each quad drawn into the frame's line instead of drawing it.
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	public enum BlendMode
	{
		None,
		Additive,
	}

	public static class Math
	{
		public static float Linear(float t) { return t; }
	}

	public struct Bounds2
	{
		public Vector2 Min, Max;

		public Bounds2(Vector2 min, Vector2 max) { Min = min; Max = max; }

		public bool Overlaps(Bounds2 other)
		{
			return Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y;
		}
	}

	/// <summary>A quad: corner T, unit rotation R (the X axis) and size S.</summary>
	public struct TRS
	{
		public Vector2 T, R, S;

		public TRS(Bounds2 bounds)
		{
			T = bounds.Min;
			R = new Vector2(1, 0);
			S = bounds.Max - bounds.Min;
		}

		private Vector2 XAxis { get { return R * S.X; } }
		private Vector2 YAxis { get { return new Vector2(-R.Y, R.X) * S.Y; } }

		public Bounds2 Bounds2()
		{
			Vector2 a = T, b = T + XAxis, c = T + YAxis, d = T + XAxis + YAxis;
			return new Bounds2(
				new Vector2(System.Math.Min(System.Math.Min(a.X, b.X), System.Math.Min(c.X, d.X)), System.Math.Min(System.Math.Min(a.Y, b.Y), System.Math.Min(c.Y, d.Y))),
				new Vector2(System.Math.Max(System.Math.Max(a.X, b.X), System.Math.Max(c.X, d.X)), System.Math.Max(System.Math.Max(a.Y, b.Y), System.Math.Max(c.Y, d.Y))));
		}

		/// <summary>Moves the quad so that the point at the given fraction of it lies on the origin.</summary>
		public void Centering(Vector2 normalized_pos)
		{
			T = -(XAxis * normalized_pos.X + YAxis * normalized_pos.Y);
		}
	}

	public class TextureInfo
	{
		public Texture2D Texture { get; }
		public Vector2i NumTiles { get; }
		/// <summary>The texture's size over the tile counts.</summary>
		public Vector2 TileSizeInPixelsf { get; }

		public TextureInfo(Texture2D texture, Vector2i num_tiles)
		{
			Texture = texture;
			NumTiles = num_tiles;
			TileSizeInPixelsf = new Vector2((float)texture.Width / num_tiles.X, (float)texture.Height / num_tiles.Y);
		}
	}

	public class Camera2D
	{
		public float Height { get; private set; }
		public Vector2 Center { get; private set; }

		public void SetViewFromHeightAndCenter(float height, Vector2 center)
		{
			Height = height;
			Center = center;
		}
	}

	/// <summary>Holds the blend mode; the stand-in blends nothing.</summary>
	public class GL
	{
		public BlendMode BlendMode { get; private set; }

		public void SetBlendMode(BlendMode mode)
		{
			BlendMode = mode;
		}
	}

	/// <summary>Holds the tint; the stand-in colours nothing.</summary>
	public class SpriteShader
	{
		public Vector4 Color;

		public void SetColor(ref Vector4 color)
		{
			Color = color;
		}
	}

	/// <summary>
	/// Records each quad as `File.png[tileX,tileY]@x,y`: the quad's corner in whole pixels, mapped
	/// through the node being drawn. A `v` or `u` after the tile marks a vertical or horizontal flip.
	/// </summary>
	public class SpriteRenderer
	{
		private readonly GraphicsContext m_context;
		private TextureInfo m_texture;
		internal Node DrawingNode;

		public bool FlipU { get; set; }
		public bool FlipV { get; set; }

		internal SpriteRenderer(GraphicsContext context)
		{
			m_context = context;
		}

		public void BeginSprites(TextureInfo texture_info, SpriteShader shader, int num_sprites)
		{
			m_texture = texture_info;
		}

		public void AddSprite(ref TRS quad, Vector2i tile_index)
		{
			Vector2 corner = DrawingNode == null ? quad.T : DrawingNode.ToWorld(quad.T);
			m_context.Drawn.Add(Path.GetFileName(m_texture.Texture.FileName) + "[" + tile_index.X + "," + tile_index.Y + "]"
				+ (FlipV ? "v" : "") + (FlipU ? "u" : "") + "@" + (int)System.Math.Round(corner.X) + "," + (int)System.Math.Round(corner.Y));
		}

		public void EndSprites()
		{
			m_texture = null;
		}
	}
}
