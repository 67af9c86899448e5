/*
 * Controls the player: movement axes become forces on its Rigidbody, and it turns to face the
 * mouse's point on the ground plane. It also tracks health shown in a UI text and swaps guns on Q.
 * Zombies lower _health through MinusHP, and ReturnAliveState reads it; other scripts stop acting
 * on the player once it reports dead. The equipped gun starts as an active Gun or SubGun child and
 * is then switched by toggling every gun in allPlayerGuns.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public float speed;
    private bool _moving;
    public float maxSpeed;
    public float health;
    private bool _canMove = true;

    private bool _canChangeGuns;

    Camera _cam;
    Rigidbody _playerRgb;
    Plane _groundPlane;

    /// <summary>
    /// Working health; the public health field is overwritten with it each frame, so editing health
    /// after Start has no effect.
    /// </summary>
    private float _health;
    private float _forceValueV;
    private float _forceValueH;

    public GameObject[] allPlayerGuns;
    private GameObject _equipedGun;
    private GameObject _healthText;

    // Start is called before the first frame update
    void Start()
    {
        _health = health;
        _healthText = GameObject.Find("CurrentHealthText");

        _healthText.GetComponent<Text>().text = _health.ToString();

        _cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        _playerRgb = this.gameObject.GetComponent<Rigidbody>();
        // Horizontal plane through the world origin, used to turn the mouse position into an aim
        // point at y = 0.
        _groundPlane = new Plane(Vector3.up, Vector3.zero);

        int childs = this.gameObject.transform.childCount;

        // If several children qualify, the last active one found becomes the equipped gun.
        for (int i = 0; i < childs; i++)
        {
            if (((this.gameObject.transform.GetChild(i).gameObject.CompareTag("Gun"))
                && this.gameObject.transform.GetChild(i).gameObject.activeSelf)
                ||
                (this.gameObject.transform.GetChild(i).gameObject.CompareTag("SubGun"))
                && this.gameObject.transform.GetChild(i).gameObject.activeSelf)
            {
                _equipedGun = this.gameObject.transform.GetChild(i).gameObject;
            }
        }

        Debug.Log(_equipedGun.name);

    }

    // Update is called once per frame
    void Update()
    {
        health = _health;
        ShowHealth();

        if (ReturnAliveState())
            {
            
            CheckIsMovingStatus();

            // Each Fire2 press takes 1 health.
            if (Input.GetButtonDown("Fire2"))
            {
                _health--;
            }

            if (_canMove)
            {
                // Force is added only while speed is below maxSpeed, which caps acceleration
                // rather than clamping velocity.
                if (_playerRgb.velocity.magnitude < maxSpeed)
                {
                    _playerRgb.AddForce(new Vector3(_forceValueH, 0, _forceValueV));
                }

            }

            Ray ray = _cam.ScreenPointToRay(Input.mousePosition);
            float rayLength;


            if(_groundPlane.Raycast(ray, out rayLength))
            {
                Vector3 hitPosition = ray.GetPoint(rayLength);
                Debug.DrawLine(ray.origin, hitPosition, Color.cyan);
                // The aim point's y is replaced by the player's own, so the player only turns
                // about the vertical axis.
                this.transform.LookAt(new Vector3(hitPosition.x, transform.position.y, hitPosition.z));
            }

            if(Input.GetKeyDown(KeyCode.Q) && _canChangeGuns)
            {
                // Swapping is ignored while the equipped gun is reloading.
                if (_equipedGun.GetComponent<GunController>().ReturnReloadValue())
                {

                }else
                {
                    _canChangeGuns = false;
                    // Every gun is flipped: active ones are disabled, and inactive ones are
                    // enabled in the equipping state with a fresh timer. With two guns this swaps
                    // them, and the last enabled gun becomes _equipedGun and is handed to the HUD.
                    for (int i = 0; i < allPlayerGuns.Length; i++)
                    {
                        if (allPlayerGuns[i].activeSelf)
                        {
                            allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                            allPlayerGuns[i].SetActive(false);
                        }
                        else
                        {
                            allPlayerGuns[i].SetActive(true);
                            allPlayerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                            allPlayerGuns[i].GetComponent<GunController>().ChangingGuns(true);
                            allPlayerGuns[i].GetComponent<GunController>().RestartTimer();
                            _equipedGun = allPlayerGuns[i];
                            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                        }
                    }
                }   

            }
            
            // Refreshed each frame from the equipped gun, so Q works only after that gun's equip
            // delay ends.
            _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
            
        }

        
    }

    void CheckIsMovingStatus()
    {
        float axisH = 0;
        float axisV = 0;
        bool noInputH = false;
        bool noInputV = false;

        // GetAxisRaw detects any input without smoothing, while the smoothed GetAxis value scales
        // the force; e.g. 0.5 with speed 10 gives a force of 5.
        if (Input.GetAxisRaw("Horizontal") != 0)
        {
            axisH = Input.GetAxis("Horizontal");
        }
        else
        {
            noInputH = true;
        }

        if (Input.GetAxisRaw("Vertical") != 0)
        {
            axisV = Input.GetAxis("Vertical");
        }
        else
        {
            noInputV = true;
        }

        _forceValueH = axisH * speed;
        _forceValueV = axisV * speed;

        // With no input on either axis the body is stopped outright instead of sliding to a halt.
        if (noInputH && noInputV)
        {
            _playerRgb.velocity = Vector3.zero;
            _playerRgb.angularVelocity = Vector3.zero;
        }

    }

    public GameObject ReturnEquipedGun()
    {
        return _equipedGun;
    }

    public void MinusHP(float valueToDecrease)
    {
        _health -= valueToDecrease;
    }

    public bool ReturnAliveState()
    {
        bool aliveState = true;

        if(_health <= 0)
        {
            aliveState = false;
        }

        return aliveState;
    }

    private void ShowHealth()
    {
        _healthText.GetComponent<Text>().text = _health.ToString();
    }


}
