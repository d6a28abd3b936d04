/*
 * After StartMoveDown, eases the element's y toward a target and stops within 5 pixels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreDown : MonoBehaviour {

	public RectTransform rt;
	public Text text;
	private float endPoint;
	private bool move;

	private Transform  character;

	private void Start () {
		// On a 1080x1920 screen the target is 960 + 237.6 = 1197.6.
		endPoint = Screen.height * 0.5f + Screen.width * 0.22f;
	}

	private void Update () {
		if (move){
			if (Mathf.Abs(rt.position.y - endPoint) > 5){
				rt.position = new Vector2(rt.position.x, Mathf.Lerp(rt.position.y,endPoint, Time.deltaTime * 10));
			}
		}
	}

	public void StartMoveDown(){
		move = true;
	}
}
