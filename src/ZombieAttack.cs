/*
 * Deals contact damage to the player: one hit on entering its trigger, then another every
 * attackTimer seconds while contact lasts, timed by a GunTimer on the same object. Leaving contact
 * resets the timer, so re-entering starts a fresh interval.
 */
using UnityEngine;

public class ZombieAttack : MonoBehaviour
{
    public float attackDamage;
    public float attackTimer;
    private bool _touchingPlayer;

    private GameObject _playerBeingAttacked;
    private GunTimer _gunTimer;

    // Start is called before the first frame update
    void Start()
    {
        _gunTimer = this.gameObject.GetComponent<GunTimer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_touchingPlayer)
        {
            // E.g. attackTimer 1 and 2.5 seconds of contact give the entry hit plus timed hits at
            // about 1 and 2 seconds.
            _gunTimer.Iniciar(attackTimer);

            if (_gunTimer.Sinalizar())
            {
                _playerBeingAttacked.GetComponent<PlayerController>().MinusHP(attackDamage);
                _gunTimer.Reiniciar();
            }
        }
        else
        {
            _gunTimer.Reiniciar();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _touchingPlayer = true;
            _playerBeingAttacked = other.gameObject;
            Debug.Log("JOGADOR");

            other.gameObject.GetComponent<PlayerController>().MinusHP(attackDamage);

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _touchingPlayer = false;
        }
    }
}
