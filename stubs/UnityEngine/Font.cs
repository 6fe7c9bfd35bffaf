// Stand-in for the Unity engine's Font asset: a named font that Text components refer to.
namespace UnityEngine
{
	public class Font : Object
	{
		public Font()
		{
		}

		public Font(string name)
		{
			this.name = name;
		}
	}
}
