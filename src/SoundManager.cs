/*
 * Central audio service that keeps one persistent instance and builds pools of child AudioSources
 * once in Awake: two looping music sources, five positional one-shot sources, three wind loops,
 * three boost loops and six flat interface sources. Music changes crossfade between the two music
 * sources, while one-shot sounds go to the first idle source in their pool and are dropped when
 * every source in it is busy. Wind and boost sources are parented to a moving transform while in
 * use and parented back to the manager when stopped or detached. Stored volumes are scaled player
 * settings, and the pause, sound-toggle and focus handlers all write the same mute flags, so
 * whichever runs last decides.
 */
using System.Collections;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run, and every method here assumes it is set, because all pooled
    /// sources are parented to its transform.
    /// </summary>
    public static SoundManager instance;

    public AudioClip introClip;
    public AudioClip levelFinishedClip;

    public AudioClip[] menuAmbient;
    public AudioClip[] gameAmbient;

    public AudioClip[] hudAudioClips;
    /// <summary>
    /// Indexes used below: 0 to 3 turning squeaks, 4 launch, 5 to 8 crashes, 9 fuel pickup, 10
    /// secret pickup; the array must reach index 10.
    /// </summary>
    public AudioClip[] effectClips;
    public AudioClip[] windClips;
    public AudioClip[] coinClips;
    public AudioClip[] healthClips;
    public AudioClip[] boostLoopClips;

    private AudioSource[] boostSceneEffectsSources;
    private AudioSource[] windSceneEffectsSources;
    private AudioSource[] sceneEffectsSources;
    private AudioSource[] hudEffectsSources;
    /// <summary>
    /// Index 0 carries menu and level-finished music and index 1 carries intro and level music, so
    /// each crossfade moves from one source to the other.
    /// </summary>
    private AudioSource[] ambientSource;
    /// <summary>
    /// These three volumes hold the player setting already multiplied by a per-category factor, not
    /// the raw slider value.
    /// </summary>
    private float ambientVolume;
    private float effectsVolume;
    private float hudVolume;
    /// <summary>
    /// Measured in scaled game time; since it starts at zero, no squeak plays in the first 1.5
    /// seconds.
    /// </summary>
    private float lastTimeTurningSqueakPlayed;
    private int lastTurningSqueakClipIndex;
    private int lastCrashClipIndex;

    private void Awake()
    {
        if (instance == null)
        {
            // Setting instance before building the pools matters because the setup methods parent
            // their new objects to instance.transform.
            instance = this;
            DontDestroyOnLoad(instance.gameObject);
        }
        else if (this != instance)
        {
            // A duplicate returns before creating any sources, so only the surviving manager ever
            // owns pools.
            Destroy(gameObject);
            return;
        }

        // Settings default to 1, so a fresh install gets ambient 0.5, effects 0.8 and interface
        // 0.5.
        ambientVolume = PlayerPrefs.GetFloat("Settings.AmbientVolume", 1f) * 0.5f;
        effectsVolume = PlayerPrefs.GetFloat("Settings.EffectsVolume", 1f) * 0.8f;
        hudVolume = PlayerPrefs.GetFloat("Settings.HudVolume", 1f) * 0.5f;
        SetAmbientAudioSource();
        SetSceneEffectsAudioSources();
        SetHudEffectsAudioSources();
        // Starting both at -1 means the first random pick is never treated as a repeat.
        lastTurningSqueakClipIndex = (lastCrashClipIndex = -1);
    }

    public void ChangeAmbientVolume(float newValue)
    {
        PlayerPrefs.SetFloat("Settings.AmbientVolume", newValue);
        // The raw value is saved and the scaled value is applied, for example 0.6 saved and 0.3
        // used.
        ambientVolume = newValue * 0.5f;

        foreach (AudioSource source in this.ambientSource)
        {
            source.volume = this.ambientVolume;
        }
    }

    /// <summary>
    /// Returns the unscaled setting, the value a settings control would show, not the halved
    /// playback volume.
    /// </summary>
    public float getAmbientVolume()
    {
        return PlayerPrefs.GetFloat("Settings.AmbientVolume", 1f);
    }

    public float getSfxVolume()
    {
        return PlayerPrefs.GetFloat("Settings.EffectsVolume", 1f);
    }

    private void SetAmbientAudioSource()
    {
        ambientSource = new AudioSource[2];

        for (int i = 0; i < 2; i++)
        {
            var gameObject = new GameObject("ambientGameObject");
            gameObject.AddComponent<AudioSource>();
            // Parenting to the persistent manager keeps these sources alive across scene loads.
            gameObject.transform.parent = instance.transform;
            ambientSource[i] = gameObject.GetComponent<AudioSource>();
            ambientSource[i].playOnAwake = false;
            ambientSource[i].spatialBlend = 0.0f; // 2D sound
            ambientSource[i].bypassReverbZones = true;
            ambientSource[i].volume = this.ambientVolume;
            ambientSource[i].loop = true;
        }
    }

    private void SetSceneEffectsAudioSources()
    {
        sceneEffectsSources = new AudioSource[5];

        for (int i = 0; i < sceneEffectsSources.Length; i++)
        {
            var gameObject = new GameObject("sceneEffect" + i + "GameObject");
            gameObject.AddComponent<AudioSource>();
            gameObject.transform.parent = instance.transform;
            sceneEffectsSources[i] = gameObject.GetComponent<AudioSource>();
            sceneEffectsSources[i].playOnAwake = false;
            sceneEffectsSources[i].spatialBlend = 1.0f; // 3D sound
            sceneEffectsSources[i].dopplerLevel = 0.0f;
            sceneEffectsSources[i].rolloffMode = AudioRolloffMode.Linear;
            sceneEffectsSources[i].panStereo = 0.0f;
            sceneEffectsSources[i].spread = 360.0f;
            // This is only the starting level; each play overwrites it with effectsVolume times
            // that sound's factor.
            sceneEffectsSources[i].volume = effectsVolume;
            sceneEffectsSources[i].reverbZoneMix = 0.0f;
            sceneEffectsSources[i].minDistance = 1.0f; // do not change volume of the sound while under
            sceneEffectsSources[i].maxDistance = 60.0f; //the minDistance, and do not hear it beyond maxDistance
        }

        windSceneEffectsSources = new AudioSource[3];

        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            var gameObject = new GameObject("windSceneEffect" + i + "GameObject");
            gameObject.AddComponent<AudioSource>();
            gameObject.transform.parent = instance.transform;
            windSceneEffectsSources[i] = gameObject.GetComponent<AudioSource>();
            windSceneEffectsSources[i].playOnAwake = false;
            windSceneEffectsSources[i].spatialBlend = 1.0f; // 3D sound
            windSceneEffectsSources[i].loop = true;
            windSceneEffectsSources[i].dopplerLevel = 0.0f;
            windSceneEffectsSources[i].rolloffMode = AudioRolloffMode.Linear;
            windSceneEffectsSources[i].panStereo = 0.0f;
            windSceneEffectsSources[i].spread = 80.0f;
            windSceneEffectsSources[i].volume = effectsVolume;
            windSceneEffectsSources[i].minDistance = 1.0f; // do not change volume of the sound while under
            windSceneEffectsSources[i].maxDistance = 70.0f; //the minDistance, and do not hear it beyond maxDistance
        }

        boostSceneEffectsSources = new AudioSource[3];

        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            var gameObject = new GameObject("boostSceneEffect" + i + "GameObject");
            gameObject.AddComponent<AudioSource>();
            gameObject.transform.parent = instance.transform;
            boostSceneEffectsSources[i] = gameObject.GetComponent<AudioSource>();
            boostSceneEffectsSources[i].playOnAwake = false;
            // A blend of 0.75 keeps boost loops partly flat, so they stay audible even when the
            // source is off to one side.
            boostSceneEffectsSources[i].spatialBlend = 0.75f; // 3D sound
            boostSceneEffectsSources[i].loop = true;
            boostSceneEffectsSources[i].dopplerLevel = 0.0f;
            boostSceneEffectsSources[i].rolloffMode = AudioRolloffMode.Linear;
            boostSceneEffectsSources[i].panStereo = 0.0f;
            boostSceneEffectsSources[i].spread = 120.0f;
            boostSceneEffectsSources[i].volume = effectsVolume;
            boostSceneEffectsSources[i].minDistance = 1.0f; // do not change volume of the sound while under
            boostSceneEffectsSources[i].maxDistance = 70.0f; //the minDistance, and do not hear it beyond maxDistance
        }
    }

    private void SetHudEffectsAudioSources()
    {
        hudEffectsSources = new AudioSource[6];

        for (int i = 0; i < hudEffectsSources.Length; i++)
        {
            var gameObject = new GameObject("hudEffect" + i + "GameObject");
            gameObject.AddComponent<AudioSource>();
            gameObject.transform.parent = instance.transform;
            hudEffectsSources[i] = gameObject.GetComponent<AudioSource>();
            hudEffectsSources[i].playOnAwake = false;
            hudEffectsSources[i].spatialBlend = 0.0f; // 2D sound
            hudEffectsSources[i].volume = hudVolume;
            hudEffectsSources[i].bypassReverbZones = true;
        }
    }

    public void ChangeSfxVolume(float newValue)
    {
        // One slider drives both positional and interface sounds and is saved under both keys;
        // interface sounds use a 0.6 factor here, while Awake applies 0.5.
        effectsVolume = newValue * 0.8f;
        PlayerPrefs.SetFloat("Settings.EffectsVolume", newValue);
        hudVolume = newValue * 0.6f;
        PlayerPrefs.SetFloat("Settings.HudVolume", newValue);
        // This resets every positional source to the plain level, so a sound already playing loses
        // its volume factor, and wind levels from OnSetWindStrength are replaced until the next
        // call to it.
        for (int i = 0; i < sceneEffectsSources.Length; i++)
        {
            sceneEffectsSources[i].volume = effectsVolume;
        }
        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            windSceneEffectsSources[i].volume = effectsVolume;
        }
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            boostSceneEffectsSources[i].volume = effectsVolume;
        }
        for (int i = 0; i < hudEffectsSources.Length; i++)
        {
            hudEffectsSources[i].volume = hudVolume;
        }
    }

    private void PlayOnFirstSpareSceneEffectSource(AudioClip sound, Vector3 position, float volumeFactor = 1.0f, float pitchFactor = 1.0f)
    {
        for (int i = 0; i < sceneEffectsSources.Length; i++)
        {
            // The search checks pool order, so low indices are reused first; if all five sources
            // are busy the sound is skipped with no error.
            if (!sceneEffectsSources[i].isPlaying)
            {
                sceneEffectsSources[i].clip = sound;
                sceneEffectsSources[i].pitch = pitchFactor;
                sceneEffectsSources[i].volume = effectsVolume * volumeFactor;
                // Moving the child object places the sound in the world, since these sources are
                // fully 3D with linear falloff from 1 to 60 units.
                sceneEffectsSources[i].gameObject.transform.position = position;
                sceneEffectsSources[i].Play();
                break;
            }
        }
    }

    private void PlayOnFirstSpareHudEffectSource(AudioClip sound)
    {
        for (int i = 0; i < hudEffectsSources.Length; i++)
        {
            if (!hudEffectsSources[i].isPlaying)
            {
                // Interface sources keep the pool volume, so every interface sound plays at
                // hudVolume.
                hudEffectsSources[i].clip = sound;
                hudEffectsSources[i].Play();
                break;
            }
        }
    }

    public void PlayIntroMusic()
    {
        // The intro starts on source 1 at full volume with no crossfade and does not stop source
        // 0.
        ambientSource[1].clip = introClip;
        ambientSource[1].volume = ambientVolume;
        ambientSource[1].loop = false;
        // This calls the Play overload that takes a delay, so the intro does not start at once.
        ambientSource[1].Play(18000);
    }
    public void PlayMenuMusic()
    {
        // A random menu track is chosen on every call, so returning to the menu can change the
        // music.
        ambientSource[0].clip = menuAmbient[Random.Range(0, menuAmbient.Length)];
        ambientSource[0].volume = 0;
        ambientSource[0].loop = true;
        // The fade coroutine starts with the new source at zero and ramps it up while source 1
        // fades out.
        StartCoroutine(FadeOutOtherAmbient(ambientSource[0], ambientSource[1]));
        ambientSource[0].Play();
    }

    public void PlayGameMusic(string levelName)
    {
        int musicIndex = 0;

        // The first two characters of the level name select the track, so "03..." plays
        // gameAmbient[3]; the name needs at least two characters, and if they are not digits
        // nothing changes and the current music keeps playing.
        if (int.TryParse(levelName.Substring(0,2), out musicIndex))
        {
            Debug.Log("musicIndex index: " + musicIndex);
            ambientSource[1].clip = gameAmbient[musicIndex];
            ambientSource[1].volume = 0;
            ambientSource[1].loop = true;
            StartCoroutine(FadeOutOtherAmbient(ambientSource[1], ambientSource[0]));
            ambientSource[1].Play();
        }
    }

    /// <summary>
    /// Reuses source 0 and fades out the level music on source 1, and the finish clip loops until
    /// the next music change.
    /// </summary>
    public void PlayLevelFinished()
    {
        ambientSource[0].clip = levelFinishedClip;
        ambientSource[0].volume = 0;
        ambientSource[0].loop = true;
        StartCoroutine(FadeOutOtherAmbient(ambientSource[0], ambientSource[1]));
        ambientSource[0].Play();
    }

    // High level sound effects

    public void PlayClick0()
    {
        PlayHudEffect(hudAudioClips[0]);
    }

    public void PlayClick1()
    {
        PlayHudEffect(hudAudioClips[1]);
    }

    public void PlayClick2()
    {
        PlayHudEffect(hudAudioClips[2]);
    }

    public void PlayGliderChange()
    {
        int index = Random.Range(0, 3);
        PlayHudEffect(hudAudioClips[3 + index]);
    }

    public void PlayDoorMechanism()
    {
        PlayHudEffect(hudAudioClips[6]);
    }

    public void PlayGliderPlatformElevate(bool isGoingDown)
    {
        if (isGoingDown)
        {
            PlayHudEffect(hudAudioClips[7]);
        }
        else
        {
            PlayHudEffect(hudAudioClips[8]);
        }
    }

    public void PlayGliderLaunching()
    {
        PlayHudEffect(hudAudioClips[9]);
    }

    public void PlayShowReward()
    {
        PlayHudEffect(hudAudioClips[12]);
    }

    public void PlaySummaryReward()
    {
        PlayHudEffect(hudAudioClips[13]);
    }

    /// <summary>
    /// Crossfade is linear over half a second of real time, so it keeps running the same way when
    /// the time scale is changed or zero.
    /// </summary>
    IEnumerator FadeOutOtherAmbient(AudioSource newSource, AudioSource oldSource)
    {
        // The target volume is captured once, so a volume change during the fade is overwritten
        // when the fade ends.
        float fullVolume = ambientVolume;
        var initRealTime = Time.realtimeSinceStartup;
        var currentTime = 0f;
        var effectTime = 0.5f;

        while (currentTime < effectTime)
        {
            currentTime = Time.realtimeSinceStartup - initRealTime;
            // Example at 0.25 seconds with full volume 0.5: the new source is at 0.25 and the old
            // one at 0.25.
            var currentVolume = fullVolume * (currentTime / effectTime);
            newSource.volume = currentVolume;
            oldSource.volume = fullVolume - currentVolume;
            yield return null;
        }

        // The last frame can overshoot past 0.5 seconds, so the old source is stopped and the new
        // one is set exactly to full volume.
        oldSource.Stop();
        newSource.volume = fullVolume;
    }

    public void StopGameMusic()
    {
        foreach (AudioSource audioSource in ambientSource)
        {
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so this delay stretches or stalls with the time scale
    /// before the track is chosen from the level name.
    /// </summary>
    IEnumerator StartGameMusicWithDelay(AudioClip musicClip, float delay, string levelName)
    {
        yield return new WaitForSeconds(delay);

        PlayGameMusic(levelName);
    }

    /// <summary>
    /// boostType indexes boostLoopClips; if all three boost sources are busy the loop is not
    /// started.
    /// </summary>
    public void PlayBoostLoopEffect(int boostType, Transform parent)
    {
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            if (!boostSceneEffectsSources[i].isPlaying)
            {
                boostSceneEffectsSources[i].enabled = true;
                boostSceneEffectsSources[i].clip = boostLoopClips[boostType];
                boostSceneEffectsSources[i].gameObject.transform.position = parent.position;
                // Parenting to the given transform makes the loop follow the object until it is
                // stopped or detached.
                boostSceneEffectsSources[i].gameObject.transform.parent = parent;
                boostSceneEffectsSources[i].Play();
                break;
            }
        }
    }

    public void StopBoostLoopEffect(int boostType)
    {
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            // Sources are matched by clip, so one call stops only the first playing loop of that
            // boost type.
            if (boostSceneEffectsSources[i].isPlaying && boostSceneEffectsSources[i].clip == boostLoopClips[boostType])
            {
                boostSceneEffectsSources[i].gameObject.transform.position = instance.transform.position;
                // The source is moved and parented back to the manager before stopping, so it is
                // not destroyed along with the object it followed.
                boostSceneEffectsSources[i].gameObject.transform.parent = instance.transform;
                boostSceneEffectsSources[i].Stop();
                break;
            }
        }
    }

    /// <summary>
    /// Every call restarts all three loops, and windClips needs at least three entries.
    /// </summary>
    public void PlayWindEffect(Transform parent)
    {
        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            windSceneEffectsSources[i].enabled = true;
            windSceneEffectsSources[i].clip = windClips[i];
            // Offsets along the parent's right axis: source 0 sits 3 units right, source 1 at the
            // center, and source 2 3 units left.
            windSceneEffectsSources[i].gameObject.transform.position = parent.position - parent.right * (i * 3) + parent.right * 3f;
            windSceneEffectsSources[i].gameObject.transform.parent = parent;
            windSceneEffectsSources[i].Play();
        }
    }

    /// <summary>
    /// Maps glider speed to three wind layers. At speed 27.5: t is 0.5, volume1 0.48, t2 about
    /// 0.81, pitch2 0.9, t3 about 0.92 and pitch3 about 1.06.
    /// </summary>
    public void OnSetWindStrength(float gliderVelocity)
    {
        float t = Mathf.InverseLerp(15, 40, gliderVelocity);
        // Clamping after adding 0.3 keeps source 0 at a floor of 0.18 at or below speed 15 and
        // caps it at 0.6 from about speed 32.5.
        float volume1 = Mathf.Clamp(t + 0.3f, 0, 1) * 0.6f;
        float t2 = Mathf.InverseLerp(8, 32, gliderVelocity); //max at 32
        float pitch2 = 0.4f + t;
        float t3 = Mathf.InverseLerp(0, 30, gliderVelocity); //max at 30
        float pitch3 = 0.6f + t3 * 0.5f;

        windSceneEffectsSources[0].volume = effectsVolume * volume1;

        // Sources 1 and 2 go silent below speed 8; source 1 ends up with the pitch from the 0 to
        // 30 range and source 2 with the pitch from the 15 to 40 range.
        windSceneEffectsSources[1].volume = effectsVolume * 1.35f * t2;
        windSceneEffectsSources[1].pitch = pitch3;

        windSceneEffectsSources[2].volume = effectsVolume * t2 * 0.75f;
        windSceneEffectsSources[2].pitch = pitch2;
    }

    public void DetachWindEffect()
    {
        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            // Reparenting to the manager before stopping keeps the wind sources from being
            // destroyed with the glider; their positions are left as they were.
            windSceneEffectsSources[i].gameObject.transform.parent = instance.transform;
            windSceneEffectsSources[i].Stop();
        }
    }

    public void DetachBoostEffect()
    {
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            boostSceneEffectsSources[i].gameObject.transform.parent = instance.transform;
            boostSceneEffectsSources[i].Stop();
        }
    }

    public void PlayHudEffect(AudioClip clip)
    {
        // The check uses the scaled volume, so a raw slider value of 0.1 gives 0.06 after
        // ChangeSfxVolume and interface sounds are skipped.
        if (hudVolume >= 0.07f)
        {
            PlayOnFirstSpareHudEffectSource(clip);
        }
    }

    public void PlaySceneEffect(AudioClip clip, Vector3 position, float volumeFactor = 1.0f, float pitchFactor = 1.0f)
    {
        // With the 0.8 factor, a raw setting below about 0.09 drops every positional sound without
        // using a source.
        if (effectsVolume >= 0.07f)
        {
            PlayOnFirstSpareSceneEffectSource(clip, position, volumeFactor, pitchFactor);
        }
    }

    /// <summary>
    /// Only world sounds are muted, so interface sounds and music keep playing while paused.
    /// </summary>
    public void OnPauseGame(bool isPaused)
    {
        for (int i = 0; i < sceneEffectsSources.Length; i++)
        {
            sceneEffectsSources[i].mute = isPaused;
        }
        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            windSceneEffectsSources[i].mute = isPaused;
        }
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            boostSceneEffectsSources[i].mute = isPaused;
        }
    }

    public void OnSoundOnOff(int bSound)
    {
        var isMute = false;

        // Any value other than 1 mutes, so 0, 2 and negative numbers all count as off.
        if (bSound != 1)
        {
            isMute = true;
        }

        for (int i = 0; i < sceneEffectsSources.Length; i++)
        {
            sceneEffectsSources[i].mute = isMute;
        }
        for (int i = 0; i < boostSceneEffectsSources.Length; i++)
        {
            boostSceneEffectsSources[i].mute = isMute;
        }
        for (int i = 0; i < windSceneEffectsSources.Length; i++)
        {
            windSceneEffectsSources[i].mute = isMute;
        }
        for (int i = 0; i < hudEffectsSources.Length; i++)
        {
            hudEffectsSources[i].mute = isMute;
        }
        foreach (var source in ambientSource)
        {
            source.mute = isMute;
        }
    }

    /// <summary>
    /// Unity calls this when the window gains or loses focus; regaining focus unmutes everything,
    /// including world sounds muted by a pause.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            OnSoundOnOff(0);
        }
        else
        {
            OnSoundOnOff(1);
        }
    }

    // Gameplay Sounds

    public void PlayBoostStart()
    {
        PlayHudEffect(hudAudioClips[10]);
    }

    public void PlayBoostEnd()
    {
        PlayHudEffect(hudAudioClips[11]);
    }

    public void PlayGliderLaunch(Vector3 position)
    {
        PlaySceneEffect(effectClips[4], position);
    }

    public void PlayFuelPickup(Vector3 position)
    {
        PlaySceneEffect(effectClips[9], position);
    }

    /// <summary>
    /// This effects clip goes through the interface path, so it plays flat and at the interface
    /// volume.
    /// </summary>
    public void PlaySecretPickup()
    {
        PlayHudEffect(effectClips[10]);
    }

    public void PlayCoinCollected(Vector3 position)
    {
        // Coins use a 0.8 volume factor, so with full settings they play at 0.64.
        PlaySceneEffect(coinClips[Random.Range(0, coinClips.Length)], position, 0.8f);
    }

    public void PlayHealthCollected(Vector3 position)
    {
        PlaySceneEffect(healthClips[Random.Range(0, healthClips.Length)], position);
    }

    public void PlayTurningSqueak(Vector3 position, float volumeFactor, float pitchFactor)
    {
        // Throttled to at most one squeak per 1.5 seconds of scaled time.
        if (Time.time - lastTimeTurningSqueakPlayed > 1.5f)
        {
            // About one call in five is skipped without updating the timestamp, so the next call
            // can try again at once.
            if (Random.Range(0f, 1f) > 0.8f)
                return;
            var index = Random.Range(0, 4);
            // Repeats are avoided by moving to the next clip with wraparound, for example last 3
            // and rolled 3 gives 0.
            if (index == lastTurningSqueakClipIndex)
                index = (index + 1) % 4;
            PlaySceneEffect(effectClips[index], position, volumeFactor, pitchFactor);
            lastTimeTurningSqueakPlayed = Time.time;
            lastTurningSqueakClipIndex = index;
        }
    }

    public void PlayCrash(Vector3 position, float volumeFactor)
    {
        var index = Random.Range(0, 4);
        if (index == lastCrashClipIndex)
            index = (index + 1) % 4;
        // Crash clips are indices 5 to 8; volume has a 0.2 floor and pitch rises with impact, so
        // factor 0.1 gives volume 0.2 and pitch 0.875, and factor 0.4 gives 0.4 and 0.95.
        PlaySceneEffect(effectClips[5 + index], position, Mathf.Max(0.2f, volumeFactor), 0.85f + volumeFactor * 0.25f);
        lastCrashClipIndex = index;
    }

    public void PlayPartDestroyed(Vector3 position)
    {
        var squeakIndex = Random.Range(0, 2);
        var crashIndex = Random.Range(0, 2);

        // Two sounds are layered, a squeak clip at 0 or 1 and a crash clip at 6 or 7, so this
        // takes two of the five positional sources.
        PlaySceneEffect(effectClips[squeakIndex], position, 1.1f, 0.9f);
        PlaySceneEffect(effectClips[6 + crashIndex], position, 0.5f, 1.1f);
    }
}
