/*
 * Keeps the shadow unrotated at y 0 under its parent, widening it as the parent drops.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {

	private Transform character;
	private float minScale;
	private float offSet;
	private float defaultHeight;

	private void Start () {
		character = transform.parent;
		minScale = transform.localScale.x;
		offSet = transform.position.x - character.position.x;
		defaultHeight = character.position.y;
	}
	private void Update () {
		transform.position = new Vector3(character.position.x + offSet, 0, 
		                                 character.position.z);
		transform.eulerAngles = Vector3.zero;
		// A parent 1 unit below its start height gives an x scale of minScale + 1.
		float t = defaultHeight - character.position.y;
		transform.localScale = new Vector2(minScale + t, 1);
	}
}
