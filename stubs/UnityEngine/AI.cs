// Stand-in for the Unity engine: a navigation agent that walks straight to its destination.
namespace UnityEngine.AI;

public class NavMeshAgent : Component
{
    public float speed = 3.5f;
    private Vector3? _destination;

    public bool SetDestination(Vector3 target)
    {
        _destination = target;
        return true;
    }

    internal override void Move(float deltaTime)
    {
        if (_destination != null)
        {
            Vector3 gap = _destination.Value - transform.position;
            float step = speed * deltaTime;
            transform.position = gap.magnitude <= step
                ? _destination.Value
                : transform.position + gap * (step / gap.magnitude);
        }
    }
}
