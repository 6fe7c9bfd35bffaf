// The scenes and prefabs of the game as the host holds them (the engine's scene and prefab files are not kept here).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Loading", Loading);
			Engine.DefinePrefab("DialogWindow", DialogWindow);
		}
	}
}
