/*
 * Simulates an arcade car on a Unity rigidbody. Start builds wheel colliders and graphic
 * hierarchies from the front and rear wheel transforms, then derives per-gear speed thresholds and
 * power caps from a speed-to-power table. Each physics step reads wheel grounding, adjusts
 * handbrake drag, friction and drag, updates engine power, then pushes the body and rotates it for
 * steering from the boost and steer inputs. Each frame Update picks the gear, watches for a car
 * left on its side, and moves, steers and spins the wheel graphics. RelativeSpeed,
 * RelativeEnginePower and CurrentGear expose the result to readers such as CarAudio.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarEngine : MonoBehaviour
{
    /// <summary>
    /// Per-wheel record built by SetupWheel: the collider, a graphic under it that follows the
    /// suspension and a tire graphic under that which spins; UpdateWheelGraphics refreshes
    /// WheelVelo and GroundSpeed.
    /// </summary>
    public class Wheel
    {
        public WheelCollider Collider;
        public Transform WheelGraphic;
        public Transform TireGraphic;

        public bool DriveWheel = false;
        public bool SteerWheel = false;

        public Vector3 LastEmitPosition = Vector3.zero;
        public float LastEmitTime = Time.time;
        public Vector3 WheelVelo = Vector3.zero;
        public Vector3 GroundSpeed = Vector3.zero;
    }

    /// <summary>
    /// Positive values drive forward and negative values brake or reverse; ParkingController writes
    /// any value from -1 to 1 here each frame.
    /// </summary>
    public float boost = 0; //-1 , 0 , 1
    /// <summary>
    /// Scaled by maximumTurn for the visual wheel angle, and used by ApplySteering as the side
    /// offset of the turning pivot.
    /// </summary>
    public float steer = 0; // -1 , 0, 1

    public float topSpeed = 50f;
    public float accel = 100;
    public float mobility = 1;
    public float suspensionRange = 0.1f;
    public float suspensionDamper = 50f;
    public float suspensionSpringFront = 18500;
    public float suspensionSpringRear = 9000;
    private float wheelRadius;
    /// <summary>
    /// Drag weights per car-space axis (sideways, up, forward); only x changes at runtime, lowered
    /// by the handbrake in CheckHandbrake.
    /// </summary>
    private Vector3 dragMultiplier = new Vector3(10, 50, 10);
    private float handbrakeXDragFactor = 0.5f;
    /// <summary>
    /// Overwritten in Start with dragMultiplier.x, so the recovery ceiling follows that vector
    /// rather than this default.
    /// </summary>
    private float initialDragMultiplierX = 3f;
    protected bool handbrake = false;
    public int numberOfGears = 5;
    public Transform centerOfMass;
    public Transform[] frontWheels;
    public Transform[] rearWheels;
    protected List<Wheel> wheels;
    WheelFrictionCurve wfc = new WheelFrictionCurve();
    public int friction;

    /// <summary>
    /// Power at topSpeed; the forward cap in a gear is this value scaled by gear / numberOfGears.
    /// </summary>
    private float EngineForceMax;

    /// <summary>
    /// Lower bound for negative (reverse) power, taken from TopRearSpeed.
    /// </summary>
    private float engineForceRear;

    private float[] engineForceValues;

    /// <summary>
    /// Indexed by gear from 0 to numberOfGears. With topSpeed 50 and 5 gears it holds 10, 10, 20,
    /// 30, 40, 50, so gear 0 (reverse) and gear 1 share the first step.
    /// </summary>
    private float[] gearSpeeds;

    protected float relativeEnginePower = 0f;
    protected float relativeSpeed = 0f;
    protected int currentGear;
    protected float currentEnginePower = 0f;

    struct STEP
    {
        public float Speed;
        public float EnginePower;

        public STEP(float speed, float enginePower)
        {
            this.Speed = speed; this.EnginePower = enginePower;
        }
    }

    protected int maximumTurn = 30;
    protected int minimumTurn = 10;

    /// <summary>
    /// Seconds spent rolled over; CarIsFlipped zeroes it whenever the car is upright.
    /// </summary>
    private float resetTimer = 0;
    private bool canSteer = false;
    private bool canDrive = false;
    protected Rigidbody rbody;
    protected Transform tform;
    /// <summary>
    /// World velocity from the previous CalculateEnginePower call, used there to spot a sudden loss
    /// of speed.
    /// </summary>
    private Vector3 rbodyVelocity;
    protected Vector3 relativeVelocity;
    public float TopRearSpeed = 15f;
    public float resetTime = 5f;
    private int wheelCount;
    private float handbrakeDirection;

    //Properties
    public float RelativeEnginePower { get { return relativeEnginePower; } }

    public float RelativeSpeed { get { return relativeSpeed; } }

    public int CurrentGear { get { return currentGear; } }

    //Methods
    public virtual void Awake()
    {
        // Cached once; Start and every update read these fields, and Unity runs Awake before them.
        rbody = rigidbody;
        tform = transform;
    }
    public virtual void Start()
    {
        wheels = new List<Wheel>();
        SetupWheelColliders();
        SetupCenterOfMass();
        SetupGears();
        // Recorded after setup so CheckHandbrake knows the normal sideways drag to drop from and
        // recover to.
        initialDragMultiplierX = dragMultiplier.x;
        // Seeds the previous velocity so the first sudden-stop check compares against the spawn
        // velocity.
        rbodyVelocity = rbody.velocity;
    }

    public virtual void Update()
    {
        relativeVelocity = tform.InverseTransformDirection(rbody.velocity);

        // Fraction of the current gear's top speed, doubled from gear 3 because 1 + currentGear /
        // 3 is integer division: gears 0 to 2 give 1, gears 3 to 5 give 2. In gear 3, with a
        // threshold of 30 and 25 forward, this gives 25 / 30 * 2 ≈ 1.67; the gear used is last
        // frame's, since UpdateGear runs below.
        relativeSpeed = (relativeVelocity.z / gearSpeeds[currentGear]) * (1 + currentGear / 3);

        CarIsFlipped();
        UpdateWheelGraphics(relativeVelocity);
        UpdateGear(relativeVelocity);
    }

    public virtual void FixedUpdate()
    {
        // Car-space velocity (x sideways, y up, z forward); every step below reads it.
        relativeVelocity = tform.InverseTransformDirection(rbody.velocity);
        // Runs first so the grounding flags used by power, boost and steering are current.
        CalculateState();
        // Must come before UpdateDrag, which reads the dragMultiplier.x set here.
        CheckHandbrake();
        UpdateFriction(relativeVelocity);
        UpdateDrag(relativeVelocity);
        if (canDrive)
        {
            // Power changes only while a rear wheel is grounded; in the air it keeps its last
            // value.
            CalculateEnginePower(relativeVelocity);
        }
        ApplyBoost(canDrive, relativeVelocity);
        ApplySteering(canSteer, relativeVelocity);
    }

    private void SetupWheelColliders()
    {
        SetupWheelFrictionCurve();

        // Front wheels are added first, so wheels[0] is the first front wheel, whose steer column
        // ApplyBoost pushes along.
        foreach (var wheelTransform in frontWheels)
        {
            wheels.Add(SetupWheel(wheelTransform, true));
        }

        foreach (var wheelTransform in rearWheels)
        {
            wheels.Add(SetupWheel(wheelTransform, false));
        }
    }

    private void SetupWheelFrictionCurve()
    {
        wfc = new WheelFrictionCurve();
        wfc.extremumSlip = 1f;
        wfc.extremumValue = 50f;
        wfc.asymptoteSlip = 2f;
        wfc.asymptoteValue = 25f;
        wfc.stiffness = 1f;
    }

    private Wheel SetupWheel(Transform wheelTransform, bool isFrontWheel)
    {
        // Builds a collider object parented to the car, a WheelGraphic child that
        // UpdateWheelGraphics moves with the suspension, and a TireGraphic child that it spins;
        // the wheel mesh is reparented under the tire at the end.
        GameObject wheelColliderGO = new GameObject(wheelTransform.name + "Collider");
        wheelColliderGO.transform.position = wheelTransform.position;
        wheelColliderGO.transform.rotation = wheelTransform.rotation;
        wheelColliderGO.transform.parent = tform;

        GameObject wheelGraphicGO = new GameObject("WheelGraphic");
        wheelGraphicGO.transform.position = wheelTransform.position;
        wheelGraphicGO.transform.rotation = wheelColliderGO.transform.rotation;
        wheelGraphicGO.transform.parent = wheelColliderGO.transform;

        GameObject tireGraphicGO = new GameObject("TireGraphic");
        tireGraphicGO.transform.position = wheelTransform.position;
        tireGraphicGO.transform.rotation = wheelGraphicGO.transform.rotation;
        tireGraphicGO.transform.parent = wheelGraphicGO.transform;

        WheelCollider wheelCollider = wheelColliderGO.AddComponent<WheelCollider>();
        wheelCollider.suspensionDistance = suspensionRange;
        // JointSpring is a struct, so a copy is edited and assigned back below; changing the
        // property's fields in place would not compile.
        JointSpring jointSpring = wheelCollider.suspensionSpring;
        if (isFrontWheel)
        {
            jointSpring.spring = suspensionSpringFront;
        }
        else
        {
            jointSpring.spring = suspensionSpringRear;
        }

        jointSpring.damper = suspensionDamper;
        wheelCollider.suspensionSpring = jointSpring;

        //INIT Wheels>
        Wheel wheel = new Wheel();
        wheel.Collider = wheelCollider;
        wheelCollider.sidewaysFriction = wfc;
        wheel.WheelGraphic = wheelGraphicGO.transform;
        wheel.TireGraphic = tireGraphicGO.transform;
        // Half the world-space height of the mesh bounds, measured before the mesh is reparented;
        // the field keeps the value from the last wheel set up.
        wheelRadius = wheelTransform.renderer.bounds.size.y / 2;
        wheel.Collider.radius = wheelRadius;
        // Aligns the collider with the car body however the wheel mesh was rotated; the graphic
        // children turn with it.
        wheelCollider.transform.localRotation = Quaternion.identity;
        if (isFrontWheel)
        {
            wheel.SteerWheel = true;
            wheelColliderGO.name = wheelTransform.name + " Steer Column";
        }
        else
        {
            wheel.DriveWheel = true;
        }

        // Reparented last, so the mesh inherits suspension travel and spin from the new objects.
        wheelTransform.parent = tireGraphicGO.transform;

        return wheel;
    }

    private void SetupCenterOfMass()
    {
        if (centerOfMass != null)
        {
            // localPosition is relative to the marker's parent, so the offset matches the body
            // frame only when the marker is a direct child of the car.
            rbody.centerOfMass = centerOfMass.localPosition;
        }
    }

    private void SetupGears()
    {
        gearSpeeds = new float[numberOfGears + 1];
        engineForceValues = new float[numberOfGears + 1];
        float velF = 0.2f;

        // Each gear from 1 adds a fifth of topSpeed, and slots 0 and 1 both get the first fifth;
        // with 5 gears the last slot equals topSpeed, and with more gears it goes beyond it.
        for (int i = 0; i <= numberOfGears; ++i)
        {
            if (i > 1)
            {
                gearSpeeds[i] = (topSpeed * velF) + gearSpeeds[i - 1];
            }
            else
            {
                gearSpeeds[i] = (topSpeed * velF);
            }

            engineForceValues[i] = SpeedToEnginePower(gearSpeeds[i]);
        }

        EngineForceMax = SpeedToEnginePower(topSpeed);
        engineForceRear = SpeedToEnginePower(TopRearSpeed);
    }

    protected void CheckHandbrake()
    {
        if (handbrake)
        {
            // The handbrake at once halves the sideways drag weight, from 10 to 5 with the default
            // vector.
            dragMultiplier.x = initialDragMultiplierX * handbrakeXDragFactor;
        }
        else
        {
            // Once released, the weight grows by half its value per second until it reaches the
            // initial value; at a 0.02 s step, 5 becomes 5.05.
            dragMultiplier.x = Mathf.Clamp(dragMultiplier.x + (dragMultiplier.x * Time.deltaTime / 2), initialDragMultiplierX * handbrakeXDragFactor, initialDragMultiplierX);
            handbrakeDirection = 0f;
        }
    }

    private void CarIsFlipped()
    {
        // A roll between 80 and 280 degrees means the car is on its side or upside down; the timer
        // must run past resetTime (5 s by default) without a break.
        if ((tform.localEulerAngles.z > 80) && (tform.localEulerAngles.z < 280))
        {
            resetTimer += Time.deltaTime;
        }
        else
        {
            resetTimer = 0;
        }
        if (resetTimer > resetTime)
        {
            FlipCar();
        }
    }

    private void FlipCar()
    {
        // Keeps the heading but rebuilds the rotation with world up, lifts the car 0.5 units, and
        // clears linear and angular velocity and engine power so the car restarts from rest.
        tform.rotation = Quaternion.LookRotation(tform.forward);
        tform.position += Vector3.up * 0.5f;
        rbody.velocity = Vector3.zero;
        rbody.angularVelocity = Vector3.zero;
        resetTimer = 0f;
        currentEnginePower = 0f;
    }

    private void UpdateWheelGraphics(Vector3 relativeVelocity)
    {
        wheelCount = -1;
        foreach (Wheel wheel in wheels)
        {
            wheelCount++;
            WheelCollider col = wheel.Collider;
            WheelHit wheelHit = new WheelHit();
            if (col.GetGroundHit(out wheelHit))
            {
                // Puts the graphic where the tire meets the ground: the collider radius plus the
                // contact point's height in the collider's frame.
                wheel.WheelGraphic.localPosition = Vector3.up * (col.radius + col.transform.InverseTransformPoint(wheelHit.point).y);
                wheel.WheelVelo = rbody.GetPointVelocity(wheelHit.point);
                wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);
            }
            else
            {
                // Airborne: the graphic hangs at full suspension travel below the collider.
                wheel.WheelGraphic.position = col.transform.position + (-col.transform.up * suspensionRange);
                if (wheel.SteerWheel)
                {
                    // Without ground contact the stored velocity decays 1% per frame, so the tire
                    // slows down.
                    wheel.WheelVelo *= 0.99f;
                }
                else
                {
                    // Rear wheels decay when there is no throttle, hold steady at boost 0.5 and
                    // gain 1% per frame at boost 1, so they spin up under throttle in the air.
                    wheel.WheelVelo *= 0.99f + (boost * 0.02f);
                }

                wheel.GroundSpeed = wheel.WheelGraphic.InverseTransformDirection(wheel.WheelVelo);

            }

            if (wheel.SteerWheel)
            {
                Vector3 angles = wheel.WheelGraphic.parent.localEulerAngles;
                // With maximumTurn 30, steer 0.5 turns the column 15 degrees.
                angles.y = steer * maximumTurn;
                wheel.WheelGraphic.parent.localEulerAngles = angles;
                // Rolls the tire by forward ground speed over radius, converted from radians to
                // degrees for this frame.
                wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / col.radius) * Time.deltaTime * Mathf.Rad2Deg);
            }
            else
            {
                // Rear tires stop spinning while the handbrake is held.
                if (!handbrake && wheel.DriveWheel)
                {
                    wheel.TireGraphic.Rotate(Vector3.right * (wheel.GroundSpeed.z / col.radius) * Time.deltaTime * Mathf.Rad2Deg);
                }
            }
        }
    }

    private void UpdateGear(Vector3 relativeVelocity)
    {
        // Gear 0 is chosen only when braking while already moving backward; otherwise the loop
        // picks the first gear whose threshold is not exceeded, capped at the last gear.
        if ((boost < 0) && (relativeVelocity.z < 0))
        {
            currentGear = 0;
        }
        else
        {
            int i = 1;
            // With thresholds 10, 20, 30, 40, 50, a forward speed of 25 stops at i = 3, and speeds
            // above 50 stay in gear 5.
            for (; relativeVelocity.z > gearSpeeds[i] && i < gearSpeeds.Length - 1; ++i) ;
            currentGear = i;
        }
    }

    private void UpdateDrag(Vector3 relativeVelocity)
    {
        //Formula Fdrag = velocity ^ 2 * dragCoefficient;
        Vector3 drag = new Vector3(-relativeVelocity.x * Mathf.Abs(relativeVelocity.x),
            -relativeVelocity.y * Mathf.Abs(relativeVelocity.y),
            -relativeVelocity.z * Mathf.Abs(relativeVelocity.z));
        // -v·|v| keeps drag opposite to motion on each axis: 10 forward gives -100, times the z
        // weight of 10, which is -1000.
        Vector3 resultDrag = Vector3.Scale(dragMultiplier, drag);

        // Holds while the handbrake is on or drag is still recovering: sideways drag weakens with
        // speed, and forward drag grows when moving along the body.
        if (initialDragMultiplierX > dragMultiplier.x)
        {
            // At rest the sideways drag is already 0; dividing by the zero speed would make it NaN.
            if (relativeVelocity.magnitude > 0)
            {
                // Divides by speed / (topSpeed / 2) with the default factor 0.5; at topSpeed 50, a
                // speed of 50 halves the sideways drag and a speed of 12.5 doubles it.
                resultDrag.x = resultDrag.x / (relativeVelocity.magnitude / (topSpeed / (1f + 2f * handbrakeXDragFactor)));
            }
            // The multiplier runs from 1 when moving sideways to 2 when moving straight ahead or
            // back.
            resultDrag.z = resultDrag.z * (1f + Mathf.Abs(Vector3.Dot(rbody.velocity.normalized, tform.forward)));
            resultDrag += rbody.velocity * Mathf.Clamp01(rbody.velocity.magnitude / topSpeed);
        }
        else
        {
            // Normal grip: sideways drag is scaled by topSpeed / speed, so at half of topSpeed it
            // is doubled.
            resultDrag.x = resultDrag.x * (topSpeed / relativeVelocity.magnitude);
        }

        if (Mathf.Abs(relativeVelocity.x) < 5f && !handbrake)
        {
            // Small side slips use a linear pull instead: slipping 3 sideways gives -60 before the
            // 1.5 factor below.
            resultDrag.x = -relativeVelocity.x * 20;
        }

        resultDrag.x *= 1.5f;
        // Built in car space, turned to world space and scaled by mass, so the resulting
        // acceleration does not depend on the car's mass.
        rbody.AddForce(tform.TransformDirection(resultDrag) * rbody.mass * Time.deltaTime);
    }

    private void UpdateFriction(Vector3 relativeVelocity)
    {
        float sidewaysForce = Mathf.Abs(relativeVelocity.x);
        float handBrakeForce = 0f;
        // Throttle against the direction of travel adds forward speed squared to the slip load;
        // Mathf.Sign(0) is 1, so coasting backward also counts.
        if (!HaveTheSameSign(relativeVelocity.z, boost))
        {
            handBrakeForce = relativeVelocity.z * relativeVelocity.z;
        }

        // Grip falls with slip, the asymptote twice as fast, and never goes below friction / 6
        // (integer division). With friction 600 and a sideways slip of 3, the extremum is 570, the
        // asymptote 540 and the floor 100.
        wfc.extremumValue = Mathf.Clamp(friction - (sidewaysForce + handBrakeForce) * 10, friction / 6, friction);
        wfc.asymptoteValue = Mathf.Clamp(friction - (sidewaysForce + handBrakeForce) * 20, friction / 6, friction);
        float brake = 0f;
        if (boost == 0 && Mathf.Abs(relativeVelocity.z) < 10f)
        {
            // Holding brake torque while coasting slowly: 500 at rest, 300 at 4 units and none at
            // 10.
            brake = 500f - 50 * Mathf.Abs(relativeVelocity.z);
        }

        foreach (Wheel item in wheels)
        {
            // The struct is copied into each collider, so every wheel gets this step's values,
            // with sideways and forward friction sharing one curve.
            item.Collider.sidewaysFriction = wfc;
            item.Collider.forwardFriction = wfc;
            item.Collider.brakeTorque = brake;
        }
    }

    private void CalculateEnginePower(Vector3 relativeVelocity)
    {
        // Gear 0 gives a forward cap of zero, and gear 3 of 5 gives 60% of EngineForceMax.
        float maxForce = EngineForceMax * currentGear / numberOfGears;
        // Integer division: with 5 gears, gear 0 gives 2 and every other gear gives 1 after the
        // clamp.
        float powerGearRatio = Mathf.Clamp(numberOfGears / (currentGear + 2), 1, 3);

        if (handbrake)
        {
            if (currentGear < 2 && boost != 0)//backward
            {
                // With the handbrake on in gears 0 or 1, any throttle adds power; otherwise power
                // drains at 500 per second.
                currentEnginePower = Mathf.Clamp(currentEnginePower + (Time.deltaTime * accel * powerGearRatio), -engineForceRear, maxForce);
            }
            else //forward
            {
                currentEnginePower = Mathf.Clamp(currentEnginePower - (Time.deltaTime * 500), 0, maxForce);
            }

        }
        else
        {
            if (boost > 0)//forward
            {
                // Throttle in gear 0 leaves power unchanged.
                if (currentGear > 0)
                {
                    currentEnginePower = Mathf.Clamp(currentEnginePower + (Time.deltaTime * accel * powerGearRatio), -engineForceRear, maxForce);
                }
            }
            else if (boost == 0)//none
            {
                // Coasting drains power at 500 per second, down to zero.
                currentEnginePower = Mathf.Clamp(currentEnginePower - (Time.deltaTime * 500), 0, maxForce);
            }
            else if (boost < 0) //backward
            {
                if (relativeVelocity.z > 0)
                {
                    currentEnginePower = Mathf.Clamp(currentEnginePower - (Time.deltaTime * currentEnginePower), 0, maxForce);//breakup
                }
                else
                {
                    // Once not moving forward, power goes negative at accel per second, down to
                    // -engineForceRear.
                    currentEnginePower = Mathf.Clamp(currentEnginePower - (Time.deltaTime * accel), -engineForceRear, 0);//backward
                }
            }
        }

        if (Mathf.Abs(rbodyVelocity.z) > 1f)
        {
            // Power is cut to zero if squared speed has fallen below half its previous value
            // (speed under about 71%) while the old world z velocity was above 1.
            if (Mathf.Abs(rbodyVelocity.sqrMagnitude * 0.5f) > Mathf.Abs(rbody.velocity.sqrMagnitude))
            {
                currentEnginePower = 0;
            }
        }

        // Stored only on steps with a grounded drive wheel, so the comparison spans any airborne
        // gap.
        rbodyVelocity = rbody.velocity;
        // Uses the same 1 + gear / 3 factor as relativeSpeed. CarAudio reads this for pitch. Reverse
        // (gear 0) has no forward cap, so it is measured against the reverse cap.
        relativeEnginePower = Mathf.Abs(currentEnginePower / (currentGear == 0 ? engineForceRear : maxForce)) * (1 + currentGear / 3);
    }

    void CalculateState()
    {
        // Both flags are cleared first; any grounded front wheel enables steering and any grounded
        // rear wheel enables driving.
        canDrive = false;
        canSteer = false;
        foreach (Wheel wheel in wheels)
        {
            if (wheel.Collider.isGrounded)
            {
                if (wheel.SteerWheel)//может поворачивать руль
                {
                    canSteer = true;
                }
                if (wheel.DriveWheel)//может полноценно развевать скорость
                {
                    canDrive = true;
                }
            }
        }
    }

    private void ApplyBoost(bool canDrive, Vector3 relativeVelocity)
    {
        //force values set here used to change the acceleration smoothly.
        float force = 0;
        if (canDrive)
        {
            // Throttle against the direction of travel gives boost × mass × 300, far above the
            // coasting term, so the car stops and reverses quickly.
            if (boost != 0 && (!HaveTheSameSign(boost, relativeVelocity.z)))
            {
                //stop boost ставили назад рулим вперед или наоборот, если скорость отличается по знаку
                force = (boost * rbody.mass) * 300;
            }
            else if (boost == 0)
            {
                //stop boost - возможно здесь тормоза-задания
                force = -Mathf.Sign(relativeVelocity.z) * rbody.mass;
            }
            else
            {
                force = currentEnginePower * rbody.mass;
            }

            if (currentGear < 2)
            {
                // Low gears get extra push that fades with speed: with a threshold of 10, the
                // force is multiplied by 10 at rest and by 1 at 9 units.
                force *= (gearSpeeds[currentGear] / (Mathf.Abs(relativeVelocity.z) + 1f));
            }
        }

        if (handbrake)
        {
            // The handbrake adds a mass-sized force against motion even when no wheel is grounded.
            force += -Mathf.Sign(relativeVelocity.z) * rbody.mass;
        }

        // Pushes along the first front wheel's steer column, which UpdateWheelGraphics turns with
        // steer, so the force follows the wheel angle.
        rbody.AddForce(wheels[0].WheelGraphic.parent.forward * Time.deltaTime * force);
    }

    private void ApplySteering(bool canSteer, Vector3 relativeVelocity)
    {
        if (canSteer)
        {
            if (steer != 0)
            {
                // Steer 1 gives 3 / sin 60° ≈ 3.46 and steer 0.5 gives 3 / sin 75° ≈ 3.11; the
                // pivot sits turnRadius × steer to the side.
                float turnRadius = 3 / Mathf.Sin((90 - steer * 30) * Mathf.Deg2Rad);
                // Yaw rate is forward speed over the radius, capped at ±1.2 with mobility 1. At 10
                // forward and steer 1, 10 / 3.46 ≈ 2.89 is capped to 1.2, about 69 degrees per
                // second.
                float steerVelocity = Mathf.Clamp(relativeVelocity.z / turnRadius,
                                                -1f - mobility / 5,
                                                1f + mobility / 5);//steer rotation

                tform.RotateAround(tform.position + tform.right * turnRadius * steer,
                                    tform.up,
                                    steerVelocity * Mathf.Rad2Deg * Time.deltaTime * steer);
            }

            // Removes 5% of yaw spin each step and caps it at ±5 rad/s.
            rbody.angularVelocity = new Vector3(rbody.angularVelocity.x, Mathf.Clamp(rbody.angularVelocity.y - (rbody.angularVelocity.y / 20), -5, 5), rbody.angularVelocity.z);
            if (handbrake)
            {
                // The direction of the handbrake turn comes from the current yaw spin and is
                // flipped when reversing.
                handbrakeDirection = Mathf.Clamp(rbody.angularVelocity.y * 5, -1f, 1f) * Mathf.Sign(relativeVelocity.z);

                // Pivots around the midpoint of the first two front wheels, so at least two are
                // needed; the turn rate peaks at half of topSpeed and falls to zero at topSpeed.
                tform.RotateAround((frontWheels[0].position + frontWheels[1].position) * 0.5f,
                            tform.up,
                            rbody.velocity.magnitude * Mathf.Clamp01(1f - rbody.velocity.magnitude / topSpeed) * handbrakeDirection * Time.deltaTime * 5);
            }
        }

    }

    /// <summary>
    /// Fits a parabola through three neighbouring table points and solves it for power at the given
    /// speed, rounded. The table must stay sorted by Speed. The search starts at 1 so steps[i - 1]
    /// exists and stops at Count - 2 so steps[i + 1] exists.
    /// </summary>
    private float SpeedToEnginePower(float Speed)
    {
        List<STEP> steps = new List<STEP>();

        steps.Add(new STEP(2.236f, 5));
        steps.Add(new STEP(3.162f, 10f));
        steps.Add(new STEP(4.472f, 20f));
        steps.Add(new STEP(5.916f, 35f));
        steps.Add(new STEP(7.071f, 50f));
        steps.Add(new STEP(10, 100f));
        steps.Add(new STEP(12.247f, 150f));
        steps.Add(new STEP(14.142f, 200f));
        steps.Add(new STEP(18.708f, 350f));
        steps.Add(new STEP(22.36f, 500f));
        steps.Add(new STEP(27.386f, 750f));
        steps.Add(new STEP(31.622f, 1000f));
        steps.Add(new STEP(38.70f, 1500f));
        steps.Add(new STEP(44.72f, 2000f));
        steps.Add(new STEP(50, 2500f));
        steps.Add(new STEP(59.16f, 3500f));
        steps.Add(new STEP(67.082f, 4500f));
        steps.Add(new STEP(77.46f, 6000f));
        steps.Add(new STEP(86.6f, 7500f));
        steps.Add(new STEP(94.86f, 9000f));
        steps.Add(new STEP(109.54f, 12000f));
        steps.Add(new STEP(122.47f, 15000f));

        int i = 1;
        while (i < steps.Count - 2 && steps[i].Speed < Speed)
        {
            i++;
        }

        // The parabola is fitted with power as x and speed as y, then solved for x. A speed of 10
        // stops the search at i = 5 and fits the points at power 50, 100 and 150, returning about
        // 100; speeds past the table extrapolate from its last three points.
        float[] eqK = GetParabolaMultipliers(steps[i - 1].EnginePower, steps[i - 1].Speed, steps[i].EnginePower, steps[i].Speed, steps[i + 1].EnginePower, steps[i + 1].Speed);
        float c = eqK[2] - Speed;
        // Solves a·p² + b·p + (c - Speed) = 0 and keeps the root (√D - b) / 2a.
        float Discriminant = Mathf.Sqrt(eqK[1] * eqK[1] - 4 * eqK[0] * c);
        float x2 = (Discriminant - eqK[1]) / (2 * eqK[0]);
        return Mathf.RoundToInt(x2);
    }

    protected float[] GetParabolaMultipliers(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        float[] eqk = new float[3];
        // Returns a, b and c of y = a·x² + b·x + c through the three points; b and c come from the
        // line through the first two points, corrected by a. The three x values must differ.
        eqk[0] = ((y3 - (x3 * (y2 - y1) + (x2 * y1 - x1 * y2)) / (x2 - x1)) / (x3 * (x3 - x1 - x2) + x1 * x2));
        eqk[1] = (y2 - y1) / (x2 - x1) - eqk[0] * (x1 + x2);
        eqk[2] = (x2 * y1 - x1 * y2) / (x2 - x1) + eqk[0] * x1 * x2;
        return eqk;
    }

    private bool HaveTheSameSign(float first, float second)
    {
        // Mathf.Sign returns 1 for zero, so zero counts as positive here.
        if (Mathf.Sign(first) == Mathf.Sign(second))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    float EvaluateSpeedToTurn(float speed)
    {
        // The turn limit falls linearly from maximumTurn at rest to minimumTurn at half of
        // topSpeed: 30 at rest, 20 at a quarter of topSpeed and 10 beyond half.
        if (speed > topSpeed / 2)
        {
            return minimumTurn;
        }
        float speedFactor = 1f - (speed / (topSpeed / 2));
        return minimumTurn + speedFactor * (maximumTurn - minimumTurn);
    }

    float EvaluateNormPower(float normPower)
    {
        if (normPower < 1)
        {
            // Maps 0 to 10 and 1 to 1 on one line; from 1 upward it continues from 1.0, dropping
            // 0.9 per unit to 0.1 at 2.
            return 10f - (normPower * 9f);
        }
        return 1.9f - (normPower * 0.9f);
    }

    float GetGearState()
    {
        Vector3 vel = tform.InverseTransformDirection(rbody.velocity);
        float prevSpeed = currentGear != 0 ? gearSpeeds[currentGear - 1] : 0;
        float gearState = ((vel.z - prevSpeed) / (gearSpeeds[currentGear - (int)prevSpeed]))
                         * (1f - currentGear * 0.1f) + currentGear * 0.1f;
        return gearState;
    }
}
