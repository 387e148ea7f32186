// Stand-in for the Unity engine (physics): Physics queries over the live colliders, LayerMask,
// and the trigger bookkeeping that EngineHost.PhysicsStep runs each fixed step.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        internal static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.Live) list.Add(c);
            return list;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue; // triggers are hit too, as by default
                if (c.World().Raycast(ray, maxDistance, out float d, out Vector3 n))
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray, out RaycastHit h, maxDistance, layerMask);

        // Trigger pairs overlapping after the last fixed step.
        static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        internal static void ForgetContacts() { s_Touching.Clear(); }

        // Each fixed step: a pair (at least one a trigger, not on one object or one rigidbody) that starts
        // overlapping sends OnTriggerEnter to both sides, one that stops sends OnTriggerExit. Pairs whose
        // collider was disabled, deactivated or destroyed are dropped without a message, as in Unity.
        internal static void StepTriggers()
        {
            List<Collider> live = LiveColliders();
            var shapes = new Shape[live.Count];
            var boxes = new Bounds[live.Count];
            var bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++) { shapes[i] = live[i].World(); boxes[i] = shapes[i].Bounds(); bodies[i] = live[i].attachedRigidbody; }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!boxes[i].Intersects(boxes[j]) || !shapes[i].Overlaps(shapes[j])) continue;
                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(key);
                }
            var entered = new List<(Collider, Collider)>();
            foreach (var p in now) if (!s_Touching.Contains(p)) entered.Add(p);
            var exited = new List<(Collider, Collider)>();
            foreach (var p in s_Touching) if (!now.Contains(p) && p.Item1.Live && p.Item2.Live) exited.Add(p);
            s_Touching = now;
            foreach (var p in exited) { Send(p.Item1, p.Item2, "OnTriggerExit"); Send(p.Item2, p.Item1, "OnTriggerExit"); }
            foreach (var p in entered) { Send(p.Item1, p.Item2, "OnTriggerEnter"); Send(p.Item2, p.Item1, "OnTriggerEnter"); }
        }

        // The message goes to the collider's object and, if different, to its rigidbody's object.
        static void Send(Collider self, Collider other, string message)
        {
            if (self == null || other == null) return;
            GameObject go = self.gameObject;
            go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }

    [Serializable]
    public struct LayerMask
    {

        // Unity's built-in layers; the host names more with EngineHost.DefineLayer.
        internal static readonly string[] Names = new string[32];
        static LayerMask()
        {
            Names[0] = "Default"; Names[1] = "TransparentFX"; Names[2] = "Ignore Raycast"; Names[4] = "Water"; Names[5] = "UI";
        }
        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
