/*
 * Wires the main menu's buttons to scene loads and, each time the menu is enabled, initializes
 * profiles and logs every acquired part code from the GPS and QR collections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UIMainMenu : MonoBehaviour
{
	public Button buttonGeolocation;
	public Button buttonQRCode;

	private void Awake()
	{
		// Listeners are added once in Awake, so re-enabling the menu never stacks duplicate scene
		// loads.
		buttonGeolocation.onClick.AddListener(delegate { SceneManager.LoadScene("Geolocation");	});
		buttonQRCode.onClick.AddListener(delegate { SceneManager.LoadScene("QRCodeReader"); });
	}

	private void OnEnable()
	{
		print("MainMenu was enabled");

		ProfilesManager.Initialize();

		List<string> acquiredPartsGPS = ProfilesManager.Profile.PartsGPS.PullAcquiredParts();

		foreach(string partCodeName in acquiredPartsGPS)
		{
			print("gps codeName" + partCodeName);
		}

		List<string> acquiredPartsQR = ProfilesManager.Profile.PartsQRCode.PullAcquiredParts();

		foreach (string partCodeName in acquiredPartsQR)
		{
			print("qr codeName" + partCodeName);
		}

	}
}
