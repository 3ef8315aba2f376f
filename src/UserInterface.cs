using UnityEngine;

/// <summary>
/// The level's HUD. Draws LeftUpText at the top left and, once the level is won or lost, the mode
/// across the middle.
/// </summary>
public class UserInterface : MonoBehaviour
{
    public static UserInterface Instance;
    public InterfaceMode Mode = InterfaceMode.Game;
    public string LeftUpText = "";

    void Awake()
    {
        Instance = this;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10, 10, Screen.width / 2, Screen.height / 10), LeftUpText);
        if (Mode != InterfaceMode.Game)
        {
            GUI.Label(new Rect(0, Screen.height * 0.45f, Screen.width, Screen.height / 10), Mode.ToString());
        }
    }
}
