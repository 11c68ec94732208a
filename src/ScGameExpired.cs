using UnityEngine;

public class ScGameExpired : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
		// Expects an object named "StopDate" with a GUIText in the scene; the date is shown in the
		// long date pattern of the current culture.
		GameObject stopDateText = GameObject.Find("StopDate");
		stopDateText.guiText.text = PrefMgr.StopDate.ToString("D");
    }

    // Update is called once per frame
    private void Update()
    {
	}
	
}
