/*
 * Forwards show and hide score calls to the assigned CamControl.
 */
using UnityEngine;

public class ShowHideScore : MonoBehaviour {

	public CamControl camScr;

	public void ShowScore(){
		camScr.ShowScore();
	}

	public void HideScore(){
		camScr.HideScore();
	}
}
