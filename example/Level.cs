using UnityEngine;

/// <summary>
/// The host's part: one level built from the game's classes as a scene would hold them. Art and
/// clips are blank placeholders.
/// </summary>
public class Level
{
    public UserInterface UI;
    public SoundPlayer Sound;
    public CarPlayer Car;
    public CarAudio Audio;
    public Collectioner Collector;
    public GameObject[] Boxes;
    public ParkingController Parking;
    public Fence Fence;
    public RotatorScript Coin;
    public RotateAroundScript Mill;
    public WaterSimple Water;

    public static Level Build()
    {
        Scene.Reset();
        Level level = new Level();
        level.UI = new GameObject("UI").AddComponent<UserInterface>();
        GameObject sound = new GameObject("Sound");
        sound.AddComponent<AudioSource>();
        level.Sound = sound.AddComponent<SoundPlayer>();
        level.Sound.Clips = new[] { Clip("win"), Clip("loose") };

        GameObject car = new GameObject("Car");
        car.transform.position = new Vector3(0, 0.35f, 0);
        car.AddComponent<Rigidbody>().mass = 1000;
        car.AddComponent<Collider>();
        level.Car = car.AddComponent<CarPlayer>();
        level.Car.friction = 60;
        level.Car.frontWheels = new[] { Wheel(car, "FrontLeft", -0.8f, 1.3f), Wheel(car, "FrontRight", 0.8f, 1.3f) };
        level.Car.rearWheels = new[] { Wheel(car, "RearLeft", -0.8f, -1.3f), Wheel(car, "RearRight", 0.8f, -1.3f) };
        level.Audio = car.AddComponent<CarAudio>();
        level.Audio.engineSource = car.AddComponent<AudioSource>();
        level.Audio.audioSource = car.AddComponent<AudioSource>();
        level.Audio.engineLoop = Clip("engine");
        level.Audio.jumpStart = Clip("jumpStart");
        level.Audio.jumpEnd = Clip("jumpEnd");
        level.Audio.hits = new[] { Clip("hit1"), Clip("hit2") };
        level.Collector = car.AddComponent<Collectioner>();
        level.Collector.ObjectTag = "box";
        level.Collector.ShowInfo = true;
        level.Collector.Explosion = Scene.Prefab("Explosion");
        level.Collector.Explosion.tag = "explosion";
        level.Collector.Explosion.AddComponent<LifetimeDestroyer>().LifeTime = 1;
        level.Boxes = new[] { Prop("Box1", new Vector3(-4, 0.5f, 15), 1), Prop("Box2", new Vector3(6, 0.5f, 25), 1) };
        foreach (GameObject box in level.Boxes)
        {
            box.tag = "box";
        }

        level.Parking = new GameObject("Parking").AddComponent<ParkingController>();
        level.Parking.acceleration = new GameObject("Gas").AddComponent<SmartButton>();
        level.Parking.brake = new GameObject("Brake").AddComponent<SmartButton>();
        level.Parking.wheel = new GameObject("Wheel").AddComponent<WheelControl>();
        level.Parking.colliders = new[] { new GameObject("Zone1").AddComponent<ColCotroller>(), new GameObject("Zone2").AddComponent<ColCotroller>() };
        level.Parking.cp = level.Car;
        level.Fence = new GameObject("Fence").AddComponent<Fence>();

        level.Coin = Prop("Coin", new Vector3(0, 1, 10), 0.5f).AddComponent<RotatorScript>();
        level.Coin.Speed = 90;
        level.Mill = Prop("MillBlade", new Vector3(20, 6, 0), 4).AddComponent<RotateAroundScript>();
        level.Mill.RotatePoint = new GameObject("MillAxle").transform;
        level.Mill.RotatePoint.position = new Vector3(20, 3, 0);
        level.Mill.RotateVector = new Vector3(1, 0, 0);
        level.Mill.Speed = 45;
        level.Water = Prop("Water", new Vector3(-30, 0, 0), 20).AddComponent<WaterSimple>();
        level.Water.offestValue = new Vector2(0.001f, 0.002f);
        return level;
    }

    /// <summary>
    /// A touch in screen pixels at the rect's centre moved by dx to the right.
    /// </summary>
    public static Touch TouchAt(Rect rect, float dx)
    {
        return new Touch { position = new Vector2(rect.center.x + dx, Screen.height - rect.center.y) };
    }

    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += Time.deltaTime)
        {
            Scene.RunFrame();
        }
    }

    public float Speed { get { return Car.transform.InverseTransformDirection(Car.rigidbody.velocity).z; } }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static Transform Wheel(GameObject car, string name, float x, float z)
    {
        Transform wheel = Prop(name, car.transform.TransformPoint(new Vector3(x, 0, z)), 0.7f).transform;
        wheel.parent = car.transform;
        return wheel;
    }

    static GameObject Prop(string name, Vector3 position, float size)
    {
        GameObject prop = new GameObject(name);
        prop.transform.position = position;
        prop.AddComponent<Renderer>().size = new Vector3(size, size, size);
        return prop;
    }
}
