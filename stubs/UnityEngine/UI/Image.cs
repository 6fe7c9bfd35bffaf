// Stand-in for the Unity engine's UI Image: keeps its sprite, fill amount and aspect flag; draws nothing.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public Sprite sprite;
		public bool preserveAspect;

		float m_FillAmount = 1f;

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}
}
