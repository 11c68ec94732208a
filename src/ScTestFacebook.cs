/*
 * On Start, calls ScWin1.OpenFacebookForChapter for each chapter from 1 to NB_ISLANDS.
 */
using UnityEngine;


public class ScTestFacebook : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
	}
	void Start () {
		for (int a = 1; a <= ScMenuChapBase.NB_ISLANDS; a++) {
			ScWin1.OpenFacebookForChapter(a);
		}
	}
}
