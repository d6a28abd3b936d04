/*
 * Chooses a language file whose asset name equals the system language name, falling back to
 * defaultLang, then parses its key=value lines into a static dictionary. It then fills each Text
 * in allTexts whose object name is a key.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Localizer : MonoBehaviour {

	public TextAsset 	defaultLang;
	public TextAsset[]  langs;
	static string[] 	langText;

	private static Dictionary<string, string> dict = new Dictionary<string, string>();

	public Text[] allTexts;

	void Awake () {
		// The dictionary is static, so without this clear a second Awake would hit duplicate keys
		// in dict.Add.
		dict.Clear();
		string sys_lang = Application.systemLanguage.ToString();
		langText = defaultLang.text.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
		for (int il = 0; il < langs.Length; il ++){
			if (sys_lang.Equals(langs[il].name)){
				langText = langs[il].text.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
				break;
			}else {
				// Resets to the default after each non-matching asset; the break keeps a match
				// once found.
				langText = defaultLang.text.Split(new string[] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);
			}
		}
		for (int i = 0; i < langText.Length; i++) {
			// For "title = Hello", the key is "title" and the value is "Hello" after Trim; any
			// text after a second '=' is dropped.
			string[] separatedByEquals = langText[i].Split(new string[] {"="}, System.StringSplitOptions.RemoveEmptyEntries);
			string key = separatedByEquals[0];
			// Keys need at least two characters and must be unique, since Remove(2) and dict.Add
			// throw otherwise. A line with no value is skipped.
			if (separatedByEquals.Length > 1 && key.Remove(2) != "//") {
				dict.Add(key.Trim(), separatedByEquals[1].Trim());
			}
		}
		for (int i = 0; i < allTexts.Length; i ++){
			string s = GetText(allTexts[i].name);
			// Keys that are missing (null) or empty leave the text set in the editor untouched.
			if (!string.IsNullOrEmpty(s)){
				allTexts[i].text = s;
			}
		}
	}

	public static string GetText(string textKey) {
		string val;
		dict.TryGetValue(textKey, out val);
		// Returns null when the key is absent.
		return val;
	}
}
