// Stand-in for the Unity engine: objects, components and the transform hierarchy, with only the
// members that src/ and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;

    internal virtual bool Destroyed => false;

    public static implicit operator bool(Object o)
    {
        return o != null && !o.Destroyed;
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Copy(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(GameObject obj)
    {
        // Destruction takes effect at once here, so the object drops out of Find and tests false
        // right away, whereas Unity delays destruction until after the current Update loop.
        obj._destroyed = true;
        foreach (Transform child in obj.transform._children)
        {
            Destroy(child.gameObject);
        }
    }

    public static void DontDestroyOnLoad(GameObject target)
    {
        target._kept = true;
    }

    private static GameObject Copy(GameObject original)
    {
        GameObject copy = new GameObject(original.name) { tag = original.tag, _active = original._active };
        copy.transform.localPosition = original.transform.localPosition;
        copy.transform.localRotation = original.transform.localRotation;
        foreach (Component component in original._components)
        {
            // Components are shallow copies, so a field that points into the original's hierarchy
            // still points there, whereas Unity's Instantiate redirects such references to the
            // copy.
            copy._components.Add(component.CopyTo(copy));
        }
        foreach (Transform child in original.transform._children)
        {
            Copy(child.gameObject).transform.parent = copy.transform;
        }
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal bool _active = true;
    internal bool _destroyed;
    internal bool _kept;
    internal readonly List<Component> _components = new List<Component>();

    /// <summary>
    /// A new object stands in the scene as a root until it is given a parent.
    /// </summary>
    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.Roots.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf => _active;
    internal override bool Destroyed => _destroyed;

    internal bool activeInHierarchy =>
        _active && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        _active = value;
    }

    public bool CompareTag(string tag)
    {
        return this.tag == tag;
    }

    public T GetComponent<T>() where T : Component
    {
        return _components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        _components.Add(component);
        return component;
    }

    /// <summary>
    /// Matches the name only, whereas Unity's Find also resolves a path containing '/'.
    /// </summary>
    public static GameObject Find(string name)
    {
        return Engine.Objects().FirstOrDefault(o => o.name == name);
    }

    public static GameObject FindGameObjectWithTag(string tag)
    {
        // A tag that is not defined gives null here, unlike Unity, which throws.
        return Engine.Objects().FirstOrDefault(o => o.CompareTag(tag));
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
        return Engine.Objects().Where(o => o.CompareTag(tag)).ToArray();
    }
}

public class Component : Object
{
    internal bool _started;

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal override bool Destroyed => gameObject._destroyed;

    public T GetComponent<T>() where T : Component
    {
        return gameObject.GetComponent<T>();
    }

    // Physics step of the frame: bodies and agents move here.
    internal virtual void Move(float deltaTime)
    {
    }

    internal Component CopyTo(GameObject owner)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        copy._started = false;
        return copy;
    }
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    private Transform _parent;
    internal readonly List<Transform> _children = new List<Transform>();

    /// <summary>
    /// Setting the parent keeps the local position and rotation.
    /// </summary>
    public Transform parent
    {
        get => _parent;
        // Unity's parent setter keeps the world position instead.
        set
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            else
            {
                Engine.Roots.Remove(gameObject);
            }
            _parent = value;
            if (value != null)
            {
                value._children.Add(this);
            }
            else
            {
                Engine.Roots.Add(gameObject);
            }
        }
    }

    public Vector3 position
    {
        get => _parent == null ? localPosition : _parent.position + Quaternion.Rotate(_parent.rotation, localPosition);
        set => localPosition = _parent == null ? value : Quaternion.Rotate(_parent.rotation.Inverse(), value - _parent.position);
    }

    public Quaternion rotation
    {
        get => _parent == null ? localRotation : Quaternion.Multiply(_parent.rotation, localRotation);
        set => localRotation = _parent == null ? value : Quaternion.Multiply(_parent.rotation.Inverse(), value);
    }

    public Vector3 forward => Quaternion.Rotate(rotation, new Vector3(0, 0, 1));
    public int childCount => _children.Count;

    public Transform GetChild(int index)
    {
        return _children[index];
    }

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 gap = worldPosition - position;
        if (gap.magnitude > 0)
        {
            float yaw = (float)System.Math.Atan2(gap.x, gap.z);
            float pitch = (float)System.Math.Atan2(-gap.y, System.Math.Sqrt(gap.x * gap.x + gap.z * gap.z));
            rotation = Quaternion.Multiply(Quaternion.Axis(Vector3.up, yaw),
                                           Quaternion.Axis(new Vector3(1, 0, 0), pitch));
        }
    }
}
