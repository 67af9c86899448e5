/*
 * Plays the example game end to end through a Game instance. Each test sends text lines to
 * Game.Do, then reads state back through GameObject lookups and UI Text labels, and reads the menu
 * settings from private GameController fields by reflection. Aim turns a ground point into a mouse
 * position relative to the camera. Shoot and ShootUntil fire at zombies and reload an empty
 * magazine, and Die sends Fire2 until the game-over tests can run. Parallel runs are off because
 * the tests share static state such as the active scene, Time.timeScale and Engine.Errors.
 */
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's own scenes through its input lines, as a player would.
public class JobTests
{
    /// <summary>
    /// xUnit builds a new class instance for each Fact, so every test gets a fresh Game, which the
    /// tests expect to open on the menu scene (build index 0).
    /// </summary>
    private readonly Game _game = new Game();

    /// <summary>
    /// Throws NullReferenceException when no object has that name, so callers read only labels that
    /// are on screen.
    /// </summary>
    private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
    private static GameObject[] Zombies() => GameObject.FindGameObjectsWithTag("Enemy");
    private static GameObject Player() => GameObject.FindGameObjectWithTag("Player");

    /// <summary>
    /// GetValue boxes the field, so asserts compare against boxed ints such as 5.
    /// </summary>
    private static object Setting(string field) =>
        typeof(GameController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(GameObject.Find("GameController").GetComponent<GameController>());

    /// <summary>
    /// The order is per-wave cap, wave count, zombies added, and the untouched menu yields 5, 3, 2.
    /// </summary>
    private static object[] Settings() =>
        new[] { Setting("_maxZombiesPerWave"), Setting("_maxWaveNumber"), Setting("_zombiesToAdd") };

    /// <summary>
    /// Menu lines apply in order before Button is pressed, and the start-button test shows that
    /// Button loads scene 1 only for two or more waves.
    /// </summary>
    private void StartLevel(params string[] menuLines)
    {
        foreach (string line in menuLines)
        {
            _game.Do(line);
        }
        _game.Do("click Button");
    }

    // The mouse over a ground point, by the camera's mapping (see README).
    private static string Aim(Vector3 ground)
    {
        Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        // InvariantCulture keeps a dot as the decimal separator. With the camera at x=2, z=-16 and
        // ground (0,0,-10), x is 400+(0-2)*15=370 and y is 300+(-10+16)*15=390, giving
        // "mouse=370,390".
        return string.Format(CultureInfo.InvariantCulture, "mouse={0},{1}",
            400 + (ground.x - camera.x) * 15, 300 + (ground.z - camera.z) * 15);
    }

    // One click of the first gun at the oldest zombie (else ahead), then its rateOfFire; an empty
    // magazine is reloaded first.
    private void Shoot()
    {
        // The check reads the label, and the R line plus 95 matches the wait the reload test needs
        // before the label shows 12 again.
        if (Text("AmmoText") == "0")
        {
            _game.Do("1 R");
            _game.Do("95");
        }
        GameObject zombie = GameObject.FindGameObjectWithTag("Enemy");
        // Targets the first Enemy-tagged object found, else the ground point (0,0,10).
        _game.Do("1 Fire1 " + Aim(zombie != null ? zombie.transform.position : new Vector3(0, 0, 10)));
        _game.Do("19");
    }

    private void ShootUntil(System.Func<bool> done)
    {
        // The 200-shot cap turns a condition that never holds into a failed assert instead of an
        // endless loop, and the message carries Screen() for diagnosis.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Shoot();
        }
        Assert.True(done(), _game.Screen());
    }

    private void Die()
    {
        for (int i = 0; i < 10; i++)
        {
            _game.Do("1 Fire2");
            _game.Do("1");
        }
    }

