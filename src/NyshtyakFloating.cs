/*
 * Bobs the object up and down by up to 0.2 units around its starting height, one full cycle every
 * 2π seconds.
 */
using UnityEngine;

public class NyshtyakFloating : MonoBehaviour {

    private float startPos;

	// Use this for initialization
	void Start () 
    {
	    startPos = transform.position.y;
	}
	

	void Update () 
    {
        transform.position =  new Vector3(transform.position.x, ((Mathf.Sin(Time.time)) * 0.2f) + startPos, transform.position.z);
    }
}
