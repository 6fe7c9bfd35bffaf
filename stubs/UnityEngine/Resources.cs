// Stand-in for the Unity engine's Resources: the prefabs and assets the host put on record, or a TextAsset read
// from the resources directory.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Runtime.Load(path, null); }
		public static Object Load(string path, Type systemTypeInstance) { return Runtime.Load(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Runtime.Load(path, typeof(T)); }
	}
}