    [Fact]
    public void MenuSettingsTakeTypedValuesOverPlaceholdersWhenStartIsPressed()
    {
        // These are the defaults before any typing.
        Assert.Equal(new object[] { 5, 3, 2 }, Settings());
        _game.Do("type InputField 7");
        _game.Do("type InputField2 4");
        // A line with no value empties the field, so its placeholder applies and the wave count
        // stays 3.
        _game.Do("type InputField2");
        _game.Do("type InputField3 6");
        // Typed values take effect only when Start is pressed.
        Assert.Equal(5, Setting("_maxZombiesPerWave"));
        _game.Do("toggle InputField3");
        _game.Do("click Button");
        // After the toggle, the typed 6 does not reach _zombiesToAdd, which reads 0.
        Assert.Equal(new object[] { 7, 3, 0 }, Settings());
    }

    [Fact]
    public void StartButtonIsUsableOnlyForTwoOrMoreWaves()
    {
        Button start = GameObject.Find("Button").GetComponent<Button>();
        _game.Do("type InputField2 1");
        Assert.False(start.interactable);
        _game.Do("click Button");
        // Clicking the disabled button leaves the menu as the active scene.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        _game.Do("type InputField2 2");
        Assert.True(start.interactable);
        // An emptied field falls back to the placeholder 3, so Start is usable again.
        _game.Do("type InputField2");
        Assert.True(start.interactable);
    }

    [Fact]
    public void StartLoadsTheLevelRunning()
    {
        StartLevel();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(GameObject.Find("GameOverCanvas"));
        Assert.Null(GameObject.Find("WinCanvas"));
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("1", Text("WaveNumberText"));
        Assert.Equal("10", Text("CurrentHealthText"));
        _game.Do("125");
        Assert.Equal(2, Zombies().Length);
    }

    [Fact]
    public void AxesPushThePlayerUpToMaxSpeedAndItFacesTheMouse()
    {
        StartLevel();
        Rigidbody body = Player().GetComponent<Rigidbody>();
        _game.Do("60 Horizontal=1");
        Assert.True(Player().transform.position.x > 3);
        Assert.InRange(body.velocity.magnitude, 7.5f, 8 + 25f / 60);
        // A line with no axis held stops the body at once.
        _game.Do("1");
        Assert.Equal(0, body.velocity.magnitude);
        Vector3 stopped = Player().transform.position;
        // Aiming 5 behind on z should turn the player to face -z without moving it.
        _game.Do("10 " + Aim(stopped + new Vector3(0, 0, -5)));
        Assert.Equal(stopped.x, Player().transform.position.x);
        Assert.Equal(-1, Player().transform.forward.z, 1);
    }

    [Fact]
    public void CameraTrailsThePlayerOnXAndSixteenBehindOnZ()
    {
        StartLevel();
        _game.Do("60 Horizontal=1 Vertical=1");
        _game.Do("400");
        Vector3 player = Player().transform.position;
        Vector3 camera = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        // The precision argument rounds both values to one decimal place.
        Assert.Equal(player.x, camera.x, 1);
        Assert.Equal(player.z - 16, camera.z, 1);
    }

    [Fact]
    public void GunsFireAfterTheEquipDelayAtTheirRateUntilEmpty()
    {
        StartLevel();
        _game.Do("1 Fire1");
        // Fire1 before the equip delay is over fires nothing, so the magazine stays at 12.
        Assert.Equal("12", Text("AmmoText"));
        _game.Do("125");
        _game.Do("1 Fire1");
        Assert.Equal("11", Text("AmmoText"));
        _game.Do("1");
        _game.Do("1 Fire1");
        // One line after a shot is under the rate of fire, so no round is used.
        Assert.Equal("11", Text("AmmoText"));
        _game.Do("20");
        _game.Do("1 Fire1");
        Assert.Equal("10", Text("AmmoText"));

        _game.Do("1 Q");
        _game.Do("125");
        _game.Do("60 Fire1");
        // Holding Fire1 for 60 lines with the second gun leaves between 21 and 23 of its 30
        // rounds.
        Assert.InRange(float.Parse(Text("AmmoText")), 21, 23);
        float held = float.Parse(Text("AmmoText"));
        _game.Do("20");
        _game.Do("1 Fire1");
        _game.Do("20");
        _game.Do("1 Fire1");
        // Two single clicks 20 apart each use exactly one round.
        Assert.Equal(held - 2, float.Parse(Text("AmmoText")));
        _game.Do("300 Fire1");
        Assert.Equal("0", Text("AmmoText"));
        // Holding Fire1 until the magazine is empty leaves no Bullet behind.
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
    }

