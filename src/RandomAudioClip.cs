/*
 * Assigns a random clip from the set to the AudioSource whenever the component is enabled or
 * disabled. It switches the source on and off together with the component.
 */
using UnityEngine;

/*
 *  Компонент случайного выбора звуков из набора
 */
public class RandomAudioClip : MonoBehaviour {

    public AudioClip[] clips;

    AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
    }

    void OnDisable()
    {
        SetRandomClip();
        audioSource.enabled = false;
    }

    void OnEnable()
    {
        SetRandomClip();
        audioSource.enabled = true;
    }

    void SetRandomClip()
    {
        // Random.Range with integers excludes the upper bound, so every index from 0 to Length - 1
        // can come up; an empty array makes this lookup throw.
        audioSource.clip = clips[Random.Range(0, clips.Length)];
    }
}
