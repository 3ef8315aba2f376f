/*
 * Counts objects carrying ObjectTag at Start. Each collision with one spawns Explosion at its
 * pose, counts it and destroys it, and Update switches the interface to Win once all are
 * collected.
 */
using UnityEngine;

public class Collectioner : MonoBehaviour
{
    public GameObject Explosion;
    public string ObjectTag;
    public bool ShowInfo = false;
    public int TotalCount = 0;
    public int CurrentCount = 0;

    private void Start()
    {
        TotalCount = GameObject.FindGameObjectsWithTag(ObjectTag).Length;
    }

    private void Update()
    {
        if (ShowInfo)
        {
            UserInterface.Instance.LeftUpText = CurrentCount + "/" + TotalCount;
        }
        // With no tagged objects at Start, TotalCount is 0 and the level is won on the first
        // frame.
        if (CurrentCount >= TotalCount && UserInterface.Instance.Mode != InterfaceMode.Win)
        {
            UserInterface.Instance.Mode = InterfaceMode.Win;
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == ObjectTag)
        {
            if (Explosion != null)
            {
                Instantiate(Explosion, other.transform.position, other.transform.rotation);
            }
            CurrentCount++;
            Destroy(other.gameObject);
        }
    }
}
