/*
 * Tests for the touch controls: they press the gas, brake and steering wheel through simulated
 * screen touches and check the car's speed, gear, engine power, boost and steer. One test uses
 * editor input axes instead. Each case builds a level, runs one frame, sets the static
 * Input.touches, advances time with Level.Run and then asserts. A test that needs a second setup
 * calls Level.Build again and repeats the same steps.
 */
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ControlTests
{
    [Fact]
    public void GasDrivesForwardAndBrakeFromRestRollsBack()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0) };
        Level.Run(0.5f);
        // These are sampled after half a second so that the checks below can show speed and engine
        // power still rising while the gas is held for another 1.5 seconds.
        float speed = level.Speed, power = level.Car.RelativeEnginePower;
        Level.Run(1.5f);
        Assert.True(speed > 0 && level.Speed > speed);
        Assert.True(level.Car.CurrentGear >= 1 && level.Car.RelativeEnginePower > power);

        level = Level.Build();
        Scene.RunFrame();
        // From rest, the brake must drive the car backwards: speed below zero, gear 0 and engine
        // power within 0 to 1.
        Input.touches = new[] { Level.TouchAt(level.Parking.brake.ControlRect, 0) };
        Level.Run(1);
        Assert.True(level.Speed < 0);
        Assert.Equal(0, level.Car.CurrentGear);
        Assert.InRange(level.Car.RelativeEnginePower, 0, 1);

        // A slow car's first gear tops out below the engine power table.
        level = Level.Build();
        level.Car.topSpeed = 10;
        Scene.RunFrame();
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0) };
        Level.Run(1);
        // Only forward motion is checked for the slow car, not its gear or engine power.
        Assert.True(level.Speed > 0);
    }

    [Fact]
    public void BrakeWinsOverGasAndTouchesOutsideTheRectsDoNothing()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        // Gas and brake are held together, and a boost of -1 shows the brake takes precedence.
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0), Level.TouchAt(level.Parking.brake.ControlRect, 0) };
        Level.Run(0.1f);
        Assert.Equal(-1, level.Car.boost);
        // A touch built straight from screen coordinates at the screen centre lies outside every
        // control rect, so boost and steer must fall back to 0.
        Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2) } };
        Level.Run(0.1f);
        Assert.Equal(0, level.Car.boost);
        Assert.Equal(0, level.Car.steer);
    }

    [Fact]
    public void WheelTurnedRightSteersRightAndReleasedCentres()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Rect wheel = level.Parking.wheel.ControlRect;
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0) };
        Level.Run(1);
        // A nonzero second argument to TouchAt is what turns the wheel here, and the test expects
        // it to read as a right turn while the gas stays held.
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0), Level.TouchAt(wheel, wheel.width / 4) };
        Level.Run(1);
        // The steering column is three parents above the first front wheel. Its local yaw must
        // land within 1 to 90 degrees, and after a second of driving the car body must have turned
        // 1 to 180 degrees.
        Transform steerColumn = level.Car.frontWheels[0].parent.parent.parent;
        Assert.True(level.Car.steer > 0);
        Assert.InRange(steerColumn.localEulerAngles.y, 1, 90);
        Assert.InRange(level.Car.transform.localEulerAngles.y, 1, 180);

        // An empty touch array releases the wheel, and steer must return to 0 within a tenth of a
        // second.
        Input.touches = new Touch[0];
        Level.Run(0.1f);
        Assert.Equal(0, level.Car.steer);
    }

    [Fact]
    public void WheelAngleStopsAtMaxAngle()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Rect wheel = level.Parking.wheel.ControlRect;
        // Left of and below the centre is past a quarter turn to the left.
        Input.touches = new[] { new Touch { position = new Vector2(wheel.x + 1, Screen.height - wheel.y - wheel.height + 1) } };
        Level.Run(0.1f);
        // Exactly -1 shows the angle is clamped at full left lock rather than going past it.
        Assert.Equal(-1, level.Car.steer);
    }

    [Fact]
    public void InTheEditorAxesReplaceTouch()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Application.isEditor = true;
        Input.SetAxis("Vertical", 1);
        Input.SetAxis("Horizontal", -0.5f);
        // The brake touch is kept on purpose. With isEditor set, boost 1 and steer -0.5 copy the
        // Vertical and Horizontal axes, so the touch is ignored.
        Input.touches = new[] { Level.TouchAt(level.Parking.brake.ControlRect, 0) };
        Level.Run(0.1f);
        Assert.Equal(1, level.Car.boost);
        Assert.Equal(-0.5f, level.Car.steer);
    }
}
