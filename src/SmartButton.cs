using UnityEngine;

/// <summary>
/// An on-screen pedal. Stay while any touch lies in ControlRect.
/// </summary>
public class SmartButton : MonoBehaviour
{
    public enum ButtonState
    {
        Released,
        Stay
    }

    public Rect ControlRect;
    public ButtonState buttonState = ButtonState.Released;

    void Update()
    {
        buttonState = ButtonState.Released;
        foreach (Touch touch in Input.touches)
        {
            // Touches count from the bottom left, GUI rects from the top left.
            if (ControlRect.Contains(new Vector2(touch.position.x, Screen.height - touch.position.y)))
            {
                buttonState = ButtonState.Stay;
            }
        }
    }

    void OnGUI()
    {
        GUI.Box(ControlRect, name);
    }
}
