/*
 * Plays the fall sound on touching a Finish-tagged object, unless already playing.
 */
using UnityEngine;

public class FallSound : MonoBehaviour {

	public AudioSource fallSoundSource;

	private void OnCollisionEnter2D(Collision2D coll){
		if (coll.gameObject.tag == "Finish"){
			if (!fallSoundSource.isPlaying){
				fallSoundSource.Play();
			}
		}
	}
}
