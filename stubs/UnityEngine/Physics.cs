// Stand-in for the Unity engine: plain physics. Bodies move over a flat ground at y = 0 and stay
// upright (they turn about the vertical axis only). Grounded wheels push with motorTorque / radius
// along their heading, brake up to brakeTorque / radius without reversing, hold sideways slip by
// sidewaysFriction.stiffness, and the front steer angle turns the body. Sphere colliders of
// different bodies touch, push apart and call OnCollisionEnter once per contact.
// The ground's one shape is a Ramp that a scene places (stand-in only): wheels meet the ground at the
// ramp's height where they stand, a body climbing it takes the slope's upward speed, and off its far
// edge the body flies on with the speed it has and falls under gravity until the ground meets it again.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        internal Vector3 force, torque;

        public void AddForce(Vector3 f) { force += f; }
        public void AddForceAtPosition(Vector3 f, Vector3 position)
        {
            force += f;
            torque += Vector3.Cross(position - (transform.position + transform.rotation * centerOfMass), f);
        }
        public void AddRelativeTorque(Vector3 t) { torque += transform.TransformDirection(t); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 1f;
        internal Vector3 worldCenter { get { return transform.position; } }
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float radius = 0.4f;
        public float suspensionDistance = 0.2f;
        public WheelFrictionCurve sidewaysFriction = new WheelFrictionCurve { stiffness = 1f };
        internal float spin;

        /// <summary>Touching the ground: the wheel's bottom within suspension reach of the ground under it.</summary>
        public bool isGrounded { get { return enabled && gameObject.activeInHierarchy && transform.position.y - radius <= Physics.GroundHeight(transform.position) + suspensionDistance + 0.01f; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!isGrounded) return false;
            Vector3 p = transform.position;
            hit.point = new Vector3(p.x, Physics.GroundHeight(p), p.z);
            hit.normal = Vector3.up;
            return true;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(spin, steerAngle, 0f);
        }

        internal Vector3 heading
        {
            get
            {
                Vector3 h = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f) * Vector3.forward;
                return new Vector3(h.x, 0f, h.z).normalized;
            }
        }
    }

    public class ContactPoint
    {
        public Collider thisCollider;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
        public Vector3 relativeVelocity;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    /// <summary>Stand-in only (Unity builds ramps from meshes): a ramp standing on the ground, width
    /// wide, rising along the transform's forward from 0 at its position to height at length, where it
    /// drops away.</summary>
    public class Ramp : Component
    {
        internal float length = 12f;
        internal float width = 20f;
        internal float height = 4f;

        /// <summary>The surface's height at p where it is below p, else 0.</summary>
        internal float HeightAt(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            float y = height * local.z / length;
            return local.z >= 0f && local.z <= length && Math.Abs(local.x) <= width / 2f && y <= p.y ? y : 0f;
        }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0f, -9.81f, 0f);
        internal const int IgnoreCollisionLayer = 1;
        static readonly HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();

        internal static void Reset() { touching.Clear(); rampsFrame = -1; }

        static T[] Live<T>() where T : Component
        {
            return ((T[])Object.FindObjectsOfType(typeof(T))).Where(c => !(c is Collider k) || k.enabled).ToArray();
        }

        /// <summary>Casts against sphere colliders; a sphere holding the ray's start is not hit, as in Unity.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (SphereCollider s in Live<SphereCollider>())
            {
                Vector3 toCenter = s.worldCenter - ray.origin;
                if (toCenter.sqrMagnitude <= s.radius * s.radius) continue;
                float along = Vector3.Dot(toCenter, ray.direction);
                float gap = toCenter.sqrMagnitude - along * along;
                if (along < 0f || gap > s.radius * s.radius) continue;
                float distance = along - (float)Math.Sqrt(s.radius * s.radius - gap);
                if (distance > maxDistance || distance >= best) continue;
                best = distance;
                hitInfo.collider = s;
            }
            return hitInfo.collider != null;
        }

        static Ramp[] ramps;
        static int rampsFrame = -1;

        /// <summary>The ground's height under p: the highest ramp surface below p, else 0. The scene's
        /// ramps are looked up once a frame.</summary>
        internal static float GroundHeight(Vector3 p)
        {
            if (rampsFrame != Time.frameCount) { ramps = Live<Ramp>(); rampsFrame = Time.frameCount; }
            return ramps.Select(r => r.HeightAt(p)).DefaultIfEmpty(0f).Max();
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody body in Live<Rigidbody>())
                if (!body.isKinematic) Move(body, dt);
            Contacts();
        }

        static void Move(Rigidbody body, float dt)
        {
            Transform t = body.transform;
            WheelCollider[] wheels = body.GetComponentsInChildren<WheelCollider>().Where(w => w.enabled).ToArray();
            WheelCollider[] grounded = wheels.Where(w => w.isGrounded).ToArray();
            foreach (WheelCollider w in grounded) body.force += w.heading * (w.motorTorque / w.radius);

            Vector3 v = body.velocity + body.force / body.mass * dt;
            if (body.useGravity) v += gravity * dt;

            Vector3 forward = new Vector3(t.forward.x, 0f, t.forward.z).normalized;
            Vector3 right = new Vector3(forward.z, 0f, -forward.x);
            if (grounded.Length > 0)
            {
                // Brakes slow the body along its heading but never push it backwards.
                float brake = grounded.Sum(w => w.brakeTorque / w.radius) / body.mass * dt;
                float along = Vector3.Dot(v, forward);
                v -= forward * (Math.Abs(along) <= brake ? along : Math.Sign(along) * brake);
                // Sideways slip is held by the tyres' sideways stiffness.
                float stiffness = grounded.Average(w => w.sidewaysFriction.stiffness);
                v -= right * Vector3.Dot(v, right) * Mathf.Clamp01(stiffness * 5f * dt);
            }

            // Yaw: torque about the vertical axis, and the front wheels' steer angle.
            Vector3 spin = body.angularVelocity + body.torque / (body.mass * 2f) * dt;
            spin = new Vector3(0f, spin.y * (1f - Mathf.Clamp01(grounded.Length > 0 ? 5f * dt : 0f)), 0f);
            float yaw = spin.y * Mathf.Rad2Deg * dt;
            WheelCollider steering = grounded.FirstOrDefault(w => w.steerAngle != 0f && t.InverseTransformPoint(w.transform.position).z > 0f);
            if (steering != null && wheels.Length > 1)
            {
                float wheelbase = wheels.Max(w => t.InverseTransformPoint(w.transform.position).z) - wheels.Min(w => t.InverseTransformPoint(w.transform.position).z);
                if (wheelbase > 0.1f)
                    yaw += Vector3.Dot(v, forward) * (float)Math.Tan(steering.steerAngle * Mathf.Deg2Rad) / wheelbase * Mathf.Rad2Deg * dt;
            }
            Quaternion turn = Quaternion.AngleAxis(yaw, Vector3.up);
            t.rotation = turn * t.rotation;
            if (grounded.Length > 0) v = turn * v;

            v *= Mathf.Clamp01(1f - body.drag * dt);
            body.velocity = v;
            body.angularVelocity = spin;
            t.position += v * dt;
            foreach (WheelCollider w in wheels) w.spin = (w.spin + Vector3.Dot(v, forward) / w.radius * Mathf.Rad2Deg * dt) % 360f;

            // The ground (y = 0, or a ramp's surface): nothing sinks below it; a body it holds on a ramp
            // rises at the slope's speed, and keeps that speed off the edge.
            float lowest = t.position.y - GroundHeight(t.position);
            if (wheels.Length > 0) lowest = wheels.Min(w => w.transform.position.y - w.radius - GroundHeight(w.transform.position));
            else
            {
                SphereCollider[] spheres = body.GetComponentsInChildren<SphereCollider>();
                if (spheres.Length > 0) lowest = spheres.Min(s => s.worldCenter.y - s.radius - GroundHeight(s.worldCenter));
            }
            if (lowest < 0f)
            {
                t.position += new Vector3(0f, -lowest, 0f);
                if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                foreach (Ramp r in ramps.Where(r => r.HeightAt(t.position) > 0f))
                    body.velocity = new Vector3(body.velocity.x, Math.Max(body.velocity.y, Vector3.Dot(body.velocity, r.transform.forward) * r.height / r.length), body.velocity.z);
            }
            body.force = Vector3.zero;
            body.torque = Vector3.zero;
        }

        static void Contacts()
        {
            SphereCollider[] spheres = Live<SphereCollider>().Where(s => s.gameObject.layer != IgnoreCollisionLayer).ToArray();
            HashSet<(SphereCollider, SphereCollider)> now = new HashSet<(SphereCollider, SphereCollider)>();
            for (int i = 0; i < spheres.Length; i++)
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb) continue;
                    Vector3 gap = b.worldCenter - a.worldCenter;
                    float overlap = a.radius + b.radius - gap.magnitude;
                    if (overlap <= 0f) continue;
                    now.Add((a, b));
                    Vector3 normal = gap.magnitude > 1e-4f ? gap.normalized : Vector3.forward;
                    Vector3 va = ra ? ra.velocity : Vector3.zero, vb = rb ? rb.velocity : Vector3.zero;
                    float ia = ra && !ra.isKinematic ? 1f / ra.mass : 0f, ib = rb && !rb.isKinematic ? 1f / rb.mass : 0f;
                    if (ia + ib == 0f) continue;
                    // Push apart, and take out the closing speed (a slightly bouncy contact).
                    if (ia > 0f) ra.transform.position -= normal * overlap * ia / (ia + ib);
                    if (ib > 0f) rb.transform.position += normal * overlap * ib / (ia + ib);
                    float closing = Vector3.Dot(va - vb, normal);
                    if (closing > 0f)
                    {
                        float impulse = 1.2f * closing / (ia + ib);
                        if (ia > 0f) ra.velocity -= normal * impulse * ia;
                        if (ib > 0f) rb.velocity += normal * impulse * ib;
                    }
                    if (touching.Contains((a, b))) continue;
                    Notify(a, ra, va - vb);
                    Notify(b, rb, vb - va);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Notify(SphereCollider self, Rigidbody selfBody, Vector3 relative)
        {
            Collision collision = new Collision
            {
                contacts = new[] { new ContactPoint { thisCollider = self } },
                relativeVelocity = relative
            };
            Engine.SendCollision(self.gameObject, collision);
            if (selfBody && selfBody.gameObject != self.gameObject) Engine.SendCollision(selfBody.gameObject, collision);
        }
    }
}
