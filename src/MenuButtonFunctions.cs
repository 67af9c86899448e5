/*
 * Forwards restart and back-to-menu button presses to the persistent object named GameController,
 * found once at Start.
 */
using UnityEngine;

public class MenuButtonFunctions : MonoBehaviour
{

    GameController _gameController;
    // Start is called before the first frame update
    void Start()
    {
        _gameController = GameObject.Find("GameController").GetComponent<GameController>();
    }

    public void RestartScene()
    {
        _gameController.ReloadThisScene();
    }

    public void BackToMenu()
    {
        _gameController.LoadNewScene(0);
    }
}
