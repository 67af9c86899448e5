/*
 * Moves a zombie toward the Player-tagged object with its NavMeshAgent and keeps it facing the
 * player. It is destroyed once damage passed to DecreaseHealth brings its health to zero or below.
 */
using UnityEngine;
using UnityEngine.AI;

public class ZombieController : MonoBehaviour
{
    public float health;
    private float _health;
    private GameObject _target;
    private NavMeshAgent _agent;
    


    // Start is called before the first frame update
    void Start()
    {
        _health = health;
        _target = GameObject.FindGameObjectWithTag("Player");
        _agent = this.gameObject.GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    void Update()
    {
        // Mirrors working health into the public field each frame.
        health = _health;

        if (_health <= 0)
        {
            Destroy(this.gameObject);
        }
        else if (_target != null)
        {
            this.transform.LookAt(new Vector3(_target.transform.position.x, 
                                                this.transform.position.y,
                                                _target.transform.position.z));

            // The destination is offset 1.3 units on x and z; e.g. a player at (10, 0, 5) gives
            // (8.7, own y, 3.7), so the agent heads beside the player rather than onto it.
            _agent.SetDestination(new Vector3(_target.transform.position.x - 1.3f, 
                                                this.transform.position.y, 
                                                _target.transform.position.z - 1.3f));
        }
    }

    public void DecreaseHealth(float valueToDecrease)
    {
        _health -= valueToDecrease;
    }


}
