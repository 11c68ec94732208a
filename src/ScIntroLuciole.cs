/*
 * Each physics step, jitters local x and z randomly by up to 0.2 times nervous.
 */
using UnityEngine;

public class ScIntroLuciole : MonoBehaviour
{
	public float nervous = 0.8f;
	
	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		Vector3 newPos = transform.localPosition;
		
		newPos.x += nervous * Random.Range(-0.2f,0.2f);
		newPos.z += nervous * Random.Range(-0.2f,0.2f);

		transform.localPosition = newPos;
	}
}
