using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class OptionsController : MonoBehaviour
{
    // références externes
    public Slider musicSlider;
    public Slider sfxSlider;
    public Slider sensitivitySlider;
    public Image musicGlow1;
    public Image musicGlow2;
    public Image soundGlow1;
    public Image soundGlow2;
    public Image sensitivityGlow1;
    public Image sensitivityGlow2;
    public Toggle toggleInvertAxis;
    public Toggle toggleTiltControl;
    public RectTransform pushedButtonImage;

    private float currentSensitivity;

    // options du jeu
    private int invertAxisY;
    private int tiltControl;

    private void OnEnable ()
    {
        if (pushedButtonImage != null)
            pushedButtonImage.gameObject.SetActive(true);
    }

    private void OnDisable ()
    {
        if (pushedButtonImage != null)
            pushedButtonImage.gameObject.SetActive(false);
    }

	// mise à jour par rapport aux options existantes
    public void OnSetOptions ()
    {
        OnMusicSliderChanged(SoundManager.instance.getAmbientVolume());
        OnSfxSliderChanged(SoundManager.instance.getSfxVolume());
        OnSensitivitySliderChanged(PlayerPrefs.GetFloat ("Settings.SteeringSensitivity", 0.7f));
        transform.parent.SendMessage ("OnSetSteeringSensitivity", currentSensitivity, SendMessageOptions.DontRequireReceiver);

        invertAxisY = PlayerPrefs.GetInt ("Settings.InvertAxisY", 0);
        OnToggleInvertAxisChanged (invertAxisY==0 ? false : true);
        transform.parent.SendMessage ("OnInvertAxisChange", (invertAxisY==0 ? false : true), SendMessageOptions.DontRequireReceiver);
        tiltControl = PlayerPrefs.GetInt ("Settings.TiltControl", 0);
        OnToggleTiltControlChanged (tiltControl==0 ? false : true);
        transform.parent.SendMessage ("OnTiltControlChange", (tiltControl==0 ? false : true), SendMessageOptions.DontRequireReceiver);

		// mise à jour de la chaîne de version sur l'écran des options
        var buildVersionTransform = transform.Find ("BuildVersionText");
        if (buildVersionTransform != null)
        {
            var buildText = buildVersionTransform.GetComponent<Text>();
            buildText.text = "Build " + Application.version;
        }
    }

    // musique ambiante volume - audio
    // sons de jeu volume - audio
    // sensibilité du contrôle de l'avion - paramètre

    // réagit à la modification à l'aide du curseur de son volume
    public void OnMusicSliderChanged (float value)
    {
        musicGlow1.color = new Color (musicGlow1.color.r, musicGlow1.color.g, musicGlow1.color.b, value);
        musicGlow2.color = new Color (musicGlow2.color.r, musicGlow2.color.g, musicGlow2.color.b, value);
        musicSlider.value = value;
        SoundManager.instance.ChangeAmbientVolume (value);
    }

    // réagit à la modification à l'aide du curseur de volume SFX
    public void OnSfxSliderChanged (float value)
    {
        soundGlow1.color = new Color (soundGlow1.color.r, soundGlow1.color.g, soundGlow1.color.b, value);
        soundGlow2.color = new Color (soundGlow2.color.r, soundGlow2.color.g, soundGlow2.color.b, value);
        sfxSlider.value = value;
        SoundManager.instance.ChangeSfxVolume (value);
    }

    // réagit à la modification à l'aide du curseur de sensibilité de direction
    public void OnSensitivitySliderChanged (float value)
    {
        sensitivityGlow1.color = new Color (sensitivityGlow1.color.r, sensitivityGlow1.color.g, sensitivityGlow1.color.b, value);
        sensitivityGlow2.color = new Color (sensitivityGlow2.color.r, sensitivityGlow2.color.g, sensitivityGlow2.color.b, value);
        sensitivitySlider.value = value;
        currentSensitivity = value;
        PlayerPrefs.SetFloat ("Settings.SteeringSensitivity", value);
    }

    // réagit à l'activation de l'option d'axe d'inversion
    public void OnToggleInvertAxisChanged (bool value)
    {
        toggleInvertAxis.isOn = value;
        invertAxisY = (!value ? 0 : 1);
        PlayerPrefs.SetInt ("Settings.InvertAxisY", invertAxisY);
    }

    // réagit à l'activation de l'option de contrôle par inclinaison
    public void OnToggleTiltControlChanged (bool value)
    {
        toggleTiltControl.isOn = value;
        tiltControl = (!value ? 0 : 1);
        PlayerPrefs.SetInt ("Settings.TiltControl", tiltControl);
    }

    // réagit au bouton fermer parmi les options
    public void OnCloseOptionsButtonClicked ()
    {
        SoundManager.instance.PlayClick0();
        gameObject.SetActive (false);

        // mise à jour des paramètres
        PlayerPrefs.Save ();
        transform.parent.SendMessage("OnSetSteeringSensitivity", currentSensitivity, SendMessageOptions.DontRequireReceiver);
        transform.parent.SendMessage ("OnInvertAxisChange", (invertAxisY==0 ? false : true), SendMessageOptions.DontRequireReceiver);
        transform.parent.SendMessage ("OnTiltControlChange", (tiltControl==0 ? false : true), SendMessageOptions.DontRequireReceiver);
        transform.parent.SendMessage ("OnOptionsClosed", SendMessageOptions.DontRequireReceiver);
    }

    // gestionnaire facebook
    public void OnFacebookButtonClicked ()
    {
        SoundManager.instance.PlayClick0();

        // ouvre un lien
        Application.OpenURL ("https://www.facebook.com/example-page/");
    }


    // gestionnaire Coastiality
    public void OnCoastialityButtonClicked ()
    {
        SoundManager.instance.PlayClick0();

        // ouvre un lien
        Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.app");
    }


    // gestionnaire du bouton mention légale (CGV)
    public void OnTermsButtonClicked ()
    {
        SoundManager.instance.PlayClick0();

        // ouvrir le document GCU selon la langue
        string lang = GetDocsLangSuffix(Application.systemLanguage.ToString());
        string originalPath = Path.Combine(Application.streamingAssetsPath, "AGB_Neutral_" + lang + ".html");
        string copiedPath = Path.Combine(Application.persistentDataPath, "AGB_Neutral_" + lang + ".html");
        StartCoroutine (CopyLegalTextIfNeededAndOpenUrl(originalPath, copiedPath));
    }


    // gestionnaire du bouton protection des données (RGPD)
    public void OnDataProtectionButtonClicked ()
    {
        SoundManager.instance.PlayClick0();

        // ouvrir le document DATA selon la langue
        string lang = GetDocsLangSuffix(Application.systemLanguage.ToString());
        string originalPath = Path.Combine(Application.streamingAssetsPath, "Datenschutz_V_Sky_Explorers_" + lang + ".html");
        string copiedPath = Path.Combine(Application.persistentDataPath, "Datenschutz_V_Sky_Explorers_" + lang + ".html");
        StartCoroutine (CopyLegalTextIfNeededAndOpenUrl(originalPath, copiedPath));
    }


    // gestionnaire du bouton mentions légales
    public void OnLegalNoticeButtonClicked ()
    {
        SoundManager.instance.PlayClick0();

        // ouvrir le document d'Impressum selon la langue
        string lang = GetDocsLangSuffix(Application.systemLanguage.ToString());
        string originalPath = Path.Combine(Application.streamingAssetsPath, "Impressum_" + lang + ".html");
        string copiedPath = Path.Combine(Application.persistentDataPath, "Impressum_" + lang + ".html");
        StartCoroutine (CopyLegalTextIfNeededAndOpenUrl(originalPath, copiedPath));
    }


    // gestionnaire de bouton de support
    public void OnSupportButtonClicked ()
    {
        Application.OpenURL ("http://support.app.example");
    }


    // suffixe de langue du système
    public static string GetSystemLangSuffix (string currentLanguage)
    {
    	string suffix = "en";

        if (currentLanguage.CompareTo (SystemLanguage.French.ToString ()) == 0)
            suffix = "fr";
        else if (currentLanguage.CompareTo (SystemLanguage.German.ToString ()) == 0)
            suffix = "de";
        else if (currentLanguage.CompareTo (SystemLanguage.Chinese.ToString ()) == 0 ||
        		currentLanguage.CompareTo (SystemLanguage.ChineseSimplified.ToString ()) == 0 ||
        		currentLanguage.CompareTo (SystemLanguage.ChineseTraditional.ToString ()) == 0 )
            suffix = "zh-CN";
        else if (currentLanguage.CompareTo (SystemLanguage.Japanese.ToString ()) == 0)
            suffix = "ja";
        else if (currentLanguage.CompareTo (SystemLanguage.Russian.ToString ()) == 0)
            suffix = "ru";
        else if (currentLanguage.CompareTo (SystemLanguage.Spanish.ToString ()) == 0)
            suffix = "es";

		return suffix;
    }


    // suffixe de langue pour les documents
    public static string GetDocsLangSuffix (string currentLanguage)
    {
    	string suffix = "EN";

        if (currentLanguage.CompareTo (SystemLanguage.French.ToString ()) == 0)
            suffix = "FR";
        else if (currentLanguage.CompareTo (SystemLanguage.German.ToString ()) == 0)
            suffix = "DE";

		return suffix;
    }


    // copie des textes légaux
    private void CopyLegalTextIfNeeded (string originalPath, string copiedPath)
    {
        if (!File.Exists (copiedPath))
        {
            // Open file for reading
            FileStream fsRead = File.OpenRead (originalPath);

            // Create buffer and read
            var fsReadData = new byte[fsRead.Length];
            fsRead.Read (fsReadData, 0, fsReadData.Length);
            fsRead.Close ();

            // Open file for writing
            FileStream fsWrite = File.Create (copiedPath);

            // Write buffer
            fsWrite.Write (fsReadData, 0, fsReadData.Length);
            fsWrite.Close ();
        }
    }


    // copie des textes légaux, puis ouverture
    private IEnumerator CopyLegalTextIfNeededAndOpenUrl (string originalPath, string copiedPath)
    {
        originalPath.Trim ();

        // copie si nécessaire
        if (!File.Exists (copiedPath))
        {
            WWW www = new WWW(originalPath.Contains("://") ? originalPath : "file://" + originalPath);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                File.WriteAllBytes (copiedPath, www.bytes);
                OpenURL (copiedPath);
            }
            else
            {
                Debug.Log(www.error);
            }
        }
        else
        {
            OpenURL (copiedPath);
        }
    }


    // ouverture d'une URL
    private void OpenURL (string copiedPath)
    {
    	Application.OpenURL (copiedPath);
    }
}
