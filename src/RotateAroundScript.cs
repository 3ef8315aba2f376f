using UnityEngine;

public class RotateAroundScript : MonoBehaviour 
{
	public float Speed = 1.0f;
	public Transform RotatePoint;
	public Vector3 RotateVector = new Vector3(0f,1f,0f);

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Speed is degrees per second. RotatePoint must be set.
		transform.RotateAround(RotatePoint.position, RotateVector, Speed * Time.deltaTime);
	}
}
