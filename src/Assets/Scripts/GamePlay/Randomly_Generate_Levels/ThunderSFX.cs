/*
 * Plays a thunder clip with random volume and pitch from this object's AudioSource when
 * PlayThunder is called, but only in zone 1, while the game is playing and on a coin flip.
 */
using UnityEngine;

public class ThunderSFX : MonoBehaviour {

    
    
    public AudioManager audioManager;

    private AudioSource audioSource;

    public AudioClip[] thunderClips;

    private float lowPitch = 0.25f;
    private float highPitch = 1.0f;

    
    // Use this for initialization
    void Start () {
        
        // PlayThunder relies on this cached source, so Start must run first.
        audioSource = GetComponent<AudioSource>();
    }
    
    // Update is called once per frame
    void FixedUpdate()
    {

    }

    public void PlayThunder(){
        
        var randNum = Random.Range(0f, 1f);
        // Only draws above 0.5 play, so about half of the eligible calls make a sound.
        if (audioManager.GetZone() == 1 && randNum > 0.5f && audioManager.isGamePlaying) {

            audioSource.volume = GetRandomVolume();
            audioSource.pitch = GetRandomPitch();
            audioSource.clip = GetRandomThunderClip();
            audioSource.Play();
        }
    }

    AudioClip GetRandomThunderClip()
    {
        // Integer Random.Range excludes Length, so the index stays in bounds; thunderClips must
        // not be empty.
        var randNum = Random.Range(0, thunderClips.Length);
        return thunderClips[randNum];
    }

    float GetRandomVolume()
    {
        return Random.Range(0.2f, 0.6f);
    }

    float GetRandomPitch()
    {
        return Random.Range(lowPitch, highPitch);
    }
}
