// Stand-in for the handheld's graphics: nothing reaches a screen. Each SwapBuffers prints one line,
// `frame N:` and then every quad drawn in that frame, in draw order.
using System;
using System.Collections.Generic;
using System.IO;

namespace Sce.PlayStation.Core.Graphics
{
	public class GraphicsContext
	{
		private int m_frame;
		internal readonly List<string> Drawn = new List<string>();

		public void SwapBuffers()
		{
			m_frame++;
			Console.WriteLine("frame " + m_frame + ":" + (Drawn.Count > 0 ? " " + string.Join(" ", Drawn) : ""));
			Drawn.Clear();
		}
	}

	public class Texture2D
	{
		public readonly string FileName;
		public readonly int Width, Height;

		/// <summary>Reads the size from the PNG header; /Application/ is the folder beside the program.</summary>
		public Texture2D(string filename, bool mipmap)
		{
			FileName = filename;
			string path = filename.StartsWith("/Application/") ? Path.Combine(AppContext.BaseDirectory, filename.Substring(1)) : filename;
			byte[] head = new byte[24];
			using (FileStream stream = File.OpenRead(path))
				stream.ReadExactly(head, 0, head.Length);
			Width = (head[16] << 24) | (head[17] << 16) | (head[18] << 8) | head[19];
			Height = (head[20] << 24) | (head[21] << 16) | (head[22] << 8) | head[23];
		}
	}

	/// <summary>A compiled shader; the stand-in draws nothing, so it only keeps the name.</summary>
	public class ShaderProgram
	{
		public readonly string FileName;

		public ShaderProgram(string filename)
		{
			FileName = filename;
		}
	}
}
