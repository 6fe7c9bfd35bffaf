// Scenes "Geolocation" (the menu of the parts found by GPS and QR code), "QRCodeReader" and "SelfieZone" (the glider selfie with the device camera).
using System.Linq;
using Torroto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		static void Geolocation()
		{
			Add<EventSystem>("EventSystem", null);
			GameObject canvas = UI("GeolocationCanvas");
			canvas.AddComponent<Canvas>();
			UIMainMenu menu = canvas.AddComponent<UIMainMenu>();
			// With a null target, Button adds no persistent listener, so both buttons start with
			// no inspector wiring.
			menu.buttonGeolocation = Button("GeolocationButton", canvas.transform, null, null);
			menu.buttonQRCode = Button("QRCodeButton", canvas.transform, null, null);
		}

		// Nothing of the game's scripts lives in the code reader's scene.
		static void QRCodeReader()
		{
		}

		// Nothing in the game loads this scene by name; it is reached by the host's `load SelfieZone`.
		static void SelfieZone()
		{
			GameObject cameraObject = Go("Main Camera");
			// The tag is what lets Camera.main find this camera.
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<TouchInput>();
			Add<EventSystem>("EventSystem", null);

			GameObject zoneObject = Go("SelfieZone");
			ExampleSelfieZone zone = zoneObject.AddComponent<ExampleSelfieZone>();
			zoneObject.AddComponent<ScreenshotService>();
			zone.planeObject = Go("CameraPlane");
			zone.planeObject.AddComponent<MeshRenderer>();
			zone.trolley = Go("Trolley");
			zone.gachaPrefab = HostPrefab("GachaCanvas");
			// Each reward pairs a loaded resource with an amount. The cast means each path must
			// load a GameObject or nothing; any other asset type throws.
			zone.rewards = new[] { ("OtherImages/gold", 50), ("OtherImages/scrap", 10), ("OtherImages/energy", 5) }
				.Select(r => new Reward { item = (GameObject)Resources.Load(r.Item1), value = r.Item2 }).ToArray();

			GameObject canvasObject = UI("SelfieCanvas");
			Transform canvas = canvasObject.transform;
			zone.canvas = canvasObject.AddComponent<Canvas>();
			zone.imageGlider = Image("GliderImage", canvas);
			zone.coverInfo = UI("CoverInfo", canvas);
			zone.buttonBack = Button("BackButton", canvas, zone, "ClosePanel");
			zone.buttonTakeScreenshot = Button("TakePhotoButton", canvas, zone, "StartMakingPhoto");
			zone.shareOnFacebook = Button("ShareFacebookButton", canvas, zone, "ShareOnFacebook");
			// These two share buttons are wired to the zone but kept in no field.
			Button("ShareTwitterButton", canvas, zone, "ShareOnTwitter");
			Button("ShareWhatsAppButton", canvas, zone, "ShareOnWhatsApp");
			// The photo frame, logo and blink start inactive.
			zone.photoFrame = UI("PhotoFrame", canvas, false);
			zone.photo = Image("Photo", zone.photoFrame.transform);
			zone.buttonClosePhotoFrame = Button("CloseButton", zone.photoFrame.transform, zone, "ClosePhotoFrame");
			zone.vLogo = Image("Logo", canvas, false);
			GameObject blink = Image("WhiteBlink", canvas, false).gameObject;
			blink.AddComponent<CanvasGroup>();
			zone.whiteBlink = blink.AddComponent<UIAlphaAnimator>();
			// The blink fades from alpha 1 over 0.3 seconds, playing forward.
			zone.whiteBlink.valueFrom = 1;
			zone.whiteBlink.timeInSeconds = 0.3f;
			zone.whiteBlink.isReverse = false;
			// Fill runs last, so only zone fields still empty at this point get placeholder
			// children of the zone object. The canvas is a separate root and is not walked.
			Fill(zoneObject);
		}
	}
}