    [Fact]
    public void ReloadNeedsAnEmptyMagazineAndASpareOne()
    {
        // 99 waves keep the level from ending while magazines are emptied.
        StartLevel("type InputField2 99");
        _game.Do("125");
        // R on a full magazine does not start a reload.
        _game.Do("1 R");
        Assert.Equal("READY", Text("StatusText"));
        // spare is the count of magazines left after each reload: 2, then 1, then 0.
        for (int spare = 2; spare >= 0; spare--)
        {
            ShootUntil(() => Text("AmmoText") == "0");
            _game.Do("1 R");
            Assert.Equal("RELOADING...", Text("StatusText"));
            _game.Do("95");
            Assert.Equal("12", Text("AmmoText"));
            Assert.Equal(spare.ToString(), Text("MagsText"));
        }
        ShootUntil(() => Text("AmmoText") == "0");
        _game.Do("1 R");
        _game.Do("90");
        // With no spare left, R neither reloads nor changes the status.
        Assert.Equal("READY", Text("StatusText"));
        Assert.Equal("0", Text("AmmoText"));
    }

    [Fact]
    public void QSwapsGunsAfterTheEquipDelayButNotWhileReloading()
    {
        StartLevel();
        _game.Do("1 Q");
        // Q before the equip delay is over is ignored, so the Gun-tagged object remains.
        Assert.True(GameObject.FindGameObjectWithTag("Gun") != null);
        _game.Do("125");
        _game.Do("1 Q");
        // After the delay, Q removes the current gun and shows EQUIPPING until the second gun is
        // ready.
        Assert.Null(GameObject.FindGameObjectWithTag("Gun"));
        Assert.Equal("EQUIPPING...", Text("StatusText"));
        _game.Do("125");
        Assert.Equal("READY", Text("StatusText"));
        Assert.Equal("/ 30", Text("MaxAmmoText"));
        Assert.Equal("30", Text("AmmoText"));
        _game.Do("250 Fire1");
        _game.Do("1 R");
        _game.Do("1 Q");
        Assert.Equal("RELOADING...", Text("StatusText"));
        // Q during a reload is refused, and the SubGun stays equipped.
        Assert.True(GameObject.FindGameObjectWithTag("SubGun") != null);
    }

    [Fact]
    public void BulletsFlyPassTriggersHitZombiesAndVanish()
    {
        StartLevel("type InputField 1");
        // The aim is behind the player, away from where zombies come from.
        _game.Do("125 " + Aim(new Vector3(0, 0, -10)));
        _game.Do("1 Fire1");
        GameObject first = GameObject.FindGameObjectWithTag("Bullet");
        // The copy checks that a cloned bullet also flies and vanishes.
        GameObject second = Object.Instantiate(first, first.transform.position, first.transform.rotation);
        _game.Do("10");
        Assert.True(first && second);
        Assert.True(first.transform.position.z < -1.5f);
        _game.Do("60");
        // Unity's Object bool conversion is false once an object is destroyed.
        Assert.False(first || second);

        // Waits up to 600 lines for the first zombie to come within 4 units of the origin.
        for (int i = 0; i < 600 && (Zombies().Length == 0 || Zombies()[0].transform.position.magnitude > 4); i++)
        {
            _game.Do("1");
        }
        Shoot();
        // One hit takes a zombie to health 2, and the bullet is gone.
        Assert.Equal(2, Zombies()[0].GetComponent<ZombieController>().health);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Bullet"));
        GameObject shot = Zombies()[0];
        ShootUntil(() => !shot);
    }

