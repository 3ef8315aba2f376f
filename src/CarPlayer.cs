/*
 * Player car that adds on-screen brake and throttle rectangles and a looping checkpoint index to
 * CarEngine; Start sizes the rectangles from the screen before base.Start builds the car.
 */
using UnityEngine;

public class CarPlayer : CarEngine
{
    public Texture2D gaz;
    public Texture2D tormoz;
    public Transform wheel;
    public GUIStyle buttonStyle;
    private Rect tormozRect;
    private Rect gazRect;
    public Transform[] checkPoints;
    public int ccp = 0;
    //// Use this for initialization
    public override void Start()
    {
        int width = Screen.width;
        int height = Screen.height;

        tormozRect = new Rect(0, height * 0.525f, width * 0.3f, height * 0.3f);
        gazRect = new Rect(width * 0.7f, height * 0.525f, width * 0.3f, height * 0.3f);
        base.Start();
    }

    //// Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public void NextCheckPoint()
    {
        // Wraps to 0 after the last checkpoint: with 3 checkpoints the index goes 0, 1, 2, 0.
        ccp = ccp + 1 >= checkPoints.Length ? 0 : ccp + 1;
    }
}
