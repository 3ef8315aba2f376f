// Stand-in for the Unity engine: rigidbodies and wheel colliders on the ground plane y = 0. Nothing
// else is simulated: no gravity, and contacts are reported by the host with SendMessage.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1;

        public void AddForce(Vector3 force) { velocity += force / mass * Time.deltaTime; }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
        }

        internal void Move()
        {
            transform.position += velocity * Time.deltaTime;
            float turn = angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
            if (turn > 0)
            {
                transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
            }
        }
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// Grounded while its centre is within radius + suspensionDistance of the ground plane. The
    /// other settings are kept only.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius, suspensionDistance, brakeTorque;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction, sidewaysFriction;

        public bool isGrounded { get { return Mathf.Abs(transform.position.y) <= radius + suspensionDistance; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 centre = transform.position;
            hit = new WheelHit { point = new Vector3(centre.x, 0, centre.z) };
            return isGrounded;
        }
    }

    public struct JointSpring
    {
        public float spring, damper;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    /// <summary>
    /// What the host reports with OnCollisionEnter and OnCollisionExit: the other object.
    /// </summary>
    public class Collision
    {
        public Collision(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }
}
