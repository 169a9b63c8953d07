/*
 * Slider callbacks store the music and sound-effect volumes in static properties any script can
 * read, then ask SoundManager.Instance to reapply its mixer levels.
 */
using UnityEngine;

public class AudioOptionsManager : MonoBehaviour
{
    public static float musicVolume
    {
        get;
        private set;
    }

    public static float soundEffectsVolume
    {
        get;
        private set;
    }
    
    public void ChangeMusicVolume(float val){
        musicVolume = val;
        SoundManager.Instance.UpdateMixerVol();
    }

    public void ChangeSFXVolume(float val){
        soundEffectsVolume = val;
        SoundManager.Instance.UpdateMixerVol();
    }
}
