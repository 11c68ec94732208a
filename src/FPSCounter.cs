using System;
using System.Collections;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Simple FPS counter that uses text mesh to display the current number of frames per second as text.
/// The field frequency can be used to calculate the average FPS over a certain interval.
/// </summary>
[RequireComponent(typeof(GUIText))]
public class FPSCounter : MonoBehaviour {
	/// <summary>
	/// The frequency (in seconds) at which to calculate the FPS value.
	/// </summary>
	public float frequency = 0.5f;
	
	/// <summary>
	/// Gets the FPS value, which contains the average number of frames per second over the interval specified by the frequency field.
	/// </summary>
	public int FramesPerSec { get; protected set; }
	
	private void Start() {

		// Counter only runs in non-production builds; the text is left untouched otherwise.
		if(!PrefMgr.m_ProdVersion)
			StartCoroutine(FPS());
	}
	
	private IEnumerator FPS() {
		for(;;) {
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			// Real time is used so the average is not affected by time scale.
			yield return new WaitForSeconds(frequency);
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Display it
			FramesPerSec = Mathf.RoundToInt(frameCount / timeSpan);
			// Requires the GUIText on this object, which RequireComponent guarantees.
			guiText.text = FramesPerSec.ToString() + " fps";
		}
	}
}
