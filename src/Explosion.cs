/*
 * Plays the Explosion sound when created and removes its object after half a second.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    void Awake()
    {
        GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("Explosion");
        Destroy(this.gameObject, 0.5f);
    }
}
