/*
 * Drives the game's scenes through the Engine and Scenes helpers as xUnit tests. Each test begins
 * in a fresh main menu, then loads scenes, clicks buttons, sets input and advances time frame by
 * frame or in runs of seconds. It then asserts on scene names, counts of tagged objects, the
 * GameManager's fields, the JSON save file and the sounds logged to the console. Objects are
 * spawned from the prefabs that Scenes exposes and made to touch with Meet or Crash. The tests
 * share static state and the save file, so they are kept from running in parallel.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (GameManager.manager), so one test runs at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// The game reads and writes its save at this path: the constructor deletes the file so each
    /// test starts as a fresh install, and Saved writes over it to fake an earlier session.
    /// </summary>
    static readonly string save = Application.persistentDataPath + "/playerInfo.dat";
    /// <summary>
    /// Collects everything written to the console; the stub AudioSource logs "Sound: " plus the
    /// clip name, which is how Played detects a sound.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    // Each test starts at the main menu of a fresh install, loaded from "Boot".
    public GameTests()
    {
        Engine.Reset();
        File.Delete(save);
        // A fixed seed makes every value drawn from Random repeat from run to run.
        UnityEngine.Random.InitState(1);
        // Redirected before the first load so sounds played while booting are captured too.
        Console.SetOut(log);
        Scenes.Register();
        Load("Boot");
        // One more frame after Boot's own; BootLoadsTheMainMenuWithOneGameManager checks that
        // MainMenu is active by then.
        Engine.Frame();
    }

    static GameObject Find(string name) => GameObject.Find(name);
    static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;
    static GameObject Player => Find("PlayerContainer");
    static GameManager Game => GameManager.manager;
    static string Text(string name) => Find(name).GetComponent<TextMeshProUGUI>().text;
    static GameObject Spawn(GameObject prefab) => UnityEngine.Object.Instantiate(prefab, new Vector3(0, 5, 0), Quaternion.identity);
    /// <summary>
    /// Looks up the prefab by name among the regular enemies and the boss and spawns it at (0, 5,
    /// 0); First throws if no prefab has that name.
    /// </summary>
    static GameObject Enemy(string name) => Spawn(Scenes.enemies.Append(Scenes.boss).First(e => e.name == name));
    /// <summary>
    /// Counts live clones of the regular enemy prefabs only, by their "(Clone)" names, so a spawned
    /// boss is not included.
    /// </summary>
    static int Enemies => Engine.objects.Count(g => Scenes.enemies.Any(e => g.name == e.name + "(Clone)"));
    /// <summary>
    /// Uses == on the Object type rather than Assert.Null, so any equality operator
    /// UnityEngine.Object defines decides; the tests call it on objects that have just been
    /// destroyed.
    /// </summary>
    static void Gone(UnityEngine.Object obj) => Assert.True(obj == null);
    bool Played(string sound) => log.ToString().Contains("Sound: " + sound);

    static void Load(string scene)
    {
        // The frame after LoadScene puts the new scene in place before the test looks at it.
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    static void Click(string button)
    {
        // Find gives null for a button that isn't shown, so clicking a missing button throws
        // rather than passing; the frame lets what the click started, such as a scene load,
        // happen.
        Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }

    /// <summary>
    /// Writes a save in the game's own JSON shape: doubled braces are literal braces in the
    /// interpolated string, and the bool is lowered because bool.ToString gives "True".
    /// </summary>
    static void Saved(int level, int score, int hp, bool over) =>
        File.WriteAllText(save, $"{{\"playerLevel\":{level},\"playerScore\":{score},\"playerHP\":{hp},\"gameOver\":{over.ToString().ToLower()}}}");

    [Fact]
    public void BootLoadsTheMainMenuWithOneGameManager()
    {
        // The constructor already loaded Boot; loading it again must still leave exactly one
        // GameManager.
        Assert.Equal("MainMenu", Engine.activeScene);
        Load("Boot");
        Assert.Single(Engine.objects, g => g.GetComponent<GameManager>() != null);
    }

    /// <summary>
    /// No save, a save from a lost game and an unreadable file all hide Continue and reset the file
    /// to the defaults (level 0, score 0, 3 HP, gameOver true); only a save with gameOver false
    /// shows the button.
    /// </summary>
    [Theory]
    [InlineData(null, false)]
    [InlineData("{\"playerLevel\":2,\"playerScore\":90,\"playerHP\":1,\"gameOver\":true}", false)]
    [InlineData("not a save", false)]
    [InlineData("{\"playerLevel\":2,\"playerScore\":90,\"playerHP\":1,\"gameOver\":false}", true)]
    public void MainMenuShowsContinueOnlyAfterAClearedLevel(string saved, bool shown)
    {
        if (saved != null)
            File.WriteAllText(save, saved);
        Load("MainMenu");
        Assert.Equal(shown, Find("Continue") != null);
        if (!shown)
            Assert.Equal("{\"playerLevel\":0,\"playerScore\":0,\"playerHP\":3,\"gameOver\":true}", File.ReadAllText(save));
    }

    [Fact]
    public void NewGameSavesTheDefaultsAndStartsTheFirstWave()
    {
        // The earlier save at level 3 must be replaced by the defaults, and the first wave opens
        // with 13 barriers and one enemy.
        Saved(3, 500, 2, false);
        Load("MainMenu");
        Click("New Game");
        Assert.Equal("Level1", Engine.activeScene);
        Assert.Equal("{\"playerLevel\":0,\"playerScore\":0,\"playerHP\":3,\"gameOver\":true}", File.ReadAllText(save));
        Assert.Equal(13, Count("Barrier"));
        Assert.Equal(1, Enemies);
    }

    [Fact]
    public void ContinueLoadsTheSaveAndAWaveThatGrowsWithTheLevel()
    {
        Saved(1, 500, 2, false);
        Load("MainMenu");
        Click("Continue");
        Assert.Equal("Level1", Engine.activeScene);
        Assert.Equal((1, 500, 2), (Game.playerLevel, Game.playerScore, Game.playerHP));
        // HP 2 from the save leaves the third health icon hidden, and the file is already marked
        // gameOver true once the save has been loaded.
        Assert.Null(Find("Health3"));
        Assert.Contains("\"gameOver\":true", File.ReadAllText(save));
        // At level 1, ten regular enemies are out by 19.9 seconds and the boss appears between
        // 19.9 and 20.1 seconds.
        Engine.Run(19.9f);
        Assert.Equal(10, Enemies);
        Assert.Null(Find("BossEnemy(Clone)"));
        Engine.Run(0.2f);
        Assert.NotNull(Find("BossEnemy(Clone)"));
    }

    [Fact]
    public void SettingsToggleTheSlidersAndTheSlidersSetTheMixer()
    {
        // The Settings button toggles the two sliders on and off; the volume calls then pass their
        // values straight to the mixer's MusicVolume and SFXVolume parameters.
        Click("Settings");
        Assert.NotNull(Find("MusicSlider"));
        Assert.NotNull(Find("SoundSlider"));
        Click("Settings");
        Assert.Null(Find("MusicSlider"));
        AudioOptionsManager options = Find("AudioOptions").GetComponent<AudioOptionsManager>();
        options.ChangeMusicVolume(-20f);
        options.ChangeSFXVolume(-5f);
        Scenes.mixer.GetFloat("MusicVolume", out float music);
        Scenes.mixer.GetFloat("SFXVolume", out float sfx);
        Assert.Equal((-20f, -5f), (music, sfx));
    }

    [Fact]
    public void QuitEndsTheHost()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Click("Quit");
        Assert.True(quit);
    }

    [Fact]
    public void MenuButtonAndKeyMGoBackToTheMainMenu()
    {
        Click("New Game");
        Click("MenuButton");
        Assert.Equal("MainMenu", Engine.activeScene);
        Click("New Game");
        // The key is pressed, not held, and two frames pass before the check, so the return to the
        // main menu may take effect in either.
        Input.Press(KeyCode.M);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("MainMenu", Engine.activeScene);
    }

    [Fact]
    public void TheShipMovesAndTiltsAndFiresAtFireSpeed()
    {
        Click("New Game");
        // A full left axis for one second moves the ship 5 units left (checked to one decimal) and
        // shows only the left-tilted sprite.
        Input.SetAxis("Horizontal", -1f);
        Engine.Run(1f);
        Assert.Equal(-5f, Player.transform.position.x, 1);
        CharacterControl ship = Player.GetComponent<CharacterControl>();
        Assert.Equal((false, true, false), (ship.playerShipNormal.enabled, ship.playerShipLeft.enabled, ship.playerShipRight.enabled));
        Input.Hold(KeyCode.Space);
        Engine.Run(1f);
        // With fire speed 5, one second of holding Space gives 4 or 5 shots; the range allows for
        // frame timing.
        Assert.InRange(Count("PlayerProjectile"), 4, 5);
    }

    [Fact]
    public void PowerUpTriplesTheFireRateFor15Seconds()
    {
        Click("New Game");
        GameObject pickUp = Spawn(Scenes.powerPickUp);
        // Meet makes the ship touch the pick-up; after one frame the pick-up is gone and the
        // Powerup sound has played.
        Scenes.Meet(Player, pickUp);
        Engine.Frame();
        Assert.True(Played("Powerup") && pickUp == null);
        Input.Hold(KeyCode.Space);
        Engine.Run(1f);
        // Three times the normal rate gives 12 to 15 shots in a second, against 4 to 5 without the
        // pick-up.
        Assert.InRange(Count("PlayerProjectile"), 12, 15);
        // By 14.9 seconds after the pick-up the fire speed is still 15; by 15.1 it is back to 5.
        Engine.Run(13.9f);
        Assert.Equal(15f, Player.GetComponent<CharacterControl>().fireSpeed);
        Engine.Run(0.2f);
        Assert.Equal(5f, Player.GetComponent<CharacterControl>().fireSpeed);
    }

    [Fact]
    public void HealthPickUpAddsOneUpTo3()
    {
        Click("New Game");
        // DamagePlayer takes HP from 3 to 2; one pick-up restores 3 and shows Health3 again, and a
        // second leaves HP at 3 but still plays the Powerup sound.
        Game.DamagePlayer();
        Scenes.Meet(Player, Spawn(Scenes.healthPickUp));
        Assert.Equal(3, Game.playerHP);
        Assert.NotNull(Find("Health3"));
        Scenes.Meet(Player, Spawn(Scenes.healthPickUp));
        Assert.Equal(3, Game.playerHP);
        Assert.True(Played("Powerup"));
    }

    [Fact]
    public void EnemyShotsTakeHPUntilGameOverWhichHidesContinue()
    {
        // Starting at HP 2, the first enemy shot leaves 1 HP and hides the Health2 icon, and the
        // second ends the game, showing the saved score 70 on the GameOver screen.
        Saved(1, 70, 2, false);
        Load("MainMenu");
        Click("Continue");
        GameObject shot = Spawn(Scenes.enemyProjectile);
        Scenes.Meet(Player, shot);
        Engine.Frame();
        Assert.True(Played("HitSharp") && shot == null);
        Assert.Null(Find("Health2"));
        Scenes.Meet(Player, Spawn(Scenes.enemyProjectile));
        Engine.Frame();
        Assert.Equal("GameOver", Engine.activeScene);
        Assert.Contains("\"gameOver\":true", File.ReadAllText(save));
        Assert.Equal("70", Text("FinalScore"));
        // The save now says gameOver true, so the main menu reached from here hides Continue.
        Click("Main Menu");
        Assert.Null(Find("Continue"));
    }

    /// <summary>
    /// Each kind's points appear in Score after one hit from a new game's score of 0; side and
    /// cargo enemies also leave a PowerUp or AddHealth pick-up, and the others leave none.
    /// </summary>
    [Theory]
    [InlineData("BasicEnemy", 10, null)]
    [InlineData("ShotgunEnemy", 30, null)]
    [InlineData("SteeringEnemy", 30, null)]
    [InlineData("TurretEnemy", 20, null)]
    [InlineData("SideEnemyLeft", 40, "PowerUp")]
    [InlineData("CargoEnemyRight", 40, "AddHealth")]
    public void ShotEnemiesExplodeAndScore(string name, int points, string drop)
    {
        Click("New Game");
        GameObject enemy = Enemy(name), shot = Spawn(Scenes.playerProjectile);
        // Lets the spawned enemy and shot run a frame before they touch.
        Engine.Frame();
        Scenes.Meet(enemy, shot);
        Engine.Frame();
        Assert.True(enemy == null && shot == null && Played("Explosion"));
        Assert.Equal(points.ToString(), Text("Score"));
        Assert.NotNull(Find("Explosion(Clone)"));
        // The explosion lasts no more than half a second.
        Engine.Run(0.5f);
        Assert.Null(Find("Explosion(Clone)"));
        Assert.Equal((drop == "AddHealth" ? 1 : 0, drop == "PowerUp" ? 1 : 0), (Count("AddHealth"), Count("PowerUp")));
    }

    /// <summary>
    /// Reaching the bottom Boundary costs one of 3 HP for every kind, the boss included; a side
    /// enemy there, or a cargo enemy at the SideBoundary, costs nothing.
    /// </summary>
    [Theory]
    [InlineData("BasicEnemy", "Boundary", 2)]
    [InlineData("ShotgunEnemy", "Boundary", 2)]
    [InlineData("SteeringEnemy", "Boundary", 2)]
    [InlineData("TurretEnemy", "Boundary", 2)]
    [InlineData("BossEnemy", "Boundary", 2)]
    [InlineData("SideEnemyRight", "Boundary", 3)]
    [InlineData("CargoEnemyLeft", "SideBoundary", 3)]
    public void EnemiesGettingThroughCostHPButSideOnesDoNot(string name, string boundary, int hp)
    {
        Click("New Game");
        GameObject enemy = Enemy(name);
        Scenes.Crash(enemy, Find(boundary));
        Engine.Frame();
        Gone(enemy);
        Assert.Equal(hp, Game.playerHP);
    }

    [Fact]
    public void EnemiesFlyAsTheirKindsDo()
    {
        // Spawned in the main menu, each at (0, 5, 0), so their moves can be read from there.
        GameObject basic = Enemy("BasicEnemy"), steering = Enemy("SteeringEnemy"), turret = Enemy("TurretEnemy"), side = Enemy("SideEnemyLeft");
        float turretZ = turret.GetComponent<TurretEnemyController>().turret.transform.rotation.z;
        Engine.Run(1f);
        // Over that second the turret ends where it began.
        Assert.Equal(turretZ, turret.GetComponent<TurretEnemyController>().turret.transform.rotation.z, 3);
        // Basic enemies fall 1 unit per second (5 to 4), the steering enemy has left x = 0 with
        // its normal sprite off, and the side enemy has moved 3 units left.
        Assert.Equal(4f, basic.transform.position.y, 1);
        Assert.NotEqual(0f, steering.transform.position.x);
        Assert.False(steering.GetComponent<SteeringEnemyController>().enemyShipNormal.enabled);
        Assert.Equal(-3f, side.transform.position.x, 1);
        // In the stub a z-rotation of d degrees has z = sin(d/2), so sin(π/18) puts the turret at
        // 20 degrees to one side; one frame later it stands at 20 degrees to the other.
        Assert.Equal(Math.Sin(Math.PI / 18) * Math.Sign(turretZ), turretZ, 3);
        Engine.Frame();
        Assert.Equal(-turretZ, turret.GetComponent<TurretEnemyController>().turret.transform.rotation.z, 3);
        // Three seconds in, the steering enemy shows its normal sprite again.
        Engine.Run(2f);
        Assert.True(steering.GetComponent<SteeringEnemyController>().enemyShipNormal.enabled);
    }

    [Fact]
    public void DropsFallAndVanishAfter6Seconds()
    {
        Click("New Game");
        // The cargo enemy is shot at once, so its AddHealth drop starts near y = 5; it falls 2
        // units in the first second and is destroyed by the sixth.
        GameObject cargo = Enemy("CargoEnemyLeft");
        Engine.Frame();
        Scenes.Meet(cargo, Spawn(Scenes.playerProjectile));
        // Found straight after Meet, with no frame between, so the drop is created during the
        // collision itself.
        GameObject drop = GameObject.FindGameObjectsWithTag("AddHealth").Single();
        Engine.Run(1f);
        Assert.Equal(3f, drop.transform.position.y, 1);
        Engine.Run(5f);
        Gone(drop);
    }

    [Fact]
    public void EnemyGunsFireAtTheirRate()
    {
        // One turret fires its first shot within a second, with the EnemyShoot sound, and its
        // second between 1.9 and 2.1 seconds.
        Enemy("TurretEnemy");
        Engine.Run(1f);
        Assert.Equal(1, Count("Projectile"));
        Assert.True(Played("EnemyShoot"));
        Engine.Run(0.9f);
        Assert.Equal(1, Count("Projectile"));
        Engine.Run(0.2f);
        Assert.Equal(2, Count("Projectile"));
    }

    [Fact]
    public void TheBossTakes10ShotsThenTheLevelRises()
    {
        Click("New Game");
        GameObject boss = Enemy("BossEnemy");
        Engine.Frame();
        // Nine hits leave the boss alive.
        for (int i = 0; i < 9; i++)
            Scenes.Meet(boss, Spawn(Scenes.playerProjectile));
        Engine.Frame();
        Assert.NotNull(boss);
        // Two shots in the same step: the boss is rewarded once.
        Scenes.Meet(boss, Spawn(Scenes.playerProjectile));
        Scenes.Meet(boss, Spawn(Scenes.playerProjectile));
        Engine.Frame();
        Gone(boss);
        // Killing the boss from a new game raises the level from 0 to 1, sets the score to 1000,
        // refills HP to 3 and saves with gameOver false, the state in which the menu offers
        // Continue.
        Assert.Equal((3, 1000, 1, false), (Game.playerHP, Game.playerScore, Game.playerLevel, Game.gameOver));
        Assert.Equal("{\"playerLevel\":1,\"playerScore\":1000,\"playerHP\":3,\"gameOver\":false}", File.ReadAllText(save));
        Assert.True(Played("NewLevel"));
        // The saved notice appears at alpha 255 and has faded to 0 within 3 seconds; the next wave
        // rebuilds the 13 barriers.
        Assert.Equal(255f, Find("GameSavedText").GetComponent<TextMeshProUGUI>().color.a);
        Assert.Equal(13, Count("Barrier"));
        Engine.Run(3f);
        Assert.Equal(0f, Find("GameSavedText").GetComponent<TextMeshProUGUI>().color.a);
    }

    [Fact]
    public void BarriersAreNeverStackedAndStopShots()
    {
        Click("New Game");
        // A second SpawnBarriers in the same level still leaves 13, so the spawner does not stack
        // barriers.
        Find("BarrierSpawner").GetComponent<BarrierSpawnerScript>().SpawnBarriers();
        Engine.Frame();
        Assert.Equal(13, Count("Barrier"));
        GameObject shot = Spawn(Scenes.enemyProjectile);
        // An enemy shot meeting a barrier destroys both.
        Scenes.Meet(GameObject.FindGameObjectsWithTag("Barrier")[0], shot);
        Engine.Frame();
        Assert.Equal(12, Count("Barrier"));
        Gone(shot);
    }
}
