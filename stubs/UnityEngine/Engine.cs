// Stand-in for the Unity engine: the host side that the example drives. It registers a scene
// builder per build index, keeps prefabs out of the scene, clicks buttons and runs one frame at a
// time in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> Roots = new List<GameObject>();
    internal static int ActiveScene = -1;
    internal static int PendingScene = -1;
    private static readonly Dictionary<int, Action> _builders = new Dictionary<int, Action>();
    private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

    /// <summary>
    /// Exceptions thrown by scripts since Start; each is logged and the frame goes on.
    /// </summary>
    public static int Errors { get; private set; }

    public static void Register(int buildIndex, Action build)
    {
        _builders[buildIndex] = build;
    }

    /// <summary>
    /// Clears everything, kept objects too, and loads the scene at the next frame.
    /// </summary>
    public static void Start(int buildIndex)
    {
        Roots.Clear();
        _touching.Clear();
        Errors = 0;
        Time.timeScale = 1;
        Application.quitRequested = false;
        PendingScene = buildIndex;
    }

    public static void MakePrefab(GameObject obj)
    {
        Roots.Remove(obj);
    }

    /// <summary>
    /// The active objects of the scene, parents before their children.
    /// </summary>
    public static List<GameObject> Objects()
    {
        List<GameObject> found = new List<GameObject>();
        foreach (GameObject root in Roots)
        {
            Collect(root, found);
        }
        return found;
    }

    /// <summary>
    /// Presses the shown button of that name, if it can be pressed.
    /// </summary>
    public static void Click(string name)
    {
        GameObject shown = GameObject.Find(name);
        Button button = shown == null ? null : shown.GetComponent<Button>();
        if (button != null && button.interactable && button.onClick != null)
        {
            Run(button.onClick);
        }
    }

    public static void Step()
    {
        Input.NextFrame();
        if (PendingScene >= 0)
        {
            foreach (GameObject root in Roots.Where(o => !o._kept).ToList())
            {
                Object.Destroy(root);
            }
            Roots.RemoveAll(o => o._destroyed);
            ActiveScene = PendingScene;
            PendingScene = -1;
            _builders[ActiveScene]();
        }

        foreach (Component component in Components())
        {
            if (!component._started && component.gameObject.activeInHierarchy)
            {
                component._started = true;
                Send(component, "Start");
            }
        }

        List<Component> moved = Components();
        foreach (Component component in moved)
        {
            component.Move(Time.deltaTime);
        }
        Triggers(moved.OfType<Collider>().ToList());

        foreach (Component component in Components())
        {
            if (component._started && component.gameObject.activeInHierarchy)
            {
                Send(component, "Update");
            }
        }
        Roots.RemoveAll(o => o._destroyed);
    }

    private static void Collect(GameObject obj, List<GameObject> found)
    {
        if (obj._active && !obj._destroyed)
        {
            found.Add(obj);
            foreach (Transform child in obj.transform._children)
            {
                Collect(child.gameObject, found);
            }
        }
    }

    private static List<Component> Components()
    {
        return Objects().SelectMany(o => o._components).ToList();
    }

    // Trigger messages go to both objects when two colliders, one a trigger, start or stop
    // overlapping; a destroyed or hidden object gets none, so it sends no exit.
    private static void Triggers(List<Collider> colliders)
    {
        HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i];
                Collider b = colliders[j];
                if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) &&
                    (a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                {
                    touching.Add((a, b));
                }
            }
        }
        foreach ((Collider a, Collider b) in touching.Where(pair => !_touching.Contains(pair)).ToList())
        {
            SendBoth(a, b, "OnTriggerEnter");
        }
        foreach ((Collider a, Collider b) in _touching.Where(pair => !touching.Contains(pair)).ToList())
        {
            SendBoth(a, b, "OnTriggerExit");
        }
        _touching = touching;
    }

    private static void SendBoth(Collider a, Collider b, string message)
    {
        if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                foreach (Component component in self.gameObject._components.ToList())
                {
                    Send(component, message, other);
                }
            }
        }
    }

    private static void Send(Component component, string message, params object[] args)
    {
        MethodInfo method = component.GetType().GetMethod(message,
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null)
        {
            Run(() => method.Invoke(component, args));
        }
    }

    private static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Exception thrown = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
            Errors++;
            Debug.Log(thrown.GetType().Name + ": " + thrown.Message);
        }
    }
}
