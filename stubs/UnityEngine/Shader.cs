// Stand-in for the Unity engine's Shader: a named shader and the global shader values (kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}

		public static void SetGlobalFloat(string name, float value) { s_GlobalFloats[name] = value; }
	}
}
