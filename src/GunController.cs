/*
 * Drives one player weapon. After an equip delay it fires bullet prefabs per click or while the
 * button is held, counts ammo, reloads from a limited stock of magazines, and reports its state to
 * the weapons HUD. One GunTimer on the same object is reused in turn for the equip delay, the
 * fire-rate cooldown and the reload time, so each phase resets it before arming it.
 * PlayerController toggles guns, sets up the newly enabled one through ChangeCanShootStatus,
 * ChangingGuns and RestartTimer, and reads ReturnCanChangeGuns and ReturnReloadValue to allow or
 * block swapping.
 */
using UnityEngine;

public class GunController : MonoBehaviour
{
    public GameObject bulletPrefab;
    public float damage;
    public int gunType;
    public float rateOfFire;
    public float maxAmmo;
    public float reloadTime;
    public float spreadValue;
    private float _currentAmmo;
    private bool _hasAmmo = true;
    /// <summary>
    /// Spare magazines: each finished reload uses one, and reloading is no longer possible at 0.
    /// </summary>
    private float _extraMags = 3;

    Transform _bulletSpawnPoint;

    private bool _canShoot;
    private bool _shot;
    private bool _reload;
    private bool _changing;

    private GunTimer _gunTimer;
    private GameObject _weaponsHud;
    private bool _restartTimer;

    private GameObject _weaponOwner;

    // Start is called before the first frame update
    void Start()
    {
        _gunTimer = this.gameObject.GetComponent<GunTimer>();
        _bulletSpawnPoint = this.gameObject.transform.GetChild(0);

        _currentAmmo = maxAmmo;

        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");

        _weaponOwner = this.gameObject.transform.parent.gameObject;

        _changing = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs once the owning player is dead, including the timer logic; the gun's parent
        // must carry a PlayerController.
        if (_weaponOwner.GetComponent<PlayerController>().ReturnAliveState())
        {
            // Set by RestartTimer on a swap, so a cooldown left on the shared timer cannot cut the
            // new equip delay short.
            if (_restartTimer)
            {
                _gunTimer.Reiniciar();
                _restartTimer = false;
            }
            // Equip delay: Iniciar arms the 2-second countdown only once, so calling it every
            // frame does not restart it; shooting is enabled when it signals.
            if (!_canShoot)
            {
                _gunTimer.Iniciar(2);
                _canShoot = _gunTimer.Sinalizar();
            }
            else
            {
                ChangingGuns(false);
                // Type 0 fires once per click and type 1 repeatedly while held; any other value
                // never fires but can still reload.
                switch (gunType)
                {
                    case 0:
                        WeaponBehaviour();
                        CheckAmmo();
                        break;
                    case 1:
                        WeaponBehaviour2();
                        CheckAmmo();
                        break;
                }

                ReloadGun();
            }
        }

        
    }

    void WeaponBehaviour()
    {
        if(Input.GetButtonDown("Fire1") && _hasAmmo)
        {
            if(!_shot)
            {
                // The random spread in [-spreadValue, spreadValue] is added directly to the
                // rotation's y component.
                float randomOffset = Random.Range(-spreadValue, spreadValue);

                Quaternion bulletRot = new Quaternion(_bulletSpawnPoint.rotation.x,
                                                      _bulletSpawnPoint.rotation.y + randomOffset,
                                                      _bulletSpawnPoint.rotation.z,
                                                      _bulletSpawnPoint.rotation.w);

                GameObject goElement =
                Instantiate(bulletPrefab, _bulletSpawnPoint.position, bulletRot);

                goElement.GetComponent<BulletBehaviour>().SetBulletDamage(damage);

                // Resetting and then arming starts a rateOfFire cooldown, and _shot blocks further
                // bullets until it signals. The first shot after equipping is not delayed, because
                // the timer is still signalled from the equip delay.
                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);
                _shot = true;
                _currentAmmo--;
            }
        }

        if (_gunTimer.Sinalizar())
        {
            _shot = false;
        }
    }

    void WeaponBehaviour2()
    {
        if (Input.GetButton("Fire1") && _hasAmmo)
        {
            if (!_shot)
            {
                float randomOffset = Random.Range(-spreadValue, spreadValue);

                Quaternion bulletRot = new Quaternion(_bulletSpawnPoint.rotation.x,
                                                      _bulletSpawnPoint.rotation.y + randomOffset,
                                                      _bulletSpawnPoint.rotation.z,
                                                      _bulletSpawnPoint.rotation.w);

                GameObject goElement =
                Instantiate(bulletPrefab, _bulletSpawnPoint.position, bulletRot);

                goElement.GetComponent<BulletBehaviour>().SetBulletDamage(damage);

                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);
                _shot = true;
                _currentAmmo--;
            }
        }

        if (_gunTimer.Sinalizar())
        {
            _shot = false;
        }
    }

    void ReloadGun()
    {
        // Reloading needs an empty magazine, spares left and an R press. The timer is then armed
        // with reloadTime; when it signals, the gun refills to maxAmmo and uses one spare.
        if(!_hasAmmo && _extraMags > 0)
        {
            if (Input.GetKeyDown(KeyCode.R) && !_reload)
            {
                _reload = true;
                _gunTimer.Reiniciar();
            }
           
            if (_reload)
            {
                _gunTimer.Iniciar(reloadTime);

                if (_gunTimer.Sinalizar())
                {
                    _hasAmmo = true;
                    _currentAmmo = maxAmmo;

                    _extraMags--;
                    _reload = false;
                }
            }
        }
        
    }

    void CheckAmmo()
    {
        // Runs right after firing each frame, so firing the last round (1 to 0) blocks shooting
        // from the next frame on and opens reloading.
        if (_currentAmmo <= 0)
        {
            _hasAmmo = false;
        }
        else
        {
            _hasAmmo = true;
        }
    }
    
    public float[] ReturnWeaponsHudVars()
    {
        float status = 0;

        // Status code read by WeaponsHud: 1 reloading, 2 equipping, 0 ready; reloading wins if
        // both are set.
        if (_reload)
        {
            status = 1;
        }else if (_changing)
        {
            status = 2;
        }

        return new float[] { maxAmmo, _currentAmmo, _extraMags, status };
    }

    public void ChangeCanShootStatus(bool newStatus)
    {
        _canShoot = newStatus;
    }

    public void ChangeWeaponsHud()
    {
        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");
        _weaponsHud.GetComponent<WeaponsHud>().ReSelectGun();
    }

    public void ChangingGuns(bool valueToChangeTo)
    {
        _changing = valueToChangeTo;
    }

    /// <summary>
    /// Swapping is allowed only once the equip delay has finished.
    /// </summary>
    public bool ReturnCanChangeGuns()
    {
        return _canShoot;
    }

    public bool ReturnReloadValue()
    {
        return _reload;
    }

    public void RestartTimer()
    {
        _restartTimer = true;
    }

}
