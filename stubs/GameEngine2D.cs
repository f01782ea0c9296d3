// Stand-in for the handheld's 2D game engine: the node tree, scenes, the director and the
// scheduler, with only the members that the game calls. Drawing records quads (see Base.cs).
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	public delegate void DDraw();
	public delegate void DSchedule(float dt);
	public delegate float DTween(float t);

	public class Node
	{
		private readonly List<Node> m_children = new List<Node>();
		private readonly List<int> m_orders = new List<int>();
		private Node m_parent;

		public Vector2 Position { get; set; }
		/// <summary>A unit vector.</summary>
		public Vector2 Rotation { get; set; } = new Vector2(1, 0);
		public Vector2 Scale { get; set; } = new Vector2(1, 1);
		public bool Visible { get; set; } = true;

		/// <summary>Runs when the node is drawn, after its own drawing.</summary>
		public event DDraw AdHocDraw;

		public void AddChild(Node child)
		{
			AddChild(child, 0);
		}

		/// <summary>Children with a higher order draw later; equal orders draw in the order added.</summary>
		public void AddChild(Node child, int order)
		{
			if (child.m_parent != null)
				child.m_parent.RemoveChild(child, false);
			int index = m_orders.FindLastIndex(o => o <= order) + 1;
			m_children.Insert(index, child);
			m_orders.Insert(index, order);
			child.m_parent = this;
		}

		/// <summary>A node that is not a child is no error.</summary>
		public void RemoveChild(Node child, bool do_cleanup)
		{
			int index = m_children.IndexOf(child);
			if (index < 0)
				return;
			m_children.RemoveAt(index);
			m_orders.RemoveAt(index);
			child.m_parent = null;
		}

		public void Rotate(float angle)
		{
			Rotation = Vector2.Rotation(angle).Rotate(Rotation);
		}

		/// <summary>A point of this node's space in the scene's space.</summary>
		internal Vector2 ToWorld(Vector2 point)
		{
			Vector2 p = Position + (point * Scale).Rotate(Rotation);
			return m_parent == null ? p : m_parent.ToWorld(p);
		}

		public virtual void Draw()
		{
		}

		internal void DrawTree(SpriteRenderer renderer)
		{
			if (!Visible)
				return;
			renderer.DrawingNode = this;
			Draw();
			if (AdHocDraw != null)
				AdHocDraw();
			foreach (Node child in m_children.ToArray())
				child.DrawTree(renderer);
		}
	}

	public class Scene : Node
	{
		public Camera2D Camera { get; } = new Camera2D();
	}

	/// <summary>Current for its Duration: its PreviousScene shows for the first half, its next scene after.</summary>
	public class TransitionSolidFade : Scene
	{
		public Scene PreviousScene { get; set; }
		public Scene NextScene { get; }
		public float Duration { get; set; }
		public DTween Tween { get; set; }
		internal float Time;

		public TransitionSolidFade(Scene next_scene)
		{
			NextScene = next_scene;
		}
	}

	public class Label : Node
	{
	}

	public class SpriteTile : Node
	{
		public TextureInfo TextureInfo { get; set; }
		/// <summary>The quad drawn, in the node's space.</summary>
		public TRS Quad;
		public Vector2i TileIndex2D;
		public Vector4 Color = new Vector4(1, 1, 1, 1);
		public bool FlipU, FlipV;
		public BlendMode BlendMode;
		/// <summary>The point of the tile that its position places, from (0, 0) to (1, 1).</summary>
		public Vector2 Pivot;
		public SpriteShader Shader = new SpriteShader();

		public SpriteTile(TextureInfo texture_info)
		{
			TextureInfo = texture_info;
		}

		public void CenterSprite()
		{
			Pivot = new Vector2(0.5f, 0.5f);
			Quad.Centering(Pivot);
		}

		public override void Draw()
		{
			SpriteRenderer renderer = Director.Instance.SpriteRenderer;
			renderer.BeginSprites(TextureInfo, Shader, 1);
			renderer.FlipU = FlipU;
			renderer.FlipV = FlipV;
			renderer.AddSprite(ref Quad, TileIndex2D);
			renderer.EndSprites();
		}
	}

	public class Scheduler
	{
		public static Scheduler Instance { get; internal set; }

		private readonly List<KeyValuePair<Node, DSchedule>> m_entries = new List<KeyValuePair<Node, DSchedule>>();

		public void Schedule(Node target, DSchedule func)
		{
			m_entries.Add(new KeyValuePair<Node, DSchedule>(target, func));
		}

		public void Unschedule(Node target, DSchedule func)
		{
			m_entries.RemoveAll(e => e.Key == target && e.Value == func);
		}

		internal void Update(float dt)
		{
			foreach (KeyValuePair<Node, DSchedule> entry in m_entries.ToArray())
				entry.Value(dt);
		}
	}

	public class Director
	{
		public static Director Instance { get; private set; }

		public GL GL { get; } = new GL();
		public SpriteRenderer SpriteRenderer { get; }
		public Scene CurrentScene { get; private set; }
		private bool m_paused;

		private Director(GraphicsContext context)
		{
			SpriteRenderer = new SpriteRenderer(context);
		}

		/// <summary>A new director with a new scheduler.</summary>
		public static void Initialize(uint width, uint height, GraphicsContext context)
		{
			Instance = new Director(context);
			Scheduler.Instance = new Scheduler();
		}

		public void RunWithScene(Scene scene, bool manual_loop)
		{
			CurrentScene = scene;
		}

		public void ReplaceScene(Scene scene)
		{
			CurrentScene = scene;
		}

		/// <summary>Advances a fixed 1/60 s: a running fade, then what is scheduled. Nothing while paused.</summary>
		public void Update()
		{
			if (m_paused)
				return;
			const float dt = 1.0f / 60.0f;
			TransitionSolidFade fade = CurrentScene as TransitionSolidFade;
			if (fade != null && (fade.Time += dt) >= fade.Duration)
				CurrentScene = fade.NextScene;
			Scheduler.Instance.Update(dt);
		}

		public void Render()
		{
			Scene scene = CurrentScene;
			TransitionSolidFade fade = scene as TransitionSolidFade;
			if (fade != null)
				scene = fade.Time < fade.Duration / 2 ? fade.PreviousScene : fade.NextScene;
			if (scene != null)
				scene.DrawTree(SpriteRenderer);
		}

		public void PostSwap()
		{
		}

		public void Pause()
		{
			m_paused = true;
		}

		public void Resume()
		{
			m_paused = false;
		}
	}
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Animator
{
	// Imported by the game but none of it is used: the namespace only has to exist.
	internal static class Placeholder { }
}

namespace Sce.PlayStation.HighLevel.GameEngine2D.Particle
{
	internal static class Placeholder { }
}
