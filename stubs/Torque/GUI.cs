// Stands in for Torque X 2D (GarageGames.Torque.GUI): the controls hold what is set on them; nothing is drawn, so
// the canvas keeps no content.
using GarageGames.Torque.T2D;

namespace GarageGames.Torque.GUI
{
	public class GUIStyle
	{
	}

	public class GUIControl
	{
		public string Name { get; set; }
		public GUIStyle Style { get; set; }
	}

	public class GUISceneview : GUIControl
	{
		public T2DSceneCamera Camera { get; set; }
	}

	public class GUICanvas
	{
		public static GUICanvas Instance { get; internal set; } = new GUICanvas();

		public void SetContentControl(GUIControl control)
		{
		}
	}
}
