/*
 * isCollided is true while any collider stays inside the trigger, and any exit clears it.
 */
using UnityEngine;

public class ColCotroller: MonoBehaviour
{
    public bool isCollided = false;

    void OnTriggerStay(Collider col)
    {
        isCollided = true;
    }

    void OnTriggerExit()
    {
        isCollided = false;
    }
}
