/*
 * Boot scene driven by a state machine. Callbacks ReceivedCSRF and ReceivedGetData advance
 * m_State. Update reacts once to each stage: it asks GameServerController to complete
 * initialization, then loads Intro. Awake registers the instance and also loads Intro straight
 * away.
 */
using UnityEngine;

public class ScInit : MonoBehaviour
{
	private enum State
	{
		WaitingForCSRF,
		TriggeredGetData,
		WaitingForGetData,
		Initialized,
		LoadingNext
	}
	
	private static ScInit _Instance;
	
	/// <summary>
	/// Starts at WaitingForCSRF, the enum's zero value, so Update does nothing until ReceivedCSRF
	/// arrives.
	/// </summary>
	private State m_State;
	
	public static ScInit GetInstance()
	{
		return _Instance;
	}

    private void Awake()
    {
    	_Instance = this;

        LoadNextScene();
    }
    
    void SetState(State _State) {
    	
    	Debug.Log("ScInit SetState: " + _State);
    	
    	m_State = _State;
    }
    
    public void Update() {
    	if (m_State == State.WaitingForGetData) {
	    	// The state changes before the call, so the next frame does not trigger
	    	// CompleteInitialization a second time.
	    	SetState(State.TriggeredGetData);
	        GameServerController.GetInstance().CompleteInitialization();
	    }
        
    	if (m_State == State.Initialized) {
	    	SetState(State.LoadingNext);
	        LoadNextScene();
	    }
        
    }
    
    public void ReceivedCSRF() {
    	SetState(State.WaitingForGetData);
    }
    
    public void ReceivedGetData() {
    	SetState(State.Initialized);
    }

	public void LoadNextScene()
	{
        Application.LoadLevel("Intro");
	}

    private void OnGUI()
    {
        GUI.Label(new Rect(20, 20, 200, 30), "Initializing.... " + m_State);
    }

    private void NotifyFlashKeyValue(string key, string value)
    {
        KeyValue kv = new KeyValue();
        kv.key = key;
        kv.val = value;
        FlashToUnity.notify("FlashBinding", "NotifyKeyValue", kv);
    }
}
