/*
 * Spins the object at Speed degrees per second around RotateVector, pivoting on its renderer's
 * bounds centre when BoundsCenterMode is set, otherwise on its own position.
 */
using UnityEngine;

public class RotatorScript : MonoBehaviour {

    public bool BoundsCenterMode = false;
	public float Speed = 1.0f;
	public Vector3 RotateVector = new Vector3(0f,1f,0f);
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (BoundsCenterMode)
        {
            transform.RotateAround(renderer.bounds.center, RotateVector, Speed * Time.deltaTime);
        }
        else
        {
            transform.RotateAround(transform.position, RotateVector, Speed * Time.deltaTime);
        }
	}
}
