/*
 * Tests for the game rules: win, loss, sounds and recovery of an overturned car. Each test sends
 * Unity messages such as OnTriggerStay, OnTriggerEnter and OnCollisionEnter straight to scene
 * objects, then runs frames. Results are read from the UI mode, from the strings recorded in
 * GUI.drawn and from the clip names each AudioSource records in playedClips. SoundPlayer.Enabled
 * is static, so tests that switch it off restore it in a finally block to keep later tests from
 * running silent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
    static string[] Played(AudioSource source)
    {
        // Clip names are returned in play order, so assertions can compare plain strings and their
        // order.
        return source.playedClips.Select(c => c.name).ToArray();
    }

    [Fact]
    public void CarOnItsRoofLongerThanResetTimeIsSetUpright()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Transform car = level.Car.transform;
        car.rotation = Quaternion.Euler(0, 0, 180);
        // Just under resetTime the car must still be upside down.
        Level.Run(level.Car.resetTime - 0.1f);
        Assert.Equal(180, car.localEulerAngles.z, 1);

        // Past resetTime the car is upright again, placed at height 0.85 and fully stopped.
        Level.Run(0.2f);
        Assert.InRange(car.localEulerAngles.z, 0, 0.1f);
        Assert.Equal(0.85f, car.position.y, 3);
        Assert.Equal(0, level.Car.rigidbody.velocity.magnitude);
    }

    [Fact]
    public void AllZonesOccupiedWinsAndOneLeftDoesNot()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        Collider car = level.Car.GetComponent<Collider>();
        GameObject[] zones = level.Parking.colliders.Select(c => c.gameObject).ToArray();
        zones[0].SendMessage("OnTriggerStay", car);
        zones[1].SendMessage("OnTriggerStay", car);
        // Zone 1 is entered and then left, so only zone 0 stays occupied and the mode must remain
        // Game.
        zones[1].SendMessage("OnTriggerExit");
        Scene.RunFrame();
        Assert.Equal(InterfaceMode.Game, level.UI.Mode);

        zones[1].SendMessage("OnTriggerStay", car);
        Scene.RunFrame();
        // With every zone occupied the mode turns to Win and "Win" is drawn. The clip list is read
        // after one more frame.
        Assert.Equal(InterfaceMode.Win, level.UI.Mode);
        Assert.Contains("Win", GUI.drawn);
        Scene.RunFrame();
        Assert.Equal(new[] { "win" }, Played(level.Sound.GetComponent<AudioSource>()));
    }

    [Fact]
    public void EnteringTheFenceLosesAndWithSoundOffIsSilent()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        // No frame is run here, so the switch to Loose and the "loose" clip follow directly from
        // the trigger message.
        level.Fence.gameObject.SendMessage("OnTriggerEnter");
        Assert.Equal(InterfaceMode.Loose, level.UI.Mode);
        Assert.Equal(new[] { "loose" }, Played(level.Sound.GetComponent<AudioSource>()));

        level = Level.Build();
        Scene.RunFrame();
        // Sound is switched off after the level is built. The loss still happens, but no clip is
        // recorded.
        SoundPlayer.Enabled = false;
        try
        {
            level.Fence.gameObject.SendMessage("OnTriggerEnter");
        }
        finally
        {
            SoundPlayer.Enabled = true;
        }
        Assert.Equal(InterfaceMode.Loose, level.UI.Mode);
        Assert.Empty(level.Sound.GetComponent<AudioSource>().playedClips);
    }

    [Fact]
    public void CollectedObjectsExplodeAreRemovedAndCountedToWin()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        GameObject car = level.Car.gameObject;
        car.SendMessage("OnCollisionEnter", new Collision(level.Boxes[0]));
        Scene.RunFrame();
        // After a frame the hit box is destroyed, an explosion stands at its position and the
        // counter reads 1/2 while play goes on.
        Assert.False(level.Boxes[0]);
        Assert.Equal(level.Boxes[0].transform.position, GameObject.FindGameObjectsWithTag("explosion").Single().transform.position);
        Assert.Contains("1/2", GUI.drawn);
        Assert.Equal(InterfaceMode.Game, level.UI.Mode);

        car.SendMessage("OnCollisionEnter", new Collision(level.Boxes[1]));
        Scene.RunFrame();
        Assert.Contains("2/2", GUI.drawn);
        // Collecting the last of the two boxes wins the game.
        Assert.Equal(InterfaceMode.Win, level.UI.Mode);
    }

    [Fact]
    public void EnginePitchFollowsTheGasAndEventsPlayTheirClips()
    {
        Level level = Level.Build();
        Level.Run(0.1f);
        AudioSource engine = level.Audio.engineSource;
        // The idle pitch is sampled before the gas is held for two seconds, so the later check
        // shows the engine pitch rising with the gas.
        float pitch = engine.pitch;
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0) };
        Level.Run(2);
        Assert.True(engine.isPlaying && engine.loop);
        Assert.True(engine.pitch > pitch);

        GameObject car = level.Car.gameObject, ground = new GameObject("Ground") { tag = "ground" };
        car.SendMessage("OnCollisionEnter", new Collision(ground));
        car.SendMessage("OnCollisionExit", new Collision(ground));
        car.SendMessage("OnCollisionEnter", new Collision(level.Fence.gameObject));
        string[] played = Played(level.Audio.audioSource);
        // Touching the ground plays jumpEnd and leaving it plays jumpStart. The first two clips
        // are checked in that order.
        Assert.Equal(new[] { "jumpEnd", "jumpStart" }, played.Take(2));
        // A fence collision plays one of the two hit clips, picked at random.
        Assert.Contains(played[2], new[] { "hit1", "hit2" });
    }

    [Fact]
    public void WithSoundOffTheEnginePitchStays()
    {
        Level level = Level.Build();
        // Sound is off only during the first frame, yet the audio component stays disabled
        // afterwards. The pitch stays at 1, the engine never plays and collisions record no clips.
        SoundPlayer.Enabled = false;
        try
        {
            Scene.RunFrame();
        }
        finally
        {
            SoundPlayer.Enabled = true;
        }
        Input.touches = new[] { Level.TouchAt(level.Parking.acceleration.ControlRect, 0) };
        Level.Run(2);
        Assert.False(level.Audio.enabled);
        Assert.Equal(1, level.Audio.engineSource.pitch);
        Assert.False(level.Audio.engineSource.isPlaying);

        GameObject car = level.Car.gameObject, ground = new GameObject("Ground") { tag = "ground" };
        car.SendMessage("OnCollisionEnter", new Collision(ground));
        car.SendMessage("OnCollisionExit", new Collision(ground));
        car.SendMessage("OnCollisionEnter", new Collision(level.Fence.gameObject));
        Assert.Empty(level.Audio.audioSource.playedClips);
    }

    [Fact]
    public void NextCheckPointStepsAndWraps()
    {
        Level level = Level.Build();
        level.Car.checkPoints = new[] { new GameObject("A").transform, new GameObject("B").transform, new GameObject("C").transform };
        level.Car.NextCheckPoint();
        level.Car.NextCheckPoint();
        // With three checkpoints, two steps reach index 2 and a third wraps back to 0.
        Assert.Equal(2, level.Car.ccp);
        level.Car.NextCheckPoint();
        Assert.Equal(0, level.Car.ccp);
    }
}
