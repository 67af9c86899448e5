/*
 * Moves a spawned bullet forward with physics impulses and destroys it when its lifetime runs out.
 * On hitting a solid collider it destroys itself, first applying its damage when the collider is
 * an Enemy-tagged ZombieController. Damage comes from the gun through SetBulletDamage right after
 * Instantiate.
 */
using UnityEngine;

public class BulletBehaviour : MonoBehaviour
{
    public float bulletSpeed;
    
    private Rigidbody _bulletRgb;
    public float duration;
    private float _bulletDamage;

    // Start is called before the first frame update
    void Start()
    {
        _bulletRgb = this.gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        _bulletRgb.AddForce(transform.forward * bulletSpeed, ForceMode.Impulse);
        // duration is a lifetime in seconds counted down with scaled time, so the bullet stops
        // ageing while Time.timeScale is 0.
        duration -= Time.deltaTime;
        if (duration <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Gun and SubGun colliders and trigger volumes are passed through, so the player's weapons
        // and other triggers never end the bullet; any other solid collider does, enemies taking
        // damage first.
        if (!other.gameObject.CompareTag("Gun") && !other.gameObject.CompareTag("SubGun")) 
        {
            if (other.GetComponent<Collider>())
            {
                if (!other.GetComponent<Collider>().isTrigger)
                {
                    if (other.gameObject.CompareTag("Enemy"))
                    {
                        other.gameObject.GetComponent<ZombieController>().DecreaseHealth(_bulletDamage);
                    }

                    Destroy(this.gameObject);
                }

            }
        }
    }

    public void SetBulletDamage(float value)
    {
        _bulletDamage = value;
    }

    public float ReturnDamageValue()
    {
        return _bulletDamage;
    }

}
