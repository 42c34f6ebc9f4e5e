/*
 * Plays a clip picked by index from ac on asc, once or looping. Any clip already playing is
 * stopped first, and nothing new starts while the object is inactive in the hierarchy, which
 * leaves it silent.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class playaudioidle : MonoBehaviour {
    public AudioClip[] ac;
    public AudioSource asc;

    public void playaudio(int pos) {
        if (asc.isPlaying) {
            asc.Stop();
        }

        if (transform.gameObject.activeInHierarchy) {
            asc.clip = ac[pos];
            asc.loop = false;
            asc.Play();
        }
    }

    public void playaudioloop(int pos) {
        if (asc.isPlaying) {
            asc.Stop();
        }
        if (transform.gameObject.activeInHierarchy) {
            asc.clip = ac[pos];
            asc.loop = true;
            asc.Play();
        }
    }
}
