/*
 * Drives a CarPlayer in a parking level. Start lays out brake, throttle and steering-wheel
 * controls from the screen size and the default button size. Update turns them into boost and
 * steer each frame, and switches the interface to Win once every parking zone reports contact.
 */
using UnityEngine;

public class ParkingController : MonoBehaviour
{
    public SmartButton acceleration;
    public SmartButton brake;
    public WheelControl wheel;
    public ColCotroller[] colliders;

    public CarPlayer cp;
    private bool wasWin;
	void Start ()
    {
        float sizeY = Interface.FullScreen.height;
        float sizeX = Interface.FullScreen.width;
        float btnSizeX = Interface.defaultButtonSizeX;
        float btnSizeY = Interface.defaultButtonSizeY;
        
        brake.ControlRect = new Rect(btnSizeX * 0.5f, sizeY - btnSizeY * 2.55f, btnSizeX * 2, btnSizeY * 2);
        acceleration.ControlRect = new Rect(btnSizeX * 3.5f, sizeY - btnSizeY * 3f, btnSizeX * 2, btnSizeY * 2);
        wheel.ControlRect = new Rect(sizeX - btnSizeX * 3.5f, sizeY - btnSizeY * 3.5f, btnSizeX * 3, btnSizeY * 3);

	}
	
	void Update ()
    {
        // Brake wins when both buttons are held.
        if (brake.buttonState == SmartButton.ButtonState.Stay)
        {
            cp.boost = -1;
        }//back
        else if (acceleration.buttonState == SmartButton.ButtonState.Stay)
        {
            cp.boost = 1;
        }//+
        else
        {
            cp.boost = 0;
        }

        cp.steer = wheel.Angle / wheel.maxAngle;

        // In the editor, keyboard axes override the touch controls every frame.
        if (Application.isEditor)
        {
            cp.boost = Input.GetAxis("Vertical");
            cp.steer = Input.GetAxis("Horizontal"); // -1 , 0, 1
        }

        bool win = true;

        // Every zone must report contact, so an empty array counts as a win.
        for (int i = 0; i < colliders.Length; ++i)
        {
            if (colliders[i].isCollided == false)
            {
                win = false;
            }
        }

        if (win == true)
        {
            UserInterface.Instance.Mode = InterfaceMode.Win;
            // The sound plays once each time every zone becomes occupied, not on every frame.
            if (!wasWin)
            {
                SoundPlayer.PlaySound("win");
            }
        }
        wasWin = win;
	}
}
