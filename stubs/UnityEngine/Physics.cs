// A plain stand-in for the Unity engine (not the engine): rigidbodies, colliders, Physics queries and the nav agent.
// No physics engine: bodies move by velocity when the host steps a frame, and the host delivers contacts.
// A non-trigger collider without a Rigidbody (a wall) is solid to a moving body; an agent walks inside the host's walkable area.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public RigidbodyConstraints constraints;
        public bool isKinematic;

        /// <summary>One fixed step: position += velocity * dt, frozen axes left as they are; no gravity (no ground).
        /// A step that would take the body into a solid it is not already in does not happen.</summary>
        internal void Move(float dt, List<Collider> solids)
        {
            if (isKinematic) return;
            var d = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) d.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) d.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) d.z = 0f;
            var from = transform.position;
            var inside = solids.FindAll(Touches);
            transform.position += d;
            if (solids.Exists(s => !inside.Contains(s) && Touches(s))) transform.position = from;
        }

        /// <summary>One of the body's own non-trigger colliders overlaps the solid, and the pair is not ignored.</summary>
        bool Touches(Collider solid)
        {
            foreach (var c in gameObject.comps)
                if (c is Collider own && Physics.Live(own) && !own.isTrigger && !Physics.GetIgnoreCollision(own, solid) && Physics.Overlap(own.bounds, solid.bounds))
                    return true;
            return false;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        /// <summary>World centre and half size (rotation ignored).</summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(Size(), Abs(transform.lossyScale)));
        internal virtual Vector3 Size() => Vector3.one;
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Size() => size;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 Size() => Vector3.one * (radius * 2f);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        /// <summary>0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;
        internal override Vector3 Size()
        {
            float d = radius * 2f, h = Math.Max(height, d);
            return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
        }
    }

    public class Collision
    {
        public Collision(Collider other) { collider = other; }
        /// <summary>The other collider.</summary>
        public Collider collider { get; }
    }

    public static class Physics
    {
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
        public static bool GetIgnoreCollision(Collider a, Collider b) => ignored.Contains((a, b));
        internal static void Clear() => ignored.Clear();

        internal static bool Live(Collider col) => !col.destroyed && col.enabled && col.gameObject.activeInHierarchy;

        /// <summary>The boxes share some volume: touching faces don't count.</summary>
        internal static bool Overlap(Bounds a, Bounds b)
            => a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;

        /// <summary>Live non-trigger colliders on objects without a Rigidbody: the walls a moving body stops at.</summary>
        internal static List<Collider> Solids()
        {
            var r = new List<Collider>();
            foreach (var c in Engine.components)
                if (c is Collider col && Live(col) && !col.isTrigger && col.gameObject.GetComponent<Rigidbody>() == null) r.Add(col);
            return r;
        }

        /// <summary>Live enabled colliders whose bounds centre lies within radius + the collider's largest half size.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var r = new List<Collider>();
            foreach (var c in Engine.components)
            {
                if (!(c is Collider col) || !Live(col)) continue;
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                if (col.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) continue;
                var b = col.bounds;
                // The sphere touches the box when the box's closest point to its centre lies within the radius.
                var closest = new Vector3(Mathf.Clamp(position.x, b.min.x, b.max.x), Mathf.Clamp(position.y, b.min.y, b.max.y), Mathf.Clamp(position.z, b.min.z, b.max.z));
                if (Vector3.Distance(closest, position) <= radius) r.Add(col);
            }
            return r.ToArray();
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to its destination at speed, keeping y, when the host steps a frame. A destination
    /// outside the walkable area the host gives (Engine.WalkableArea) is taken at the area's nearest point.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogError("SetDestination can only be called on an active agent"); return false; }
            var area = Engine.WalkableArea;
            destination = area == null ? target : new Vector3(Mathf.Clamp(target.x, area.Value.min.x, area.Value.max.x), target.y, Mathf.Clamp(target.z, area.Value.min.z, area.Value.max.z));
            hasPath = true;
            return true;
        }
        public void ResetPath()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogError("ResetPath can only be called on an active agent"); return; }
            hasPath = false;
        }

        internal void Move(float dt)
        {
            if (!hasPath || isStopped) return;
            var p = transform.position;
            var to = new Vector3(destination.x, p.y, destination.z) - p;
            float dist = to.magnitude;
            if (dist < 1e-4f) { hasPath = false; return; }
            transform.rotation = Quaternion.LookRotation(to);
            transform.position = dist <= speed * dt ? p + to : p + to * (speed * dt / dist);
        }
    }
}
