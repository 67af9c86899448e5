// Stand-in for the Unity engine: bodies moved by their velocity, sphere colliders whose trigger
// messages Engine sends, and a camera that looks straight down.
namespace UnityEngine;

public enum ForceMode
{
    Force,
    Impulse
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public Vector3 angularVelocity;

    public void AddForce(Vector3 force)
    {
        AddForce(force, ForceMode.Force);
    }

    // The mass is 1: an impulse changes the velocity at once, a force over the frame's time.
    public void AddForce(Vector3 force, ForceMode mode)
    {
        velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.deltaTime);
    }

    internal override void Move(float deltaTime)
    {
        transform.position = transform.position + velocity * deltaTime;
    }
}

public class Collider : Component
{
    public bool isTrigger;
    public float radius = 0.5f;
}

/// <summary>
/// An orthographic camera looking straight down on an 800 x 600 pixel screen: the screen's
/// centre is the ground point under the camera, and its height spans 2 * orthographicSize units.
/// </summary>
public class Camera : Component
{
    public const int pixelWidth = 800;
    public const int pixelHeight = 600;
    public float orthographicSize = 20;

    public Ray ScreenPointToRay(Vector3 pos)
    {
        float units = 2 * orthographicSize / pixelHeight;
        Vector3 offset = new Vector3((pos.x - pixelWidth / 2) * units, 0, (pos.y - pixelHeight / 2) * units);
        return new Ray(transform.position + offset, new Vector3(0, -1, 0));
    }
}
