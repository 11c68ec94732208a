/*
 * Keeps one persistent manager object across scene loads. Create spawns it from a prefab, or a
 * scene copy's Start claims it, and the shared flag makes every later call return.
 */
using UnityEngine;

public class GOAllMgr : MonoBehaviour {

	public static bool m_IsCreated = false;
	public static GameObject m_Inst;

	public static void  Create (){
		if(m_IsCreated) return;
		m_IsCreated = true;
		
		m_Inst = Object.Instantiate(Resources.Load("Prefab/GOAllMgrPref")) as GameObject;
		Object.DontDestroyOnLoad(m_Inst);
	}

	// Use this for initialization
	public void Start () {
		if(m_IsCreated) return;
		m_IsCreated = true;

		m_Inst = gameObject;
		Object.DontDestroyOnLoad(m_Inst);
	}

}
