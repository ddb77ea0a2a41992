// Stand-in for Unity's built-in components that the scripts use: a rigid body, a sphere collider,
// a fixed joint, a camera, a renderer with its material, and TextMeshPro's text.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        Vector3 force;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        internal void Step(float deltaTime)
        {
            if (!isKinematic)
            {
                velocity = (velocity + force * (deltaTime / mass)) * System.Math.Max(0f, 1f - drag * deltaTime);
                position += velocity * deltaTime;
            }
            force = Vector3.zero;
        }
    }

    // A sphere around its object's position.
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    // Keeps its body at the offset to connectedBody that it had when connectedBody was set.
    public class FixedJoint : Component
    {
        Rigidbody connected;
        Vector3 offset;
        public Vector3 anchor;
        public Vector3 connectedAnchor;
        public bool enablePreprocessing = true;

        public Rigidbody connectedBody
        {
            get => connected;
            set
            {
                connected = value;
                if (value != null)
                {
                    offset = transform.position - value.position;
                }
            }
        }

        // The body that this joint moves this step, or null.
        internal Rigidbody Held
        {
            get
            {
                Rigidbody body = GetComponent<Rigidbody>();
                return body != null && !body.isKinematic && connected != null && connected.gameObject.activeInHierarchy ? body : null;
            }
        }

        internal void Hold()
        {
            Rigidbody body = Held;
            if (body != null)
            {
                body.position = connected.position + offset;
                body.velocity = connected.velocity;
            }
        }
    }

    public class Camera : Component
    {
        public float fieldOfView = 60f;
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text = "";
    }
}
