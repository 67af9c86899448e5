/*
 * Persists across scene loads and runs the wave game. It reads zombies per wave, wave count and
 * zombies to add from menu input fields. After each level load it re-links the win and game-over
 * canvases, the player and the spawners. It also answers spawner requests, deciding when another
 * zombie may spawn and when a wave ends. _changedLevel is the handshake between the loading
 * methods and WhenLoadingScene, which does the re-linking once the new gameplay scene is active;
 * Time.timeScale 0 freezes play on a win or a death.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    private GameObject _gameOverCanvas;
    private GameObject _winCanvas;

    private PlayerController _player;

    /// <summary>
    /// Waves are counted from 1; the win screen shows once this exceeds _maxWaveNumber.
    /// </summary>
    private int _waveNumber = 1;

    /// <summary>
    /// Zombies still to spawn in the current wave, counted down by DecreaseZombieCount on each
    /// spawn and refilled when a wave ends.
    /// </summary>
    private int _maxZombiesPerWave;
    /// <summary>
    /// Per-wave base count saved by LoadNewScene; new waves and scene reloads are rebuilt from it.
    /// </summary>
    private int _mzpwOldValue;

    private int _maxWaveNumber;

    private int _zombiesToAdd;

    private bool _changedLevel;

    // Start is called before the first frame update

    void Start()
    {

        Time.timeScale = 1;

        // Keeping this object alive lets the menu's settings reach the gameplay scene;
        // LoadNewScene destroys it again when returning to scene 0.
        DontDestroyOnLoad(this.gameObject);

        // Start reads child 1 of each field, while UpdateValues reads child 2 and only overrides
        // when that text is non-empty; int.Parse throws on text that is not an integer.
        string mzpwOption = GameObject.Find("InputField").transform.GetChild(1).
                            gameObject.GetComponent<Text>().text;

        _maxZombiesPerWave = int.Parse(mzpwOption);

        string mwOption = GameObject.Find("InputField2").transform.GetChild(1).
                            gameObject.GetComponent<Text>().text;

        _maxWaveNumber = int.Parse(mwOption);

        string ztaOption = GameObject.Find("InputField3").transform.GetChild(1).
                            gameObject.GetComponent<Text>().text;

        _zombiesToAdd = int.Parse(ztaOption);
    }

    // Update is called once per frame
    void Update()
    {
        WhenLoadingScene();

        if (_player != null)
        {
            // A dead player gets the game-over canvas and frozen time, reapplied every frame they
            // stay dead.
            if (!_player.ReturnAliveState())
            {
                _gameOverCanvas.SetActive(true);
                Time.timeScale = 0;
            }
        }

        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            if (_winCanvas != null && _gameOverCanvas != null)
            {
                // A visible win or game-over canvas while waves remain (and, for game over, the
                // player is alive) counts as a level change, so WhenLoadingScene hides the
                // canvases and reactivates the spawners.
                if ((_winCanvas.activeSelf && _waveNumber < _maxWaveNumber) ||
                   (_gameOverCanvas.activeSelf && _waveNumber < _maxWaveNumber && _player.ReturnAliveState()))
                {
                    _changedLevel = true;
                    WhenLoadingScene();
                }
            }
            else
            {
                _gameOverCanvas = GameObject.Find("GameOverCanvas");
                _winCanvas = GameObject.Find("WinCanvas");
            }
        }
        else
        {
            Button startButton = GameObject.Find("Button").GetComponent<Button>();

            string wavesValue = GameObject.Find("InputField2").transform.GetChild(2).
                gameObject.GetComponent<Text>().text;

            // Falls back to child 1's text when child 2 is empty; the start button is blocked
            // unless more than one wave is set.
            if (wavesValue == "")
            {
                wavesValue = GameObject.Find("InputField2").transform.GetChild(1).
                gameObject.GetComponent<Text>().text;
            }


            if (int.Parse(wavesValue) <= 1)
            {
                startButton.interactable = false;
            }
            else
            {
                startButton.interactable = true;
            }

        }
    }

    public void UpdateValues()
    {
        string mzpwOption = GameObject.Find("InputField").transform.GetChild(2).
                            gameObject.GetComponent<Text>().text;

        if (mzpwOption != "")
        {
            _maxZombiesPerWave = int.Parse(mzpwOption);
        }

        string mwOption = GameObject.Find("InputField2").transform.GetChild(2).
                            gameObject.GetComponent<Text>().text;

        if (mwOption != "")
        {
            _maxWaveNumber = int.Parse(mwOption);
        }

        // A non-interactable third field means no zombies are added between waves.
        if (GameObject.Find("InputField3").GetComponent<InputField>().IsInteractable())
        {
            string ztaOption = GameObject.Find("InputField3").transform.GetChild(2).
                          gameObject.GetComponent<Text>().text;

            if (ztaOption != "")
            {
                _zombiesToAdd = int.Parse(ztaOption);
            }
        }
        else
        {
            _zombiesToAdd = 0;
        }

    }

    public void ReloadThisScene()
    {
        _changedLevel = true;
        // Restores the wave size saved when the level was first loaded, because spawning has used
        // up the live count.
        _maxZombiesPerWave = _mzpwOldValue;
        _waveNumber = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void LoadNewScene(int sceneIndex)
    {
        _mzpwOldValue = _maxZombiesPerWave;
        _changedLevel = true;
        SceneManager.LoadScene(sceneIndex);
        // SceneManager.LoadScene completes on the next frame, so this runs before the new scene
        // exists; WhenLoadingScene picks the new scene up later through _changedLevel.
        Time.timeScale = 1;

        if(sceneIndex == 0)
        {
            Destroy(this.gameObject);
        }

    }

    public bool ReturnCanSpawnState()
    {
        bool canSpawn = false;

        if (_waveNumber <= _maxWaveNumber)
        {
            GameObject[] allZombies = GameObject.FindGameObjectsWithTag("Enemy");

            // Spawning continues while the wave's quota is above zero. Once the quota is spent,
            // the wave ends only after every Enemy-tagged object is gone. The quota then becomes
            // _mzpwOldValue + _zombiesToAdd (e.g. 5 + 2 = 7), the wave number advances, and this
            // call still returns false.
            if (_maxZombiesPerWave > 0)
            {
                canSpawn = true;
                Debug.Log(_maxZombiesPerWave);
            }
            else if(_maxZombiesPerWave <= 0 && allZombies.Length == 0)
            {
                _maxZombiesPerWave = _mzpwOldValue + _zombiesToAdd;
                _waveNumber++;
                Debug.Log("WAVE: " +_waveNumber);
                ShowWaveNumber();
                
            }
            
        }
        else
        {
            // Past the last wave: with a maximum of 3, this runs on the first spawn request after
            // wave 3 is cleared and the number becomes 4.
            Debug.Log("ACABOU");
            _winCanvas.SetActive(true);
            Time.timeScale = 0;
        }
        
        return canSpawn;
        
    }
    
    private void ShowWaveNumber()
    {
        GameObject.Find("WaveNumberText").GetComponent<Text>().text = _waveNumber.ToString();
    }

    public void WhenLoadingScene()
    {
        // The body runs once per level change and only in a gameplay scene, so in the menu scene
        // the flag stays set until a gameplay scene loads.
        if (_changedLevel)
        {
            if(SceneManager.GetActiveScene().buildIndex != 0)
            {
                Time.timeScale = 1;
                _gameOverCanvas = GameObject.Find("GameOverCanvas");
                _winCanvas = GameObject.Find("WinCanvas");

                if(_winCanvas != null && _gameOverCanvas != null)
                {
                    _winCanvas.SetActive(false);
                    _gameOverCanvas.SetActive(false);
                }

                _player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

                GameObject[] spawners = GameObject.FindGameObjectsWithTag("Spawner");

                foreach (GameObject obj in spawners)
                {
                    // Spawners start counting only from here, after the controller has linked the
                    // new scene's canvases and player.
                    obj.GetComponent<SpawnerController>().ActivateSpawn();
                }

                ShowWaveNumber();

                _changedLevel = false;
            }
            
        }
        
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void DecreaseZombieCount()
    {
        _maxZombiesPerWave--;
    }
}
