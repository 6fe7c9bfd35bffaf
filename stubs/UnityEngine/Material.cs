// Stand-in for the Unity engine's Material: shader, main texture and colour values (kept, nothing drawn).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
	}
}
