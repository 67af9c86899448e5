/*
 * Runs the game without a window. The constructor registers a builder for build indexes 0 and 1 on
 * Engine, starts at 0 and runs one frame so that the menu exists. Each call to Do reads one
 * command line and then advances Engine by whole frames. A command either changes a UI object,
 * clicks a button or holds input for those frames. Screen then renders the active objects as text.
 * Hold and Frames share the static Input state: input is held for the frames of one line and
 * released after them, and BuildMenu and BuildLevel create the objects and fill the fields that
 * the game scripts read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the menu (build index 0) and the level (build index 1) that the
/// scripts look up, runs frames with the input of each line and shows the screen.
/// </summary>
public class Game
{
    public Game()
    {
        Engine.Register(0, BuildMenu);
        Engine.Register(1, BuildLevel);
        // Start only marks scene 0 as pending, and its builder runs inside the next Step, so
        // without Frames(1) the first Screen would show scene -1 and list nothing.
        Engine.Start(0);
        Frames(1);
    }

    /// <summary>
    /// Runs one input line (see README) and returns the screen after it.
    /// </summary>
    public string Do(string line)
    {
        // Splitting drops empty entries, so repeated spaces are ignored, and a blank line returns
        // the screen without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return Screen();
        }
        switch (words[0])
        {
            case "type":
                // The type command takes at most one word of text because the line was split on
                // spaces. Child 2 is the "Text" label that BuildMenu adds third under each field.
                // A missing field name throws IndexOutOfRangeException, and when no interactable
                // field is found nothing is typed but a frame still runs.
                InputField field = GameObject.Find(words[1])?.GetComponent<InputField>();
                if (field != null && field.IsInteractable())
                {
                    field.transform.GetChild(2).GetComponent<Text>().text = words.Length > 2 ? words[2] : "";
                }
                Frames(1);
                break;
            case "toggle":
                // The toggle command flips interactable on the first Selectable of the named
                // object, and a frame runs even when no such object is found.
                Selectable toggled = GameObject.Find(words[1])?.GetComponent<Selectable>();
                if (toggled != null)
                {
                    toggled.interactable = !toggled.interactable;
                }
                Frames(1);
                break;
            case "click":
                Engine.Click(words[1]);
                Frames(1);
                break;
            // Any other first word is the frame count; for example, "30 Fire1 Horizontal=1" holds
            // Fire1 and the Horizontal axis at 1 for 30 frames. Hold runs before int.Parse, so
            // when the count is not a number, the line's mouse position is already applied by the
            // time FormatException is thrown.
            default:
                Hold(words.Skip(1));
                Frames(int.Parse(words[0]));
                break;
        }
        return Screen();
    }

    /// <summary>
    /// Lists the objects that Engine.Objects returns, parents before children, with at most one
    /// line each. The first match in the order Text, Selectable, player, zombie, bullet decides the
    /// line, and an object with none of these prints nothing. The path holds only the nearest
    /// parent, as in "WeaponsHud/AmmoText".
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder(string.Format("scene {0}, time x{1}\n",
            SceneManager.GetActiveScene().buildIndex, Time.timeScale));
        foreach (GameObject shown in Engine.Objects())
        {
            string where = shown.transform.position + " facing " + shown.transform.forward;
            string path = (shown.transform.parent == null ? "" : shown.transform.parent.gameObject.name + "/") + shown.name;
            if (shown.GetComponent<Text>() != null)
            {
                screen.AppendLine(path + ": " + shown.GetComponent<Text>().text);
            }
            else if (shown.GetComponent<Selectable>() != null)
            {
                screen.AppendLine("[" + path + "]" + (shown.GetComponent<Selectable>().IsInteractable() ? "" : " off"));
            }
            else if (shown.GetComponent<PlayerController>() != null)
            {
                screen.AppendLine("player at " + where);
            }
            else if (shown.GetComponent<ZombieController>() != null)
            {
                screen.AppendLine("zombie at " + where + ", health " + shown.GetComponent<ZombieController>().health);
            }
            else if (shown.GetComponent<BulletBehaviour>() != null)
            {
                screen.AppendLine("bullet at " + where);
            }
        }
        return screen.ToString();
    }

    /// <summary>
    /// Each word is a button, an axis "name=value" or "mouse=x,y"; for example, "Vertical=-3"
    /// stores -1 after clamping, and "mouse=400,300" puts the mouse at (400, 300, 0). Buttons and
    /// axes not named are released, but the mouse keeps its last position when none is given. A
    /// malformed number throws FormatException, and "mouse" without two values throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static void Hold(IEnumerable<string> input)
    {
        Dictionary<string, float> axes = new Dictionary<string, float>();
        List<string> buttons = new List<string>();
        Vector3 mouse = Input.mousePosition;
        foreach (string word in input)
        {
            string[] parts = word.Split('=', ',');
            if (parts[0] == "mouse")
            {
                mouse = new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture),
                                    float.Parse(parts[2], CultureInfo.InvariantCulture), 0);
            }
            else if (parts.Length > 1)
            {
                axes[parts[0]] = Math.Clamp(float.Parse(parts[1], CultureInfo.InvariantCulture), -1, 1);
            }
            else
            {
                buttons.Add(word);
            }
        }
        Input.Hold(buttons, axes, mouse);
    }

    /// <summary>
    /// Stops early once Application.Quit has been requested, and a count of zero or less runs no
    /// frame but still releases input. The release is read only at the start of the next Step, so
    /// the next line's first frame sees this line's buttons as the previous frame's. Two lines in a
    /// row that both hold Fire1 therefore give no second GetButtonDown, while a line "1" between
    /// them does.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count && !Application.quitRequested; i++)
        {
            Engine.Step();
        }
        Hold(new string[0]);
    }

    /// <summary>
    /// Every new GameObject starts as a scene root, and assigning a parent moves it under that
    /// parent with its local position kept.
    /// </summary>
    private static GameObject Make(string name, Transform parent, string tag = "Untagged")
    {
        GameObject made = new GameObject(name) { tag = tag };
        if (parent != null)
        {
            made.transform.parent = parent;
        }
        return made;
    }

    private static GameObject Label(string name, Transform parent, string text)
    {
        GameObject label = Make(name, parent);
        label.AddComponent<Text>().text = text;
        return label;
    }

    private static void MakeButton(string name, Transform parent, Action onClick)
    {
        Make(name, parent).AddComponent<Button>().onClick = onClick;
    }

    private static void BuildMenu()
    {
        GameController controller = Make("GameController", null).AddComponent<GameController>();
        // Each field gets its children in the order Label, Placeholder, Text, which the type
        // command relies on when it takes child 2.
        foreach ((string name, string label, string placeholder) in new[]
            {
                ("InputField", "Zombies a wave", "5"),
                ("InputField2", "Waves", "3"),
                ("InputField3", "Zombies added a wave", "2")
            })
        {
            GameObject field = Make(name, null);
            field.AddComponent<InputField>();
            Label("Label", field.transform, label);
            Label("Placeholder", field.transform, placeholder);
            Label("Text", field.transform, "");
        }
        MakeButton("Button", null, () =>
        {
            controller.UpdateValues();
            controller.LoadNewScene(1);
        });
        MakeButton("Quit", null, controller.QuitApplication);
    }

    private static void BuildLevel()
    {
        GameObject player = Make("Player", null, "Player");
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.speed = 25;
        playerController.maxSpeed = 8;
        playerController.health = 10;
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();

        GameObject bullet = Make("Bullet", null, "Bullet");
        BulletBehaviour bulletBehaviour = bullet.AddComponent<BulletBehaviour>();
        bulletBehaviour.bulletSpeed = 2;
        bulletBehaviour.duration = 1;
        bullet.AddComponent<Rigidbody>();
        Collider bulletCollider = bullet.AddComponent<Collider>();
        bulletCollider.isTrigger = true;
        // Engine compares the distance between centres with the sum of the radii, so this 0.1
        // trigger touches the zombie's 0.5 body collider when the centres are closer than 0.6
        // units.
        bulletCollider.radius = 0.1f;
        // MakePrefab takes the finished bullet out of the scene roots, so it gets no Start or
        // Update and is not listed. It serves as the original that both guns receive as
        // bulletPrefab.
        Engine.MakePrefab(bullet);

        playerController.allPlayerGuns = new[]
        {
            MakeGun("Gun", player, bullet, 0, 1, 0.3f, 12, 1.5f, 0.02f),
            MakeGun("SubGun", player, bullet, 1, 0.5f, 0.1f, 30, 2, 0.04f)
        };
        // Only the first gun stays active. SubGun sits under the player but is left out of Objects
        // and gets no Start until it is set active.
        playerController.allPlayerGuns[1].SetActive(false);

        GameObject camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 20, -16);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraController>();

        GameObject hud = Make("WeaponsHud", null, "WeaponsHud");
        hud.AddComponent<WeaponsHud>().textGameObjects = new[]
        {
            Label("MaxAmmoText", hud.transform, ""),
            Label("AmmoText", hud.transform, ""),
            Label("MagsText", hud.transform, ""),
            Label("StatusText", hud.transform, "")
        };
        Label("CurrentHealthText", null, "");
        Label("WaveNumberText", null, "");

        GameObject zombie = Make("Zombie", null, "Enemy");
        zombie.AddComponent<ZombieController>().health = 3;
        zombie.AddComponent<NavMeshAgent>().speed = 3;
        zombie.AddComponent<Collider>();
        // This trigger of radius 1.5 overlaps the player's default 0.5 collider when the two are
        // within 2 units. The first collider is not a trigger and is the body that bullets touch.
        Collider reach = zombie.AddComponent<Collider>();
        reach.isTrigger = true;
        reach.radius = 1.5f;
        ZombieAttack attack = zombie.AddComponent<ZombieAttack>();
        attack.attackDamage = 1;
        attack.attackTimer = 1;
        zombie.AddComponent<GunTimer>();
        Engine.MakePrefab(zombie);

        // Like the bullet, the zombie has left the roots. It serves as zombiePrefab for both
        // spawners, placed at x -12 and 12 with z 15.
        foreach (float x in new[] { -12f, 12f })
        {
            GameObject spawner = Make("Spawner", null, "Spawner");
            spawner.transform.position = new Vector3(x, 0, 15);
            SpawnerController spawnerController = spawner.AddComponent<SpawnerController>();
            spawnerController.zombiePrefab = zombie;
            spawnerController.timeToSpawnAnother = 2;
        }

        // Both result canvases are built active, each with a Title label and with Restart and Menu
        // buttons wired to its own MenuButtonFunctions.
        foreach ((string name, string title) in new[] { ("GameOverCanvas", "GAME OVER"), ("WinCanvas", "YOU WIN") })
        {
            GameObject canvas = Make(name, null);
            MenuButtonFunctions functions = canvas.AddComponent<MenuButtonFunctions>();
            Label("Title", canvas.transform, title);
            MakeButton("Restart", canvas.transform, functions.RestartScene);
            MakeButton("Menu", canvas.transform, functions.BackToMenu);
        }
    }

    /// <summary>
    /// The name also serves as the tag. Because the gun is a child of the player, its
    /// BulletSpawnPoint at local (0, 0, 1) sits one unit along the gun's forward and turns with the
    /// player. For example, SubGun gets gunType 1, damage 0.5, rateOfFire 0.1, maxAmmo 30,
    /// reloadTime 2 and spreadValue 0.04.
    /// </summary>
    private static GameObject MakeGun(string tag, GameObject player, GameObject bullet, int gunType,
                                      float damage, float rateOfFire, float maxAmmo, float reloadTime, float spreadValue)
    {
        GameObject gun = Make(tag, player.transform, tag);
        GunController gunController = gun.AddComponent<GunController>();
        gunController.bulletPrefab = bullet;
        gunController.gunType = gunType;
        gunController.damage = damage;
        gunController.rateOfFire = rateOfFire;
        gunController.maxAmmo = maxAmmo;
        gunController.reloadTime = reloadTime;
        gunController.spreadValue = spreadValue;
        gun.AddComponent<GunTimer>();
        Make("BulletSpawnPoint", gun.transform).transform.localPosition = new Vector3(0, 0, 1);
        return gun;
    }
}
