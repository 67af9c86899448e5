/*
 * Shows the equipped gun's magazine size, current ammo, spare magazines and state on four text
 * objects, polling the gun each frame. The gun comes from the Player-tagged PlayerController and
 * is fetched again whenever none is cached, or when GunController calls ReSelectGun after a swap.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsHud : MonoBehaviour
{
    public GameObject[] textGameObjects;
    private GameObject _playerGo;
    private GameObject _playerGun;
    private float[] _gunInformation;
    // Start is called before the first frame update
    void Start()
    {
        _playerGo = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if(_playerGun != null)
        {
            _gunInformation = _playerGun.GetComponent<GunController>().ReturnWeaponsHudVars();

            // Array order comes from GunController.ReturnWeaponsHudVars: max ammo, current ammo,
            // spare magazines, then the status code.
            textGameObjects[0].GetComponent<Text>().text = "/ " + _gunInformation[0].ToString();
            textGameObjects[1].GetComponent<Text>().text = _gunInformation[1].ToString();
            textGameObjects[2].GetComponent<Text>().text = _gunInformation[2].ToString();

            // Status codes 0, 1 and 2 map to ready, reloading and equipping.
            if (_gunInformation[3] == 0)
            {
                textGameObjects[3].GetComponent<Text>().text = "READY";
            }
            else if (_gunInformation[3] == 1)
            {
                textGameObjects[3].GetComponent<Text>().text = "RELOADING...";
            }
            else if (_gunInformation[3] == 2)
            {
                textGameObjects[3].GetComponent<Text>().text = "EQUIPPING...";
            }
        }
        else
        {
            ReSelectGun();
        }
    }

    public void ReSelectGun()
    {
        _playerGun = _playerGo.GetComponent<PlayerController>().ReturnEquipedGun();
    }
}
