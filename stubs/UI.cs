// Stand-in for the handheld's UI toolkit: only the loading bar that the game shows. UISystem.Render
// adds a visible ProgressBar's progress to the frame's line as `progress:P`.
using System.Collections.Generic;
using Sce.PlayStation.Core.Graphics;

namespace Sce.PlayStation.HighLevel.UI
{
	public enum ProgressBarStyle
	{
		Normal,
	}

	public enum Anchors
	{
		None,
		Height,
	}

	public class Widget
	{
		internal readonly List<Widget> Children = new List<Widget>();

		public bool Visible { get; set; } = true;

		public void AddChildLast(Widget child)
		{
			Children.Add(child);
		}

		public void RemoveChild(Widget child)
		{
			Children.Remove(child);
		}
	}

	public class ProgressBar : Widget
	{
		public ProgressBarStyle Style { get; set; }
		public Anchors Anchors { get; set; }
		public float Progress { get; set; }
		public float X { get; private set; }
		public float Y { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }

		public void SetPosition(float x, float y)
		{
			X = x;
			Y = y;
		}

		public void SetSize(float width, float height)
		{
			Width = width;
			Height = height;
		}
	}

	public class Scene
	{
		public Widget RootWidget { get; } = new Widget();
	}

	public static class UISystem
	{
		private static GraphicsContext s_context;
		private static Scene s_scene;

		public static void Initialize(GraphicsContext context)
		{
			s_context = context;
		}

		public static void SetScene(Scene scene)
		{
			s_scene = scene;
		}

		/// <summary>
		/// Only the root's direct children are visited and only progress bars print, whereas the
		/// real toolkit renders the whole widget tree.
		/// </summary>
		public static void Render()
		{
			foreach (Widget widget in s_scene.RootWidget.Children)
			{
				ProgressBar bar = widget as ProgressBar;
				if (bar != null && bar.Visible)
					s_context.Drawn.Add("progress:" + bar.Progress.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
			}
		}
	}
}
