using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the level as a person would: gas, wheel, let go, then the car meets the boxes and stands in
/// both parking zones, reported as physics would.
/// </summary>
public static class Program
{
    static Level level;

    public static void Main()
    {
        level = Level.Build();
        Scene.RunFrame();
        ParkingController parking = level.Parking;

        Console.WriteLine("Holding the gas:");
        Input.touches = new[] { Level.TouchAt(parking.acceleration.ControlRect, 0) };
        Play(3);
        Console.WriteLine("Turning the wheel right:");
        Input.touches = new[] { Level.TouchAt(parking.acceleration.ControlRect, 0), Level.TouchAt(parking.wheel.ControlRect, 60) };
        Play(2);
        Console.WriteLine("Letting go:");
        Input.touches = new Touch[0];
        Play(1);

        foreach (GameObject box in level.Boxes)
        {
            level.Car.gameObject.SendMessage("OnCollisionEnter", new Collision(box));
            Scene.RunFrame();
            Console.WriteLine("Met " + box.name + ", HUD: " + string.Join(" | ", GUI.drawn));
        }
        foreach (ColCotroller zone in parking.colliders)
        {
            zone.gameObject.SendMessage("OnTriggerStay", level.Car.GetComponent<Collider>());
        }
        Scene.RunFrame();
        Console.WriteLine("Standing in both zones, HUD: " + string.Join(" | ", GUI.drawn));
        Console.WriteLine("Sounds played: " + string.Join(", ", level.Sound.GetComponent<AudioSource>().playedClips.Concat(level.Audio.audioSource.playedClips).Select(c => c.name).Distinct()));
    }

    static void Play(float seconds)
    {
        for (int i = 0; i < seconds * 2; i++)
        {
            Level.Run(0.5f);
            Console.WriteLine(string.Format("  t={0:F1}s speed={1:F2} m/s gear={2} pitch={3:F2} heading={4:F0}", Time.time, level.Speed, level.Car.CurrentGear, level.Audio.engineSource.pitch, level.Car.transform.localEulerAngles.y));
        }
    }
}
