/*
 * Plays one random death clip on start, then destroys its own object after deadTime seconds.
 */
using lansaLor;
using UnityEngine;
public class TerroristDead : MonoBehaviour
{
    AudioSource Audios;
    public AudioClip[] DeadSounds;
    public float deadTime = 3f;
    void Start()
    {
        Audios = GetComponent<AudioSource>();
        Audios.PlayOneShot(DeadSounds[Random.Range(0, DeadSounds.Length)]);
        Destroy(gameObject, deadTime);
    }
}
