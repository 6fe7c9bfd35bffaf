// Stand-in for the Unity engine's Sprite: a rectangle of a texture.
namespace UnityEngine
{
	public class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			return sprite;
		}
	}
}
