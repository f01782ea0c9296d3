using Sce.PlayStation.HighLevel.GameEngine2D;

namespace Shooter
{
	/// <summary>
	/// A scene that the game keeps and shows again, rather than one built for a single showing.
	/// </summary>
	public class NoCleanupScene : Scene
	{
	}
}
