// Stand-in for the Unity engine's Scene: the loaded scene's name, build index and root objects.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly int m_Index;

		internal Scene(int index) { m_Index = index; }

		public string name { get { return Runtime.SceneName(m_Index); } }
		public int buildIndex { get { return m_Index; } }

		public GameObject[] GetRootGameObjects()
		{
			return m_Index == Runtime.ActiveScene ? Runtime.SceneRoots() : new GameObject[0];
		}
	}
}
