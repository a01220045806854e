// Stand-in for Unity's scene objects (Object, GameObject, Component, MonoBehaviour, Transform):
// only what the scripts use. The objects live in Engine, which plays their frames.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            Engine.destroying.Add(obj);
        }

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        /// <summary>
        /// An object is still found after Destroy in this stub, since it stays in Engine's list;
        /// Unity's Find returns only live, active objects.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(obj => obj.name == name);

        /// <summary>
        /// Awake waits for the next Engine.Frame in this stub, whereas Unity runs it inside
        /// AddComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.added.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => (T)components.Find(component => component is T);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public AudioSource audio => GetComponent<AudioSource>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public HingeJoint hingeJoint => GetComponent<HingeJoint>();
        public ConstantForce constantForce => GetComponent<ConstantForce>();

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component {
        /// <summary>Runs the routine to its first yield now, and on from there in each frame.</summary>
        public void StartCoroutine(IEnumerator routine) {
            if (routine.MoveNext()) {
                Engine.coroutines.Add((this, routine));
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>A child keeps its place relative to its parent.</summary>
    public class Transform : Component {
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;
        Transform parentTransform;

        public Vector3 position {
            get => parent ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Transform parent {
            get => parentTransform;
            set {
                Vector3 keptPosition = position;
                Quaternion keptRotation = rotation;
                parentTransform = value;
                position = keptPosition;
                rotation = keptRotation;
            }
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
    }
}
