/*
 * The first trigger contact counts a strawberry and plays its animation and sound.
 */
using UnityEngine;

public class Strawberry : MonoBehaviour {

	bool touched;

	void OnTriggerEnter2D () {
		if (!touched){
			CamControl.strawberrys ++;
			animation.Play();
			audio.Play();
			touched = true;
		}
	}

	public void Destroy(){
		Destroy(gameObject);
	}

}
