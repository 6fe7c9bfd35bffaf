// Stand-in for the Unity engine's Graphic: the base of the drawn UI elements (keeps their colour).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}
}
