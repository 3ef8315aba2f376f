using UnityEngine;

public class LifetimeDestroyer : MonoBehaviour
{
    public float LifeTime;

    private float timer = 0;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Removes the object after LifeTime seconds of frame time. With zero, it goes on the
        // second frame.
        if (timer > LifeTime)
        {
            Destroy(gameObject);
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
