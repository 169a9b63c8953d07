using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;
    public AudioMixer mixer;
    public AudioSource[] sounds;

    void Awake(){
        Instance = this;
    }

    // Plays the sound whose clip bears the name.
    public void Play(string name){
        foreach (AudioSource sound in sounds){
            if (sound.clip.name == name){
                sound.Play();
            }
        }
    }

    // Pushes both option volumes (decibels) to the mixer.
    public void UpdateMixerVol(){
        mixer.SetFloat("MusicVolume", AudioOptionsManager.musicVolume);
        mixer.SetFloat("SFXVolume", AudioOptionsManager.soundEffectsVolume);
    }
}
