/*
 * Any trigger entry switches the interface to Loose and plays the "loose" sound.
 */
using UnityEngine;

public class Fence : MonoBehaviour
{

    void OnTriggerEnter()
    {
        UserInterface.Instance.Mode = InterfaceMode.Loose;
        SoundPlayer.PlaySound("loose");
    }
}
