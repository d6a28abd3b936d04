/*
 * Pressing K renders the attached camera offscreen at resWidth x resHeight and saves it as a PNG
 * under the screenshots folder of Application.dataPath.
 */
using UnityEngine;
using System.Collections;

public class ScreenShooter : MonoBehaviour {
	public int resWidth = 2550; // 2550 pixels
	public int resHeight = 3300; // 3300 pixels

	public static string ScreenShotName(int width, int height) {
		return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png", 
		                     Application.dataPath, 
		                     width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}
	
	
	void Update()
	{
		if(Input.GetKeyDown("k"))
		{
			StartCoroutine(TakeScreen());
		}
	}

	IEnumerator TakeScreen ()
	{
		// Waits for the end of the frame so the capture happens after the frame has finished
		// drawing.
		yield return new WaitForEndOfFrame();
			
		RenderTexture rt = new RenderTexture (resWidth, resHeight, 24);
		camera.targetTexture = rt;
		Texture2D screenShot = new Texture2D (resWidth, resHeight, TextureFormat.RGB24, false);
		camera.Render ();
		// ReadPixels reads from the active render texture, so it is set here and cleared right
		// after the read.
		RenderTexture.active = rt;
		screenShot.ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
		camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		byte[] bytes = screenShot.EncodeToPNG ();
		Destroy (screenShot);
		string filename = ScreenShotName (resWidth, resHeight);
		// Throws if the screenshots folder does not exist, because WriteAllBytes does not create
		// directories.
		System.IO.File.WriteAllBytes (filename, bytes);
		Debug.Log (string.Format ("Took screenshot to: {0}", filename));
	}
}
