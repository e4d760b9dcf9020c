/*
 * Plays the game-over clip once through the AudioSource on the same object.
 */
using UnityEngine;

namespace lansaLor
{
    public class SoundController : MonoBehaviour
    {
        public AudioClip gameOverClip;

        public void GameOverSound()
        {
            GetComponent<AudioSource>().PlayOneShot(gameOverClip);
        }
    }
}
