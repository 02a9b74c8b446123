// Stand-in for UnityEngine's built-in components: physics (Rigidbody, colliders, HingeJoint,
// Collision, Physics.Raycast against colliders' bounds), audio, Camera, Light, LensFlare,
// ParticleSystem, and the assets Sprite and TextAsset.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing simulates bodies in this stub: velocity, constraints and isKinematic are only
        /// stored, unlike Unity's physics.
        /// </summary>
        public Vector3 velocity;
        public bool isKinematic;
        public float maxAngularVelocity = 7;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public Vector3 size = Vector3.one;
        internal bool Hit(Ray ray, out float distance)
        {
            // Slab test against an axis-aligned box whose size is size times lossyScale, centred
            // on the transform position; rotation and the collider's real shape are not used,
            // unlike Unity, so a MeshCollider is tested as a box too. An origin inside the box
            // hits at distance 0, where Unity misses that collider.
            Vector3 c = transform.position, half = Vector3.Scale(size, transform.lossyScale) / 2;
            float near = 0, far = float.MaxValue;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = (i == 0 ? c.x - half.x : i == 1 ? c.y - half.y : c.z - half.z);
                float hi = (i == 0 ? c.x + half.x : i == 1 ? c.y + half.y : c.z + half.z);
                if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return false; continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return false;
            }
            distance = near;
            return true;
        }
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class WheelCollider : Collider { public float steerAngle; }

    public struct JointLimits { public float min, max; }
    public class Joint : Component { public float breakForce = float.PositiveInfinity; }
    public class HingeJoint : Joint { public JointLimits limits; }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        internal static bool Ignores(Collider a, Collider b) => ignored.Contains((a, b));

        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            float best = maxDistance;
            // Trigger colliders are always skipped here, while Unity's Raycast hits them by
            // default.
            foreach (var c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger))
                if (c.Hit(ray, out float d) && d <= best)
                {
                    best = d;
                    hit = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
                }
            return hit.collider != null;
        }
    }

    public class AudioClip : Object { public float length { get; internal set; } }

    // Playback runs in real time; a clip is playing until its length has passed.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, minDistance = 1;
        float startedAt = -1;
        internal AudioClip lastOneShot;
        internal int oneShots;
        public bool isPlaying => clip && startedAt >= 0 && Time.realtimeSinceStartup - startedAt < clip.length;
        public void Play() => startedAt = Time.realtimeSinceStartup;
        public void Stop() => startedAt = -1;
        public void PlayOneShot(AudioClip c) { lastOneShot = c; oneShots++; }
    }

    public class Camera : Behaviour { public float fieldOfView = 60; }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public class Light : Behaviour { public LightType type = LightType.Point; }
    public class LensFlare : Behaviour { public float brightness = 1; }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Sprite : Object { }
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
