/*
 * Rotates its object by -36 degrees around Z every 0.1 seconds, making one full turn per second.
 */
using UnityEngine;

public class LoaderSpiner : MonoBehaviour {

	void Start () {
        InvokeRepeating("Rotate", 0f, 0.1f);
	}
	
	void Update () {
	
	}


    void Rotate()
    {
        transform.Rotate(new Vector3(0,0,-36));
    }
}
