/*
 * Keeps the player's save state. A singleton that is created on first access and survives scene
 * loads reads one global game-data file and a numbered run of glider-build files from the
 * persistent data path, then serves and changes them in memory. Writing serializes an object with
 * BinaryFormatter and encrypts the bytes with AES in CBC mode. The key is derived from an ID
 * stored per device in PlayerPrefs, so Init must set keyBytes before Encrypt or Decrypt can work.
 * Glider builds go to disk as soon as SaveGliderBuild is called; changes to gameData reach disk
 * only when SaveGameData runs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Torroto;

/// <summary>
/// Being a MonoBehaviour lets it survive scene loads and run the deferred-save coroutine. Get it
/// through instance, because only that path calls Init.
/// </summary>
public class SaveGameController : MonoBehaviour {
	/// <summary>
	/// Null until the first access to instance, and set back to null by CleanupSaves so that the
	/// next access rebuilds everything from disk.
	/// </summary>
	static SaveGameController _instance;

	// Key used to encrypt and decrypt data.
	static readonly string SaltKey = "SALT_KEY_PLACEHOLDER";
	// Initialisation Vector value
	static readonly string VIKey = "IV_PLACEHOLDER16";
	// Password from which the 256-bit AES key is derived.
	static string PasswordHash = "";
	/// <summary>
	/// The 32-byte AES key, written once by Init. Encrypt and Decrypt read it, so calling those
	/// statics before instance has been touched passes a null key.
	/// </summary>
	static byte[] keyBytes;

	// Dictionary containing localGlider objects
	Dictionary<int, SerializableGliderBuild> gliderBuilds;
	// Object containing global game data
	SerializableGameData gameData;

	/// <summary>
	/// Counts per part code name, kept only in memory. Init replaces it with an empty dictionary,
	/// so it is never restored from a save.
	/// </summary>
	public Dictionary<string, int> partsUsedOnGlider;

	public static SaveGameController instance { get {
			if(_instance == null) {
				_instance = new GameObject("SaveGameController").AddComponent<SaveGameController>();
				// _instance is assigned before Init runs, so the calls to instance made during
				// Init return this same object instead of creating another one.
				_instance.Init();
			}
			return _instance; 
		} 
	}

	private void Init() {
		DontDestroyOnLoad(_instance.gameObject);

		// The password joins a fixed prefix to the device ID. A different ID gives a different
		// key, and files written under the old key then no longer decrypt to valid data.
		PasswordHash = "PASSWORD_PREFIX" + GetUniqueID();
		// PBKDF2 through Rfc2898DeriveBytes, with SaltKey's ASCII bytes as the salt. Taking 32
		// bytes gives a 256-bit key. This must come before LoadGameData, which decrypts with
		// keyBytes.
		keyBytes = new Rfc2898DeriveBytes(PasswordHash, Encoding.ASCII.GetBytes(SaltKey)).GetBytes(32);

		// Returns null only when the file is missing. A file that exists but is unreadable throws
		// out of Init rather than falling back to new data.
		gameData = LoadGameData();
		if(gameData == null) {
			// jesli nie ma pliku zapisu to tworzy nowy obiekt zapisu
			gameData = new SerializableGameData();
			// Runs only on a fresh start with no gameData file. It resets the UI and progress
			// preferences but leaves the device ID key alone, so the encryption key stays the
			// same.
			CleanPreferences();
		}

		gliderBuilds = new Dictionary<int, SerializableGliderBuild>();
		SerializableGliderBuild gliderBuild = null;
		int index = 0;
		// wczytuje kolejno pliki localGlider0, localGlider1... itd
		do {
			gliderBuild = LoadGliderBuild(index);

			if(gliderBuild != null) { // jesli istnieje plik to dodaje do dictionaru gliderBuilds
				gliderBuilds.Add(index, gliderBuild);
			}

			index++;
		} while(gliderBuild != null); // konczy na pierwszym brakujacym pliku

		// jesli nie ma zdefiniowanych glidresow na koniec petli, zaklada ze gra uruchiona pierwszy raz
		if(gliderBuilds.Count == 0) {
			// Runs only when no glider file was found. It creates glider 0 before
			// BuildAbsentGliders adds the other cockpits after it.
			BuildTutorialGlider();
		}

		// Appends an empty build for each configured cockpit that has none yet, taking the next
		// free index each time.
		BuildAbsentGliders();

		partsUsedOnGlider = new Dictionary<string, int>();
	}

	/// <summary>
	/// Returns the stored ID if there is one. Otherwise it takes the device identifier, or 10
	/// random characters if the device has no usable identifier or it is shorter than 5 characters,
	/// and saves the result so later runs derive the same key.
	/// </summary>
	public static string GetUniqueID() {
		string txtUniqueIdentifier = PlayerPrefs.GetString("ProjectV.TorrotoID", "none");
		if(txtUniqueIdentifier.CompareTo("none") == 0) {
			txtUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
			if(txtUniqueIdentifier == SystemInfo.unsupportedIdentifier || txtUniqueIdentifier.Length < 5) {
				txtUniqueIdentifier = StringHelper.GetRandomString(10);
			}
			PlayerPrefs.SetString("ProjectV.TorrotoID", txtUniqueIdentifier);
			PlayerPrefs.Save();
		}
		return txtUniqueIdentifier;
	}

	public static void CleanupSaves() {
		// Expects an existing instance and uses its GameObject without a null check. The device ID
		// in PlayerPrefs is not removed, so a rebuilt instance derives the same key.
		GameObject.Destroy (_instance.gameObject);
		_instance = null;
		if(File.Exists(Application.persistentDataPath + "/gameData.dat")) {
			File.Delete(Application.persistentDataPath + "/gameData.dat");
		}
		// Stops at the first missing index, the same rule the load loop in Init uses.
		for(int i = 0; File.Exists(Application.persistentDataPath + "/localGlider" + i + ".dat"); i++) {
			File.Delete(Application.persistentDataPath + "/localGlider" + i + ".dat");
		}
	}

	// clean player preferences
	private void CleanPreferences() {
		PlayerPrefs.SetString("ProjectV.CountryCompleted", string.Empty);
		PlayerPrefs.SetInt("ProjectV.CountryUnlocked", 0);
		PlayerPrefs.SetString("ProjectV.OpenShopWindow", string.Empty);
		PlayerPrefs.SetInt("ProjectV.OpenAdvantureClub", 0);
		PlayerPrefs.SetString("ProjectV.SelectedCountry", string.Empty);
		PlayerPrefs.DeleteKey("ProjectV.CurrentSelectedPartCodeName");
		PlayerPrefs.SetInt("ProjectV.CurrentSelectedCategory", 0);
	}

	public void BuildTutorialGlider() {
		// Clears the current build with an empty layout and no cockpit, then fills slot 0 of six
		// groups with the starter parts.
		CurrentGliderBuild.instance.OnSetCurrentBuild(new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), null);
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.FrontLeftWings, 0, "BW.SlipperBad");
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.FrontRightWings, 0, "BW.SlipperBad");
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.BackLeftWings,  0, "SW.Slipper");
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.BackRightWings, 0, "SW.Slipper");
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.BackStabilizers, 0, "S.Slipper");
		CurrentGliderBuild.instance.OnSetGliderPart(GliderSlotGroup.Boosters, 0, "speedBoost");
		// Saves before UnlockNewCockpit, because that method searches gliderBuilds for the cockpit
		// to set the last active index. With the build saved at 0, the index becomes 0.
		instance.SaveGliderBuild(0, CurrentGliderBuild.instance.OnGetCurrentBuild(), "C.Slipper");
		instance.UnlockNewCockpit("C.Slipper");
	}

	private void BuildAbsentGliders() {
		// Each configured cockpit is compared with every stored build.
		List<string> availableCockpits = XMLGameConfigReader.GetCockpits();//->lista dostepnych gliderów
		for(int i = 0; i < availableCockpits.Count; i++) {
			bool isBuildFound = false;
			// Looks builds up by position 0 to Count-1, which works only while the keys stay
			// contiguous from 0. Count grows as builds are saved inside this loop, so cockpits
			// added earlier in the loop are also found. For example, with C.Slipper at 0 and a
			// config listing C.Slipper and C.Eagle, C.Eagle is saved at index 1.
			for(int j = 0; j < gliderBuilds.Count; j++) {
				if(gliderBuilds[j].GetCockpit().CompareTo(availableCockpits[i]) == 0) {
					isBuildFound = true;
					break;
				}
			}
			if(!isBuildFound) {
				instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), availableCockpits[i]);
			}
		}

	}

	/// <summary>
	/// Zapisuje glider z³o¿ony przez gracza. Jesli w pliku gliderNumber istne te¿ zapisany zostanie kokpit. Wywo³aæ t¹ funkcjê po dodaniu czêsci do glidera
	/// </summary>
	public void SaveGliderBuild(int gliderNumber, Dictionary<GliderSlotGroup, Dictionary<int, string>> newBuild, string newCockpit = null ) {
		// Overwrites localGlider{gliderNumber}.dat with the new build and then updates the cache.
		// Any exception is caught and ignored. If the failure happens before the cache update,
		// gliderBuilds keeps its old entry for that number.
		BinaryFormatter bf = new BinaryFormatter ();
		try {
			using(FileStream fs = File.Create (Application.persistentDataPath + "/localGlider" + gliderNumber + ".dat")) {
				SerializableGliderBuild localGlider = new SerializableGliderBuild();
				localGlider.SetBuild(newBuild);

				//jesli nie zmieniajmi kokpitu, pobiera go ze starego gliders build
				if(newCockpit != null) {
					// Otherwise the cockpit is taken from the cached build at this number. If
					// there is none, C.Slipper is used, so every saved build has a cockpit.
					localGlider.SetCockpit(newCockpit); 
				}else {
					if(gliderBuilds.ContainsKey(gliderNumber))
						localGlider.SetCockpit(gliderBuilds[gliderNumber].GetCockpit());
					else
						localGlider.SetCockpit("C.Slipper");
				}
				
				// The same pipeline as Save: serialize into memory, encrypt, then write the
				// ciphertext to the file created above.
				MemoryStream destream = new MemoryStream();
				bf.Serialize(destream, localGlider);
				MemoryStream enstream = new MemoryStream(Encrypt(destream.GetBuffer()));
				enstream.WriteTo(fs);

				// Updates the cache only after the encrypted bytes are written, and adds the entry
				// when gliderNumber is new, which is how appending at GetGlidersCount grows the
				// set.
				if(gliderBuilds.ContainsKey(gliderNumber)) {
					gliderBuilds[gliderNumber] = localGlider;
				}else {
					gliderBuilds.Add(gliderNumber, localGlider);
				}
			}
		}catch(Exception) {
			
		}
	}

	///<summary>
	/// Ladowanie konfiguracji glidera z pliku
	/// </summary>
	public SerializableGliderBuild LoadGliderBuild(int gliderNumber) {
		// Returns null only when the file is missing; Init's load loop relies on this to find the
		// end. A corrupt or wrongly keyed file throws from Decrypt or Deserialize instead.
		if (File.Exists(Application.persistentDataPath + "/localGlider" + gliderNumber + ".dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream fs = File.Open(Application.persistentDataPath + "/localGlider" + gliderNumber + ".dat", FileMode.Open)) {
				// deszyfrowania i odszyfrowanie
				byte[] buffer = new byte[fs.Length];
				// Reads the whole file into one buffer sized from the stream length, then decrypts
				// it all at once.
				fs.Read(buffer, 0, buffer.Length);
				MemoryStream destream = new MemoryStream(Decrypt(buffer));
				return (SerializableGliderBuild)bf.Deserialize (destream);
			}
		}
		return null;
	}

	/// <summary>
	/// The normal path waits until the end of the frame, after that frame's changes have been made.
	/// The disable path writes at once, because Unity stops coroutines on an object that is being
	/// deactivated.
	/// </summary>
	public void SaveGameData(bool isEngagedByDisable = false) {
		if(isEngagedByDisable) // Czy save wywoalny z metody OnDisable
			Save();
		else
			StartCoroutine(SaveAfterEndOfFrame());
	}

	IEnumerator SaveAfterEndOfFrame() {
		yield return new WaitForEndOfFrame();
		// Each call to SaveGameData in a frame starts its own coroutine, so several writes can
		// happen at the end of that frame, each one writing the whole current gameData.
		Save();
	}

	/// <summary>
	/// Writes all of gameData to gameData.dat, replacing the previous file. Exceptions are caught
	/// and ignored, like in SaveGliderBuild.
	/// </summary>
	private void Save() {
		Debug.Log("---------zapisuje ogolne savy ------------");
		BinaryFormatter bf = new BinaryFormatter ();
		try {
			using(FileStream fs = File.Create (Application.persistentDataPath + "/gameData.dat")) {
				MemoryStream destream = new MemoryStream();
				bf.Serialize(destream, gameData);
				//szyfrowania
				MemoryStream enstream = new MemoryStream(Encrypt(destream.GetBuffer()));
				enstream.WriteTo(fs);
			}
		}catch(Exception) {
			
		}
	}

	/// <summary>
	/// Mirrors LoadGliderBuild: null when the file is missing, an exception when its contents
	/// cannot be decrypted or deserialized.
	/// </summary>
	public SerializableGameData LoadGameData() {
		if (File.Exists(Application.persistentDataPath + "/gameData.dat")) {
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream fs = File.Open(Application.persistentDataPath + "/gameData.dat", FileMode.Open)) {
				// deszyfrowania i odszyfrowanie
				byte[] buffer = new byte[fs.Length];
				fs.Read(buffer, 0, buffer.Length);
				MemoryStream destream = new MemoryStream(Decrypt(buffer));
				return (SerializableGameData)bf.Deserialize (destream);
			}
		}
		return null;
	}

	/// <summary>
	/// wczytuje odpowiedni glider
	/// </summary>
	public Dictionary<GliderSlotGroup, Dictionary<int, string>> GetGliderBuild(int gliderNumber) {
		// Returns null for a number with no build; CreateNewGlider passes this result straight to
		// CurrentGliderBuild.
		if(gliderBuilds.ContainsKey(gliderNumber)) {
			return gliderBuilds[gliderNumber].GetBuild();
		}
		return null;
	}
	public string GetGliderCockpit(int gliderNumber) {
		if(gliderBuilds.ContainsKey(gliderNumber)) {
			return gliderBuilds[gliderNumber].GetCockpit();
		}
		return null;
	}
	/// <summary>
	/// Because the keys run 0 to Count-1, this is also the next free glider number;
	/// BuildAbsentGliders and RefillCockpits use it that way.
	/// </summary>
	public int GetGlidersCount() {
		return gliderBuilds.Count;
	}

	// zapisuje date ostatniego zalogowania do gry.
	public void SetLastPlayedDateTime(DateTime date) {
		gameData.lastPlayedDateTime = date;
	}
	//pobiera date ostatniego zalogowania gry
	public DateTime GetLastPlayedDateTime() {
		return gameData.lastPlayedDateTime;
	}

	public void SaveGoldValue(long newValue) {
		gameData.goldValue = newValue;
	}
	public long GetGoldValue() {
		return gameData.goldValue;
	}

	/// <summary>
	/// Only adds while energy is below the maximum, then limits the sum to the range 0 to
	/// maxEnergy. For example, 8 plus 5 with a maximum of 10 gives 10; energy already at or above
	/// the maximum stays as it is. A negative amount cannot push it below 0.
	/// </summary>
	public void AddAccumulatedEnergyValue(long accumulatedEnergy) {
		if(gameData.energyValue < gameData.maxEnergy) {
			gameData.energyValue = (long)Mathf.Clamp(gameData.energyValue + accumulatedEnergy, 0f, gameData.maxEnergy);
		}
	}
	public void SaveEnergyValue(long newValue) {
		// No limit is applied here, unlike AddAccumulatedEnergyValue, so energy can be set above
		// maxEnergy.
		gameData.energyValue = newValue;
	}
	public long GetEnergyValue() {
		return gameData.energyValue;
	}
	public void SaveMaxEnergyValue(long newValue) {
		gameData.maxEnergy = newValue;
	}
	public long GetMaxEnergyValue() {
		return gameData.maxEnergy;
	}

	public void SaveScrapValue(long newValue) {
		gameData.scrapValue = newValue;
	}
	public long GetScrapValue () {
		return gameData.scrapValue;
	}

	public void IncrementTotalDistanceFlown(long newValue) {
		gameData.totalDistanceFlown = gameData.totalDistanceFlown + newValue;
	}

	public long GetTotalDistanceFlown() {
		return gameData.totalDistanceFlown;
	}

	public Dictionary<string, EquipmentPart> GetEquipment() {
		return gameData.equipment;
	}
	public void AddPartToEquipment(string partCodeName, int count) {
		gameData.AddPartsToEquipment(partCodeName, count, 0, 0);
	}
	public bool RemovePartFromEquipment(string partCodeName, int count) {
		return gameData.RemovePartsFromEquipment(partCodeName, count);
	}
	public bool IsPartInEquipment(string partCodeName) {
		return gameData.IsPartInEquipment(partCodeName);
	}
	public bool IsPartUnlockedInEquipment(string partCodeName) {
		return gameData.IsPartUnlockedInEquipment(partCodeName);
	}
	public void AddPartUsedOnGlider(string partCodeName, int count) {
		// Creates the entry the first time a part is counted and adds to it after that.
		if(partsUsedOnGlider.ContainsKey(partCodeName)) {
			partsUsedOnGlider[partCodeName] = partsUsedOnGlider[partCodeName] + count;
		}else {
			partsUsedOnGlider.Add(partCodeName, count);
		}
	}
	public bool RemovePartUsedOnGlider(string partCodeName, int removeCount = 1) {
		// Subtracts only if the stored count covers the request. For example, a count of 2 with a
		// request of 3 returns false and leaves 2. A count that reaches 0 keeps its entry.
		if(partsUsedOnGlider.ContainsKey(partCodeName) && partsUsedOnGlider[partCodeName] >= removeCount) {
			partsUsedOnGlider[partCodeName] = partsUsedOnGlider[partCodeName] - removeCount;
			return true;
		}
		return false;
	}

	public void CleanAfterTutorial() {
		PlayerPrefs.DeleteKey("ProjectV.CurrentSelectedPartCodeName");
		// Also schedules a save of gameData through SetMainTutorialFinished.
		SetMainTutorialFinished();
	}

	// wyszukuje odpowiednia ceche glidera, odblokowuje odpowiedni glider
	public void UnlockNewCockpit(string cockpitName) {
		// Sets the last active index to each glider whose cockpit matches, so with duplicates the
		// highest matching index wins. Nothing is written to disk here.
		for(int i = 0; i < gliderBuilds.Count; i++) {
			if(gliderBuilds[i].GetCockpit().CompareTo(cockpitName) == 0) {
				instance.OnSetLastActiveGliderIndex(i);
			}
		}
		// Lists the cockpit only once, however many times it is unlocked.
		if(!gameData.unlockedCockpits.Contains(cockpitName)) {
			gameData.unlockedCockpits.Add(cockpitName);
		}
	}

	public bool IsCockpitUnlocked(string cockpitName) {
		return gameData.unlockedCockpits.Contains(cockpitName);
	}

	public void CreateNewGlider(int index, string cockpit, List<Reward> parts) {
		// Read before UnlockNewCockpit changes it, so the editor can be put back on this glider at
		// the end.
		int lastGliderIndex = instance.GetLastActiveGliderIndex();
		// Saves an empty build first so the glider exists in gliderBuilds. UnlockNewCockpit and
		// the reload on the next lines depend on finding it there.
		instance.SaveGliderBuild(index, new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), cockpit);
		instance.UnlockNewCockpit(cockpit);

		CurrentGliderBuild.instance.OnSetCurrentBuild(instance.GetGliderBuild(index), instance.GetGliderCockpit(index) );

		// For glider 0, up to 10 of each starter part are taken out of equipment. The boolean
		// result is ignored, so a smaller stock does not stop the rest of the method.
		if(index == 0){ // jeœli pierwszy glider to wyrzuca starter slipper
			instance.RemovePartFromEquipment("BW.Slipper", 10);
			instance.RemovePartFromEquipment("SW.Slipper", 10);
			instance.RemovePartFromEquipment("S.Slipper", 10);
		}

		// Slot layout comes from the cockpit now loaded in CurrentGliderBuild, so it matches the
		// new glider.
		GliderSlots[] currentSlots = CurrentGliderBuild.instance.OnGetGliderCockpitReference(false).GetComponent<GliderCockpit>().gliderSlots;
		foreach(Reward reward in parts) {
			// The reward goes into equipment first, so each part mounted below takes its single
			// unit from this grant.
			instance.AddPartToEquipment(reward.item.name, reward.value);
			// The name tests are substring tests checked in this order, BW., SW., S., then Boost,
			// and the first match decides the slot family. A name matching none of them is only
			// added to equipment.
			if( reward.item.name.Contains("BW.") ) { // jeœli skrzyd³o wewnêtrzne
				foreach(GliderSlots slots in currentSlots) {
					if(slots.slotGroup == GliderSlotGroup.FrontLeftWings || slots.slotGroup == GliderSlotGroup.FrontRightWings) {	 // jeœli skrzyd³o wewnêtrzne
						for(int i = 0; i < slots.slots.Length; i++) { // policz ile jest slotów na skrzyd³a wewnêtrzne
							// Mounts only while the current build has no entry for this slot
							// group, so a group that already holds parts is left untouched.
							if(!CurrentGliderBuild.instance.currentBuild.ContainsKey(slots.slotGroup)) { //jeœli brak jest czci, zabuduj skrzyd³o
								CurrentGliderBuild.instance.OnSetGliderPart(slots.slotGroup, i, reward.item.name);
								instance.RemovePartFromEquipment(reward.item.name, 1);
							}
						}
					}
				}
			}else if( reward.item.name.Contains("SW.") ) { // jeœli skrzyd³o zewnetrzne
				foreach(GliderSlots slots in currentSlots) {
					if(slots.slotGroup == GliderSlotGroup.BackLeftWings || slots.slotGroup == GliderSlotGroup.BackRightWings) {	 // jeœli skrzyd³o zewnêtrzne
						for(int i = 0; i < slots.slots.Length; i++) { // policz ile jest slotów na skrzyd³a zewnêtrzne
							if(!CurrentGliderBuild.instance.currentBuild.ContainsKey(slots.slotGroup)) { //jeœli brak jest czci, zabuduj skrzyd³o
								CurrentGliderBuild.instance.OnSetGliderPart(slots.slotGroup, i, reward.item.name);
								instance.RemovePartFromEquipment(reward.item.name, 1);
							}
						}
					}
				}
			}else if( reward.item.name.Contains("S.") ) { //jeœli ogon
				foreach(GliderSlots slots in currentSlots) {
					if(slots.slotGroup == GliderSlotGroup.BackStabilizers) {	 // jeœli jest slot na ogon
						for(int i = 0; i < slots.slots.Length; i++) { // policz ile jest slotów na ogon
							if(!CurrentGliderBuild.instance.currentBuild.ContainsKey(slots.slotGroup)) { //jeœli brak jest czci, zabuduj ogon
								CurrentGliderBuild.instance.OnSetGliderPart(slots.slotGroup, i, reward.item.name);
								instance.RemovePartFromEquipment(reward.item.name, 1);
							}
						}
					}
				}
			}else if( reward.item.name.Contains("Boost") ) { // jeœli booster
				// A booster is placed at most once per reward. Into a new group it goes in the
				// first slot; in an existing group it goes in the first slot whose part reference
				// is null.
				bool isBoosterPlaced = false;
				foreach(GliderSlots slots in currentSlots) {
					if(slots.slotGroup == GliderSlotGroup.Boosters) {	 
						for(int i = 0; i < slots.slots.Length; i++) { // policz ile jest slotów na boostery
							if(!isBoosterPlaced) {
								if(!CurrentGliderBuild.instance.currentBuild.ContainsKey(slots.slotGroup)) { //jeœli brak jest czci, zabuduj booster
									CurrentGliderBuild.instance.OnSetGliderPart(slots.slotGroup, i, reward.item.name);
									instance.RemovePartFromEquipment(reward.item.name, 1);
									isBoosterPlaced = true;
								}else { // jeœli jest boster jakiœ znalezio
									if(CurrentGliderBuild.instance.OnGetGliderPartReference(slots.slotGroup, i) == null) { // jeœli nie ma u¿ytego boostera to nie dodaje ale ustawia
										CurrentGliderBuild.instance.OnSetGliderPart(slots.slotGroup, i, reward.item.name);
										instance.RemovePartFromEquipment(reward.item.name, 1);
										isBoosterPlaced = true;
									}
								}
							}
						}
					}
				}
			}
		}

		// Saves what the auto-mounting produced, together with the cockpit currently loaded in the
		// editor, under the new index.
		instance.SaveGliderBuild(index, CurrentGliderBuild.instance.OnGetCurrentBuild(), CurrentGliderBuild.instance.OnGetCurrentCockpit());

		// The stored last active index points at the new glider, while the editor state is put
		// back to the glider that was active when the method started.
		instance.OnSetLastActiveGliderIndex(index);
		//po skonczeniu update posluguj sie ostatnia sesja gliders
		CurrentGliderBuild.instance.OnSetCurrentBuild(instance.GetGliderBuild(lastGliderIndex), instance.GetGliderCockpit(lastGliderIndex) );
	}

	public void RefillEquipment() {
		Debug.Log("uzupelniam ekwipunek-------------------------------------------------------------");
		Dictionary<string, string> allParts = XMLGliderReader.GetAllParts();
		// Adds 10 of every part listed in the XML part table, whatever is already held.
		foreach(string key in allParts.Keys) {
			gameData.AddPartsToEquipment(key, 10, 0, 0);
		}		
	}

	public void RefillCurrency() {
		// Adds fixed amounts directly; energy is not limited by maxEnergy on this path.
		SaveGoldValue(GetGoldValue() + 5000);
		SaveEnergyValue(GetEnergyValue() + 10);
		SaveScrapValue(GetScrapValue() + 20);
	}

	public void UnlockAllLevels() {
		string[] countryArray = XMLGameConfigReader.GetCountryList();
		foreach(string country in countryArray) {
			SaveCountryCompleted(country, true);
			// Marks chapters 0, 1 and 2 complete in each configured country. The completion flag
			// ends up saved to disk because SetMainTutorialFinished schedules a save.
			for(int i = 0; i < 3; i++) {
				SaveChapterComplete (country, i, true);
			}
		}
		SetMainTutorialFinished ();
	}

	public void RefillCockpits() {
		// Each call appends at the current count, so the nine cockpits land on consecutive new
		// indexes. Existing builds with the same cockpit are not checked, and none of these
		// cockpits is unlocked here.
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Eagle");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Barrel");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Dragonfly");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Grommet");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Ribbon");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Flourish");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Volatus");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Falcon");
		instance.SaveGliderBuild(instance.GetGlidersCount(), new Dictionary<GliderSlotGroup, Dictionary<int, string>>(), "C.Butterfly");
	}

	public EquipmentPart GetEquipmentPart(string partCodeName) {
		if(gameData.equipment.ContainsKey(partCodeName)) {
			return gameData.equipment[partCodeName];
		}
		return null;
	}

	public void OnSetLastActiveGliderIndex(int gliderIndex) {
		gameData.lastActiveGliderIndex = gliderIndex;
	}

	public int GetLastActiveGliderIndex() {
		return gameData.lastActiveGliderIndex;
	}

	public void SaveChapterComplete(string country, int chapterNumber, bool complete = true) {
		// Country and chapter records are created on demand, so any country name or chapter number
		// can be passed without setup.
		if(!gameData.countries.ContainsKey(country)) {
			gameData.countries.Add(country, new CountrySave());
		}
		if(!gameData.countries[country].chapters.ContainsKey(chapterNumber)) {
			gameData.countries[country].chapters.Add(chapterNumber, new ChapterSave());
		}
		gameData.countries[country].chapters[chapterNumber].complete = complete;
	}
	public bool GetChapterComplete(string country, int chapterNumber) {
		// Even a read creates missing records, so querying adds entries to gameData that are
		// written to disk at the next save.
		if(!gameData.countries.ContainsKey(country)) {
			gameData.countries.Add(country, new CountrySave());
		}
		if(!gameData.countries[country].chapters.ContainsKey(chapterNumber)) {
			gameData.countries[country].chapters.Add(chapterNumber, new ChapterSave());
		}
		return gameData.countries[country].chapters[chapterNumber].complete;
	}

	public void SaveChallengeResult(string country, int chapterNumber, string challengeCode, int newResult) {
		if(!gameData.countries.ContainsKey(country)) {
			gameData.countries.Add(country, new CountrySave());
		}
		if(!gameData.countries[country].chapters.ContainsKey(chapterNumber)) { // dodaje nowy chapter, jesli jest premierowy
			gameData.countries[country].chapters.Add(chapterNumber, new ChapterSave());
		}
		// Keeps the best score. With a stored 120, a new 90 leaves 120 and a new 150 replaces it.
		if(!gameData.countries[country].chapters[chapterNumber].challenges.ContainsKey(challengeCode)) {
			gameData.countries[country].chapters[chapterNumber].challenges.Add(challengeCode, newResult);
		}else { // jesli taki challenge juz istnieje w save game update score
			int oldResult = gameData.countries[country].chapters[chapterNumber].challenges[challengeCode];
			if(newResult > oldResult) {
				gameData.countries[country].chapters[chapterNumber].challenges[challengeCode] = newResult;
			}
		}
	}

	public int GetChallengeResult(string country, int chapterNumber, string challengeCode) {
		// Does not create records, unlike GetChapterComplete. It returns -1 when the country,
		// chapter or challenge is missing.
		if(gameData.countries.ContainsKey(country) && gameData.countries[country].chapters.ContainsKey(chapterNumber) && gameData.countries[country].chapters[chapterNumber].challenges.ContainsKey(challengeCode)) {
			return gameData.countries[country].chapters[chapterNumber].challenges[challengeCode];
		}
		return -1;
	}

	public bool IsCountryCompleted(string countryName) {
		if(gameData.countries.ContainsKey(countryName)) {
			return gameData.countries[countryName].isCountryCompleted;
		}
		// An unknown country is added as not completed before false is returned, so this read also
		// changes gameData.
		gameData.countries.Add(countryName, new CountrySave());
		return false;
	}

	public void SaveCountryCompleted(string countryName, bool complete = true) {
		if(!gameData.countries.ContainsKey(countryName)) {
			gameData.countries.Add(countryName, new CountrySave());
		}
		gameData.countries[countryName].isCountryCompleted = complete;
	}

	public bool IsTutorialFinished(string tutorialCodeName) {
		if(gameData.tutorialFinished.ContainsKey(tutorialCodeName)) {
			return gameData.tutorialFinished[tutorialCodeName];
		}
		// Unknown tutorials are recorded as false, which adds an entry on the first query.
		gameData.tutorialFinished.Add(tutorialCodeName, false);
		return false;
	}

	public void SetTutorialFinished(string tutorialCodeName) {
		if(gameData.tutorialFinished.ContainsKey(tutorialCodeName)) {
			gameData.tutorialFinished[tutorialCodeName] = true;
		}else {
			gameData.tutorialFinished.Add(tutorialCodeName, true);
		}
	}

	public void SetMainTutorialFinished() {
		gameData.isMainTutorialFinished = true;
		// One of the few setters that schedules a disk write itself; most setters here change
		// memory only.
		SaveGameData();
	}

	public bool IsMainTutorialFinished() {
		return gameData.isMainTutorialFinished;
	}

	public void SetBlueprintCollected() {
		gameData.isBlueprintCollected = true;
		// Saves at once, while the SetBlueprintCollected overload that takes an ID only changes
		// the dictionary.
		SaveGameData();
	}

	public bool IsBlueprintCollected() {
		return gameData.isBlueprintCollected;
	}

	public void SetGameCharacter(GameCharacter character) {
		gameData.selectedGameCharacter = character;
	}

	public GameCharacter GetSelectedGameCharacter() {
		return gameData.selectedGameCharacter;
	}

	/*
	 * Secret pickups.
	 */
	public bool IsSecretPickupCollected(string secretId) {
		if(gameData.secretPickupsCollected.ContainsKey(secretId)) {
			return gameData.secretPickupsCollected[secretId];
		}else {
			// Like the other lookups, an unknown ID is stored as false before returning.
			gameData.secretPickupsCollected.Add(secretId, false);
			return false;
		}
	}

	public void SetSecretPickupCollected(string secretId) {
		if(gameData.secretPickupsCollected.ContainsKey(secretId)) {
			gameData.secretPickupsCollected[secretId] = true;
		}else {
			gameData.secretPickupsCollected.Add(secretId, true);
		}
	}

	/*
	 * Blueprints.
	 */
	public bool IsBlueprintCollected(string blueprintId) {
		if(gameData.blueprintCollected.ContainsKey(blueprintId)) {
			return gameData.blueprintCollected[blueprintId];
		}else {
			gameData.blueprintCollected.Add(blueprintId, false);
			return false;
		}
	}

	public void SetBlueprintCollected(string blueprintId) {
		if(gameData.blueprintCollected.ContainsKey(blueprintId)) {
			gameData.blueprintCollected[blueprintId] = true;
		}else {
			gameData.blueprintCollected.Add(blueprintId, true);
		}
	}

	public int GetCountCollectedBlueprints() {
		int blueprintsCount = 0;
		// Counts only true values, so entries added as false by IsBlueprintCollected queries do
		// not count.
		foreach(KeyValuePair<string, bool> blueprint in gameData.blueprintCollected) {
			if(blueprint.Value) {
				blueprintsCount++;
			}
		}
		return blueprintsCount;
	}

	/*
	 * Coins pickups.
	 */
	public bool IsCoinPickupCollected(string id) {
		if(gameData.coinPickupsCollected.ContainsKey(id)) {
			return gameData.coinPickupsCollected[id];
		}else {
			gameData.coinPickupsCollected.Add(id, false);
			return false;
		}
	}

	public void SetCoinPickupCollected(string id) {
		if(gameData.coinPickupsCollected.ContainsKey(id)) {
			gameData.coinPickupsCollected[id] = true;
		}else {
			gameData.coinPickupsCollected.Add(id, true);
		}
	}

	public void ClearCoinPickupsFromCollectedBySceneName(string sceneName) {
		// Keys are gathered first and removed afterwards, because removing from a Dictionary while
		// enumerating it throws. Any key that contains sceneName as a substring is cleared.
		List<string> keysList = new List<string>();
		foreach(KeyValuePair<string, bool> pair in gameData.coinPickupsCollected) {
			if(pair.Key.Contains(sceneName)) {
				keysList.Add(pair.Key);
			}
		}

		foreach(string key in keysList) {
			gameData.coinPickupsCollected.Remove(key);
		}
	}


	/*
	 * Scrap pickups.
	 */
	public bool IsScrapPickupCollected(string id) {
		if(gameData.scrapPickupsCollected.ContainsKey(id)) {
			return gameData.scrapPickupsCollected[id];
		}else {
			gameData.scrapPickupsCollected.Add(id, false);
			return false;
		}
	}

	public void SetScrapPickupCollected(string id) {
		if(gameData.scrapPickupsCollected.ContainsKey(id)) {
			gameData.scrapPickupsCollected[id] = true;
		}else {
			gameData.scrapPickupsCollected.Add(id, true);
		}
	}

	/*
	 * Data Profile
	 */
	public void SetDataProfile(DataProfile dataProfile) {
		gameData.dataProfile = dataProfile;
	}

	public DataProfile GetDataProfile() {
		return gameData.dataProfile;
	}

	/*
	 * DataUser
	 */
	public void SetUserData(DataUser dataUser) {
		// Needs dataProfile to be set already; the same holds for the avatar and glider-image
		// accessors below.
		gameData.dataProfile.DataUser = dataUser;
	}

	public DataUser GetUserData() {
		return gameData.dataProfile.DataUser;
	}

	/*
	 * DataAvatar
	 */
	public void SetAvatarImage(DataAvatar dataAvatar) {
		gameData.dataProfile.DataAvatar = dataAvatar;
	}

	public DataAvatar GetAvatarImage() {
		return gameData.dataProfile.DataAvatar;
	}

	/*
	 * DataGliderAlphaTexture
	 */
	public void SetGliderImage(DataGliderAlphaTexture dataGlider) {
		gameData.dataProfile.DataGliderAlphaTexture = dataGlider;
	}

	public DataGliderAlphaTexture GetGliderImage() {
		return gameData.dataProfile.DataGliderAlphaTexture;
	}

	/*
	 * Scores
	 */
	public long GetScore() {
		return gameData.scoreValue;
	}
	public void AddScore(long value) {
		gameData.scoreValue += value;
	}

	/*
	 * Gacha - Reward
	 */
	public void SetGachaRewardEnable(bool value, string country = null) {
		gameData.isGachaRewardEnabled = value;
		gameData.gachaRewardCountryEnabled = country;
		// Stamps the local time on every call, including calls that turn the reward off.
		gameData.gachaStartedDateTime = DateTime.Now;
	}
	public bool GetGachaRewardEnable() {
		return gameData.isGachaRewardEnabled;
	}
	public string GetGachaRewardCountry() {
		return gameData.gachaRewardCountryEnabled;
	}
	public DateTime GetGachaStartedTime() {
		return gameData.gachaStartedDateTime;
	}
	/*
	 * Rate Ask
	 */
	public bool GetIsGameRated() {
		return gameData.isGameRated;
	}
	public void SetGameRated() {
		gameData.isGameRated = true;
	}
	public bool GetRatedCountryA() {
		return gameData.rateAskCountryA;
	}
	public void SetRatedCountryA() {
		gameData.rateAskCountryA = true;
	}
	public bool GetRatedCountryB() {
		return gameData.rateAskCountryB;
	}
	public void SetRatedCountryB() {
		gameData.rateAskCountryB = true;
	}

	/// <summary>
	/// Returns the SHA-1 of the text's ASCII bytes as 40 lowercase hex characters. PadLeft keeps
	/// one-digit bytes at two characters: 0x0a becomes "a", then "0a".
	/// </summary>
	static string GetSha(string text){
		SHA1 sha = SHA1.Create ();
		Byte[] bytes = Encoding.ASCII.GetBytes (text);
		byte[] hashBytes = sha.ComputeHash (bytes);
		
		// Convert the hash bytes to a string (base 16)
		StringBuilder hashString = new StringBuilder ();
		
		for (int i = 0; i < hashBytes.Length; i++) {
			hashString.Append (Convert.ToString (hashBytes [i], 16).PadLeft (2, '0'));
		}
		
		return hashString.ToString ();
	}

	/// <summary>
	/// AES-256 in CBC mode with the key from Init and an IV taken from VIKey's ASCII bytes, which
	/// must be 16 bytes to match Rijndael's default 128-bit block. Zero padding rounds the length
	/// up to a multiple of 16, for example 100 bytes to 112.
	/// </summary>
	public static Byte[] Encrypt(Byte[] plainTextBytes) {
		RijndaelManaged symmetricKey = new RijndaelManaged { 
			Mode = CipherMode.CBC,
			Padding = PaddingMode.Zeros 
		};
		ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
		byte[] cipherTextBytes;

		using (MemoryStream memoryStream = new MemoryStream()) {
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
				cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
				cryptoStream.FlushFinalBlock();
				// Read after FlushFinalBlock so the last padded block is in the array.
				cipherTextBytes = memoryStream.ToArray();
				cryptoStream.Close();
			}
			memoryStream.Close();
		}
		return cipherTextBytes;
	}

	/// <summary>
	/// Needs the same key and IV that Encrypt used. The output buffer is sized to the ciphertext,
	/// one Read fills it, and it is then cut to the number of bytes read.
	/// </summary>
	public static Byte[] Decrypt(Byte[] cipherTextBytes) {
		RijndaelManaged symmetricKey = new RijndaelManaged { 
			Mode = CipherMode.CBC,
			Padding = PaddingMode.Zeros
		};
		ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, Encoding.ASCII.GetBytes(VIKey));
		var memoryStream = new MemoryStream(cipherTextBytes);
		var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
		byte[] plainTextBytes = new byte[cipherTextBytes.Length];
		int decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
		memoryStream.Close();
		cryptoStream.Close();
		// Zero padding is not removed in decryption, so zero bytes added by Encrypt stay at the
		// end of the result.
		Array.Resize(ref plainTextBytes, decryptedByteCount);
		return plainTextBytes;
	}
}
