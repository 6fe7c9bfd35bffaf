/*
 * Drifts a UI element around its starting anchored position every frame, along a cosine/sine path
 * or by Perlin noise. Only autoStart sets it going.
 */
using UnityEngine;

public class UIFloatAnimator : MonoBehaviour {

	public	bool					autoStart;
	public	bool					usePerlinNoise;
	private bool					isStarted;
	
	private	RectTransform			rectTransform;
	private	Vector3					initPosition;
	
	public	float					rangeY;
	public	float					speedY = 1f;
	public	float					rangeX;
	public	float					speedX = 1f;

	private	float					currentX;
	private	float					currentY;
	
	void Awake () 
	{
		PrepareAnimation();
	}
	
	public void PrepareAnimation()
	{
		rectTransform = GetComponent<RectTransform>();
		initPosition = rectTransform.anchoredPosition;
	}

	void Start () 
	{
		if (autoStart) 
		{
			isStarted = true;
		}
	}
	
	void Update () 
	{
		if (isStarted)
		{
			float x, y;

			if (usePerlinNoise) 
			{
				// Perlin noise returns values mostly between 0 and 1, so this offset stays on the
				// positive side of the start, reaching up to about rangeX and rangeY.
				x = initPosition.x + Mathf.PerlinNoise((initPosition.x + Time.time) * speedX, 0) * rangeX;
				y = initPosition.y + Mathf.PerlinNoise(0, (initPosition.y + Time.time) * speedY) * rangeY;
			}
			else 
			{
				// The phase advances in radians per frame, so speed depends on frame rate: speedX
				// 0.1 at 60 fps completes a cycle about every 63 frames, roughly 1.05 s.
				currentX += speedX;
				currentY += speedY;

				x = initPosition.x + rangeX * Mathf.Cos(currentX);
				y = initPosition.y + rangeY * Mathf.Sin(currentY);
			}

			rectTransform.anchoredPosition = new Vector2(x, y);
		}
	}
}
