// Stand-in for the Unity engine (absent): colliders, rigidbodies and ray tests. Physics.Raycast is a real
// ray test against the enabled colliders of active objects in the scene whose layer the mask takes, nearest
// hit first; a ray starting inside a collider does not hit it. A box is tested in its transform's space
// (position, rotation, lossyScale, center, size). Rigidbodies hold their flags; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        /// <summary>The built-in layers by their index; a project layer gets the next free index (8 on) when first named.</summary>
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override bool Hit(Ray ray, out float distance)
        {
            // in the box's own space the ray is o + d*t with the same t as in the world
            var o = transform.InverseTransformPoint(ray.origin);
            var local = new Ray { origin = o, direction = transform.InverseTransformPoint(ray.origin + ray.direction) - o };
            var box = new Bounds(center, size);
            distance = 0;
            return !box.Contains(o) && box.IntersectRay(local, out distance);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (var c in Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.components).OfType<Collider>().ToList())
            {
                if (!c.enabled || !c.Hit(ray, out var d) || d > maxDistance || (found && d >= hit.distance)) continue;
                hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
                found = true;
            }
            return found;
        }
    }
}
