/*
 * Once GameController activates it, spawns zombie prefabs at its position on a repeating
 * countdown. It asks the controller before each spawn and reports each spawn so the wave quota
 * drops. The inspector interval is saved at Start because the public field itself is counted down.
 */
using UnityEngine;

public class SpawnerController : MonoBehaviour
{
    private bool _active;
    public GameObject zombiePrefab;
    public float timeToSpawnAnother;
    private float _savedTtsa;
    private GameController _gc;

    // Start is called before the first frame update
    void Start()
    {
        _savedTtsa = timeToSpawnAnother;
        _gc = GameObject.Find("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_active)
        {
            timeToSpawnAnother -= Time.deltaTime;

            if(timeToSpawnAnother <= 0)
            {
                // If the request is refused, the countdown stays at or below zero, so the
                // controller is asked every frame; that is also how the controller notices a
                // cleared wave.
                if (canISpawn()){
                    Instantiate(zombiePrefab, this.gameObject.transform.position, Quaternion.identity);
                    timeToSpawnAnother = _savedTtsa;
                    _gc.DecreaseZombieCount();
                }
            }
        }
    }

    public void ActivateSpawn()
    {
        timeToSpawnAnother = _savedTtsa;
        _active = true;
    }

    bool canISpawn()
    {
        return GameObject.Find("GameController").GetComponent<GameController>().ReturnCanSpawnState();
    }
}
