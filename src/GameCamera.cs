/*
 * Drives the gameplay camera, which follows a glider and can hand the view to an animated cutscene
 * camera. OnInitCamera must run before the first FixedUpdate because each physics step reads the
 * glider. Input callbacks track drags, pinches and shakes in fields. Intro and outro cutscenes
 * disable the main camera until OnFinishIntro or OnRestartLevel turns it back on. After
 * StartFinishAnimation, once the glider reports the finish, the camera eases toward a target
 * transform instead of following.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	private Vector2 dragPosition;
	private Vector2 dtDrag;

	private bool isDragging;

	private bool isfingerDown;

	private float rotationX;

	private float rotationY;

	private float pinchDiff;

	private float fovFactor;

	private float diagonalFactor;

	private float[] screenFactor;

	private float shakingDuration;

	private float shakingScale;

	private Camera mainCamera;

	private Camera cutsceneCamera;

	private GliderBaseController glider;

	private float currentTime;

	private Vector3 initPosition;

	private Transform finishAnimationPosition;

	private float finishAnimationTime = 5f;

	private void Awake()
	{
		this.mainCamera = Camera.main;
		// Layers 0, 1, 2, 5 and 8 get the far clip distance read before it is raised to 7000; a
		// zero entry makes Unity use the camera's own far plane for that layer.
		this.mainCamera.layerCullDistances = new float[]
		{
			this.mainCamera.farClipPlane,
			this.mainCamera.farClipPlane,
			this.mainCamera.farClipPlane,
			0f,
			0f,
			this.mainCamera.farClipPlane,
			0f,
			0f,
			this.mainCamera.farClipPlane,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f,
			0f
		};
		this.mainCamera.nearClipPlane = 0.3f;
		this.mainCamera.farClipPlane = 7000f;
		UnityEngine.Input.multiTouchEnabled = true;
		base.GetComponent<TouchInput>().SetSecondTouchStopsDragging(false);
		this.isfingerDown = false;
	}
	private void Start()
	{
		this.screenFactor = new float[2];
		// Ratios to an 800×600 reference screen. For example, an 800×600 screen has a diagonal of
		// 1000, so diagonalFactor is 1.
		this.screenFactor[0] = 800f / Screen.width;
		this.screenFactor[1] = 600f / Screen.height;
		this.diagonalFactor = 1000f / Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
		this.rotationX = base.transform.eulerAngles.x;
		this.dragPosition = Vector2.zero;
		this.dtDrag = Vector2.zero;
		this.fovFactor = 0f;
	}
	public void OnInitCamera(GliderBaseController gliderController)
	{
		this.glider = gliderController;
		base.transform.position = this.glider.GetGliderCameraPivotPosition();
		base.transform.rotation = Quaternion.LookRotation(this.glider.GetGliderLookPoint() - base.transform.position);
	}
	public void OnCameraButtonDown(Vector2 inputPosition)
	{
		this.dragPosition = inputPosition;
		this.dtDrag = Vector2.zero;
		this.isfingerDown = true;
	}
	public void OnCameraButtonDrag(Vector2 inputPosition)
	{
		this.dtDrag = inputPosition - this.dragPosition;
		// A drag starts only once the finger has moved more than √500 (about 22 pixels) since it
		// went down. After that, dragPosition follows each event, so dtDrag becomes the movement
		// since the previous event.
		if (this.dtDrag.sqrMagnitude > 500f && this.isfingerDown && !this.isDragging)
		{
			this.isDragging = true;
			this.dtDrag = Vector2.zero;
		}
		if (this.isDragging)
		{
			this.dragPosition = inputPosition;
		}
	}
	public void OnCameraButtonUp(Vector2 inputPosition)
	{
		this.isDragging = false;
		this.isfingerDown = false;
	}
	public void OnPinchChanged(float diff)
	{
		// Halved and normalised by screen diagonal, so the same physical pinch gives similar
		// values at any resolution.
		this.pinchDiff = diff * this.diagonalFactor * 0.5f;
	}
	public void OnShake(float duration, float scale)
	{
		float newShakingScale = scale * 800f;
		// A weaker shake replaces the current one only when less than 0.1 remains of its duration.
		// For example, scale 0.5 becomes 400 and overrides a running 300.
		if (newShakingScale >= this.shakingScale || this.shakingDuration < 0.1f)
		{
			this.shakingDuration = duration;
			this.shakingScale = scale * 800f;
		}
	}
	public void OnRestartLevel()
	{
		// Stops any outro coroutine and a pending intro finish before restoring the main camera
		// and zeroing the rotation.
		base.StopAllCoroutines();
		base.CancelInvoke("OnFinishIntro");
		this.cutsceneCamera.enabled = false;
		this.mainCamera.enabled = true;
		base.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		this.rotationX = base.transform.eulerAngles.x;
		this.dragPosition = Vector2.zero;
		this.dtDrag = Vector2.zero;
	}
	public float StartIntro(string godName)
	{
		this.mainCamera.enabled = false;
		this.cutsceneCamera.enabled = true;
		Animator cameraAnimator = this.cutsceneCamera.GetComponent<Animator>();
		// Picks variant 0, 1 or 2. If no clip carries the state's name, the length stays 0 and
		// OnFinishIntro is invoked at once.
		int animIndex = UnityEngine.Random.Range(0, 3);
		string stateNameToPlay = "CutsceneCameraIntro" + godName + animIndex.ToString();
		cameraAnimator.Play(stateNameToPlay);
		float result = 0f;
		AnimationClip[] animationClips = cameraAnimator.runtimeAnimatorController.animationClips;
		for (int i = 0; i < animationClips.Length; i++)
		{
			AnimationClip animationClip = animationClips[i];
			if (animationClip.name == stateNameToPlay)
			{
				result = animationClip.length;
				break;
			}
		}
		base.Invoke("OnFinishIntro", result);
		return result;
	}
	public void OnFinishIntro()
	{
		base.CancelInvoke("OnFinishIntro");
		this.cutsceneCamera.enabled = false;
		this.mainCamera.enabled = true;
		this.cutsceneCamera.GetComponent<Animator>().Play("Idle");
	}
	public bool IsCutscenePlaying()
	{
		return this.cutsceneCamera.enabled;
	}
	/// <summary>
	/// Loops until stopped from outside, for example by StopAllCoroutines in OnRestartLevel.
	/// Whenever a variant passes its end, the next one is the current index plus 0 or 1, modulo 3,
	/// so 2 can become 0.
	/// </summary>
	public IEnumerator StartOutro(string godName)
	{
		this.mainCamera.enabled = false;
		this.cutsceneCamera.enabled = true;
		Animator cameraAnimator = this.cutsceneCamera.GetComponent<Animator>();
		string stateNameToPlay = "CutsceneCameraOutro" + godName;
		int animIndex = UnityEngine.Random.Range(0, 3);
		cameraAnimator.Play(stateNameToPlay + animIndex.ToString());
		while (true)
		{
			if (cameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
			{
				animIndex = (animIndex + UnityEngine.Random.Range(0, 2)) % 3;
				cameraAnimator.Play(stateNameToPlay + animIndex.ToString());
				// The extra frame lets the new state begin before normalizedTime is checked again.
				yield return null;
			}
			yield return null;
		}
	}
	private void Update()
	{
		if (Input.GetAxis("Mouse ScrollWheel") != 0f)
		{
			// The mouse wheel feeds the same zoom value as pinching, with the opposite sign and 25
			// units per wheel step.
			this.pinchDiff -= Input.GetAxis("Mouse ScrollWheel") * 25f;
		}
	}
	private void LateUpdate()
	{
	}
	private void FixedUpdate()
	{
		if (!this.glider.GetFinishReached())
		{
			// The follow rate is at least 8 per second and grows with speed: speed 40 gives max(8,
			// 10) = 10.
			base.transform.position = Vector3.Lerp(base.transform.position, this.glider.GetGliderCameraPivotPosition(), Mathf.Max(8f, this.glider.GetCurrentSpeedF() * 0.25f) * Time.deltaTime);
		}
		else
		{
			this.currentTime += Time.deltaTime;
			if (this.currentTime > this.finishAnimationTime)
			{
				this.currentTime = this.finishAnimationTime;
			}
			float progress = this.currentTime / this.finishAnimationTime;
			// A smoothstep ease, so the move starts and ends slowly. For example, 0.25 becomes
			// 0.15625, 0.5 stays 0.5 and 1 stays 1.
			progress = progress * progress * (3f - 2f * progress);
			base.transform.position = Vector3.Lerp(this.initPosition, this.finishAnimationPosition.transform.position, progress);
		}
		// The camera turns toward the glider's look point on every branch, including the finish
		// move.
		base.transform.rotation = Quaternion.Slerp(base.transform.rotation, Quaternion.LookRotation(this.glider.GetGliderLookPoint() - base.transform.position), 4f * Time.deltaTime);
	}
	public void StartFinishAnimation(Transform transform, float time)
	{
		// The start position is captured here, so this must be called before the glider reaches
		// the finish, or that branch lerps from a stale position and a null target.
		this.initPosition = base.transform.position;
		this.currentTime = 0f;
		this.finishAnimationTime = time;
		this.finishAnimationPosition = transform;
	}
}
