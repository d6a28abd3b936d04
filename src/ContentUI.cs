/*
 * Holds inspector references for a content icon's image, sprites and colors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContentUI : MonoBehaviour {

	public Image iconImage;
	public Sprite unlockedSprite;
	public Color selectedContentColor;
	public Color unlockedContentColor;
	public Image[] allIcons;
	
	private void Start () {}
}
