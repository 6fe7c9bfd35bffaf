// Stand-in for the Unity engine's UI Text: keeps its string, font and size; draws nothing.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
	}
}
