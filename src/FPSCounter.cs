using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour
{
	private Text txt;

	/// <summary>
	/// The update frequency in seconds, ie. how often the FPS count refreshes.
	/// </summary>
	public float frequency = 0.5f;

	/// <summary>
	/// Returns the current number of frames per second.
	/// </summary>
	public int FramesPerSec { get; protected set; }

	void Start()
	{
		// The coroutine first touches txt after its first wait, so fetching txt on the next line
		// is early enough.
		StartCoroutine(FPS());
		txt = gameObject.GetComponent<Text>();
	}

	/// <summary>
	/// The coroutine calculating the frames per second count.
	/// </summary>
	private IEnumerator FPS()
	{
		for(;;) {
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			// Real time measures the span, but WaitForSeconds uses scaled time, so a timeScale of
			// 0 stops refreshes.
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			// Example: 30 frames over a 0.5 second span rounds to 60 fps.
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Display it
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			txt.text = FramesPerSec.ToString() + " fps";
		}
	}
}
