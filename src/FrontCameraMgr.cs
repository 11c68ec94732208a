/*
 * Holds a camera found by name and deactivates its object on lookup, so the camera is drawn only
 * through Render.
 */
using UnityEngine;

public class FrontCameraMgr{
	public static Camera m_CameraFront = null;

	public static void SetFrontCamera(string Name){
		GameObject obj = GameObject.Find(Name);
		if(obj == null){
			return;
		}
		m_CameraFront = obj.GetComponent("Camera") as Camera;
		obj.SetActive(false);
	}
	
	public static void Render(){
		if(m_CameraFront != null){
			m_CameraFront.Render();
		}
	}
}