    [Fact]
    public void SpawnersSendTheWaveBudgetAndZombiesWalkToThePlayer()
    {
        StartLevel();
        _game.Do("125");
        Vector3 spawned = Zombies()[0].transform.position;
        _game.Do("125");
        Assert.Equal(4, Zombies().Length);
        // The first zombie is expected to have come more than 5 units closer to the origin.
        Assert.True(Zombies()[0].transform.position.magnitude < spawned.magnitude - 5);
        _game.Do("240");
        // With the default per-wave cap of 5, the wave stops at 5 zombies.
        Assert.Equal(5, Zombies().Length);
    }

    [Fact]
    public void ZombiesHitOnContactThenEveryAttackTimer()
    {
        StartLevel("type InputField 1");
        // Waits up to 1000 lines for the first contact hit.
        for (int i = 0; i < 1000 && Text("CurrentHealthText") == "10"; i++)
        {
            _game.Do("1");
        }
        Assert.Equal("9", Text("CurrentHealthText"));
        GameObject crate = new GameObject("Crate");
        crate.AddComponent<Collider>();
        // A Collider crate sits on the zombie for one line and is then moved away, and health must
        // still be 9 after 54 more lines and 8 after another 10.
        crate.transform.position = Zombies()[0].transform.position;
        _game.Do("1");
        crate.transform.position = new Vector3(0, 0, 50);
        _game.Do("54");
        Assert.Equal("9", Text("CurrentHealthText"));
        _game.Do("10");
        Assert.Equal("8", Text("CurrentHealthText"));
    }

    [Fact]
    public void AWaveEndsWhenAllItsZombiesAreSentAndDead()
    {
        // One zombie per wave plus one more each wave gives wave 2 two zombies.
        StartLevel("type InputField 1", "type InputField3 1");
        _game.Do("300");
        Assert.Single(Zombies());
        Assert.Equal("1", Text("WaveNumberText"));
        ShootUntil(() => Text("WaveNumberText") == "2");
        _game.Do("240");
        Assert.Equal(2, Zombies().Length);
        Assert.Equal("2", Text("WaveNumberText"));
    }

    [Fact]
    public void ClearingTheLastWaveShowsTheWinScreenAndStopsTime()
    {
        StartLevel("type InputField 1", "type InputField2 2", "toggle InputField3");
        ShootUntil(() => GameObject.Find("WinCanvas") != null);
        // One more line after the win screen lets the time scale be read at 0.
        _game.Do("1");
        Assert.Equal(0, Time.timeScale);
        Assert.Null(GameObject.Find("GameOverCanvas"));
    }

    [Fact]
    public void ZeroHealthShowsGameOverAndStopsTimeWithNoScriptThrowing()
    {
        StartLevel();
        Die();
        Assert.Equal(0, Time.timeScale);
        _game.Do("10");
        Assert.Equal("0", Text("CurrentHealthText"));
        Assert.NotNull(GameObject.Find("GameOverCanvas"));
        Assert.Equal(0, Time.timeScale);
        // Engine.Errors stays 0, so no script threw while time was stopped.
        Assert.Equal(0, Engine.Errors);
    }

    [Fact]
    public void RestartLoadsTheLevelAgainWithTheMenuSettings()
    {
        StartLevel("type InputField 1");
        _game.Do("300");
        Die();
        _game.Do("click Restart");
        Assert.Null(GameObject.Find("GameOverCanvas"));
        Assert.Equal("10", Text("CurrentHealthText"));
        Assert.Equal("1", Text("WaveNumberText"));
        _game.Do("300");
        // The restart keeps the menu's one zombie per wave.
        Assert.Single(Zombies());
    }

    [Fact]
    public void MenuReturnsToTheMenuWithANewGameController()
    {
        StartLevel();
        GameObject controller = GameObject.Find("GameController");
        Die();
        _game.Do("click Menu");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // The old controller reads false once destroyed, and a fresh one is found by name.
        Assert.False(controller);
        Assert.NotNull(GameObject.Find("GameController"));
        // The second child's Text of InputField2 shows 3, the default wave count.
        Assert.Equal("3", GameObject.Find("InputField2").transform.GetChild(1).GetComponent<Text>().text);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        _game.Do("click Quit");
        Assert.True(Application.quitRequested);
    }
}
