using UnityEngine;

/// <summary>
/// An on-screen steering wheel. Angle is in degrees from straight up to the touch around the rect's
/// centre, clockwise positive, within ±maxAngle, and 0 with no touch in ControlRect.
/// </summary>
public class WheelControl : MonoBehaviour
{
    public Rect ControlRect;
    public float maxAngle = 90;
    public float Angle = 0;

    void Update()
    {
        Angle = 0;
        foreach (Touch touch in Input.touches)
        {
            // Touches count from the bottom left, GUI rects from the top left.
            Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
            if (ControlRect.Contains(point))
            {
                float angle = Mathf.Atan2(point.x - ControlRect.center.x, ControlRect.center.y - point.y) * Mathf.Rad2Deg;
                Angle = Mathf.Clamp(angle, -maxAngle, maxAngle);
            }
        }
    }

    void OnGUI()
    {
        GUI.Box(ControlRect, name);
    }
}
