// Stand-in for the Unity engine (UnityEngine namespace): game objects, components, the messages the
// host sends, and ray tests against axis-aligned box colliders by layer. There is no hierarchy, and no
// contacts or triggers are simulated: the host sends those messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public int layer;
        public Transform transform;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // Calls the named method, private ones too, on each component; one without parameters gets none.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A message that no component handles is skipped silently, unlike Unity, whose
                // default logs a no-receiver error.
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        /// <summary>
        /// Searches only this object, as there is no hierarchy; Unity also searches the children.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 forward = Vector3.forward;

        // Only the facing direction is kept; worldUp does not roll it.
        public void LookAt(Vector3 worldPosition, Vector3 worldUp = default)
        {
            forward = (worldPosition - position).normalized;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing here moves the body by its velocity; Race.Run does that, where Unity's physics
        /// step would.
        /// </summary>
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        /// <summary>
        /// The mode is ignored and the change lands at once with no angular drag, where Unity adds
        /// it in its physics step.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity += torque * Time.fixedDeltaTime;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        public int numPositions
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; }

        public void Play() => isEmitting = true;

        public void Pause() => isEmitting = false;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color;
    }

    public class AudioClip
    {
        public string name;
    }

    // A device stand-in: playing writes one line naming the clip, volume and pitch.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip) =>
            Console.WriteLine($"sound {clip.name} volume {volume:0.00} pitch {pitch:0.00}");
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        /// <summary>
        /// Only "Default" is known here; Unity also resolves its other built-in and project layers.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction);
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        public BoxCollider()
        {
            Physics.colliders.Add(this);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Rigidbody rigidbody;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        internal static readonly List<BoxCollider> colliders = new List<BoxCollider>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // Hits the nearest box in front of the origin within maxDistance; a box the ray starts in is
        // not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance,
            int layerMask = -1)
        {
            hitInfo = default;
            var dir = direction.normalized;
            var nearest = maxDistance;
            var found = false;
            foreach (var box in colliders)
            {
                var min = box.transform.position + box.center - box.size / 2;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                var axis = 0;
                for (var i = 0; i < 3; i++)
                {
                    var a = (min[i] - origin[i]) / dir[i];
                    var b = (min[i] + box.size[i] - origin[i]) / dir[i];
                    if (Math.Min(a, b) > enter)
                    {
                        enter = Math.Min(a, b);
                        axis = i;
                    }

                    exit = Math.Min(exit, Math.Max(a, b));
                }

                if ((layerMask & 1 << box.gameObject.layer) == 0 || enter < 0 || enter > exit || enter > nearest)
                {
                    continue;
                }

                nearest = enter;
                found = true;
                var side = -Math.Sign(dir[axis]);
                hitInfo.point = origin + dir * enter;
                hitInfo.normal = new Vector3(axis == 0 ? side : 0, axis == 1 ? side : 0, axis == 2 ? side : 0);
            }

            return found;
        }
    }
}
