// The host's part: the contents of the scenes and prefabs, wired as the inspector would wire them.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// A single mixer object is shared by every AudioManager built in any scene and by the host, so
    /// volumes set in the menu can be read back in Program.
    /// </summary>
    public static readonly AudioMixer mixer = new AudioMixer();
    /// <summary>
    /// Prefab templates filled by Register; they are kept out of the world and are only copied by
    /// Instantiate.
    /// </summary>
    public static GameObject explosion, enemyProjectile, playerProjectile, healthPickUp, powerPickUp, barrier, boss;
    public static GameObject[] enemies;

    /// <summary>
    /// The GameObject constructor already puts the object into the world; only the tag and the
    /// parent are set here.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        return g;
    }

    /// <summary>
    /// Creates a new object under the parent that carries just the one component T, and returns
    /// that component.
    /// </summary>
    static T Part<T>(string name, Transform parent) where T : Component, new() => Make(name, parent).AddComponent<T>();

    /// <summary>
    /// Every physical object gets a Rigidbody2D and a Collider2D, so Meet and Crash always have a
    /// collider to pass to the other side.
    /// </summary>
    static GameObject Body(string name, string tag, out Rigidbody2D rb2D)
    {
        GameObject g = Make(name, null, tag);
        rb2D = g.AddComponent<Rigidbody2D>();
        g.AddComponent<Collider2D>();
        return g;
    }

    static GameObject Shot(string name, string tag) => Engine.Prefab(() => Body(name, tag, out _));

    static GameObject PickUp(string name, string tag) => Engine.Prefab(() =>
    {
        GameObject g = Body(name, tag, out Rigidbody2D rb2D);
        PickUp p = g.AddComponent<PickUp>();
        p.rb2D = rb2D;
        p.dropSpeed = 2f;
        return g;
    });

    // An enemy with its controller; the gun sits on a direct child.
    static GameObject Enemy<T>(string name, float moveSpeed, bool shoots, Action<T, GameObject> wire = null) where T : MonoBehaviour, new() => Engine.Prefab(() =>
    {
        GameObject g = Body(name, "Untagged", out Rigidbody2D rb2D);
        // The following lines set fields through dynamic because T varies. Every enemy controller
        // must declare explosion, moveSpeed and rb2D, or the prefab build throws. The explosion
        // prefab must already exist, since its value is copied in now.
        T c = g.AddComponent<T>();
        ((dynamic)c).explosion = explosion;
        ((dynamic)c).moveSpeed = moveSpeed;
        ((dynamic)c).rb2D = rb2D;
        // A Gun child is made even for enemies that do not shoot; for TurretEnemy the wire
        // callback uses it as the rotating turret.
        GameObject gun = Make("Gun", g.transform);
        if (shoots)
            gun.AddComponent<EnemyGun>().enemyProjectile = enemyProjectile;
        // The wire callback runs inside the prefab build, so whatever it assigns is baked into the
        // template before any clone is made.
        wire?.Invoke(c, gun);
        return g;
    });

    static TextMeshProUGUI Text(string name, string text)
    {
        // The text lives on its own root object, so Program can find it by name.
        TextMeshProUGUI t = Part<TextMeshProUGUI>(name, null);
        t.text = text;
        return t;
    }

    static GameObject Button(string name, UnityAction click)
    {
        GameObject g = Make(name);
        g.AddComponent<Button>().onClick.AddListener(click);
        return g;
    }

    /// <summary>
    /// Adds one AudioSource per clip name on the same object; SoundManager.Play finds a sound by
    /// comparing clip names, so these names are the ones the game can play.
    /// </summary>
    static void AudioManager()
    {
        GameObject g = Make("AudioManager");
        SoundManager s = g.AddComponent<SoundManager>();
        s.mixer = mixer;
        s.sounds = Array.ConvertAll(new[] { "HitSharp", "Powerup", "NewLevel", "EnemyShoot", "Explosion" }, n =>
        {
            AudioSource a = g.AddComponent<AudioSource>();
            a.clip = new AudioClip(n);
            return a;
        });
    }

    /// <summary>
    /// The order matters: explosion, the projectiles and the pickups are built first, because later
    /// prefabs copy those references into their fields at build time.
    /// </summary>
    public static void Register()
    {
        explosion = Engine.Prefab(() => { GameObject g = Make("Explosion"); g.AddComponent<Explosion>(); return g; });
        enemyProjectile = Shot("EnemyProjectile", "Projectile");
        playerProjectile = Shot("PlayerProjectile", "PlayerProjectile");
        healthPickUp = PickUp("HealthPickUp", "AddHealth");
        powerPickUp = PickUp("PowerPickUp", "PowerUp");
        barrier = Engine.Prefab(() => { GameObject g = Body("Barrier", "Barrier", out _); g.AddComponent<BarrierBlock>().explosion = explosion; return g; });
        // Both pickup prefabs are handed to every side and cargo enemy.
        Action<SideEnemyController, GameObject> drops = (c, t) => { c.powerPickUp = powerPickUp; c.healthPickUp = healthPickUp; };
        // WaveSpawner makes one spawner per entry and picks among them at random; the boss is kept
        // apart so it only comes at the end of a wave.
        enemies = new[]
        {
            Enemy<BasicEnemyController>("BasicEnemy", 1f, true),
            Enemy<ShotgunEnemyController>("ShotgunEnemy", 1f, true),
            Enemy<SteeringEnemyController>("SteeringEnemy", 1f, true, (c, t) =>
            {
                c.steeringSpeed = 2f;
                c.enemyShipNormal = Part<SpriteRenderer>("Normal", c.transform);
                c.enemyShipLeft = Part<SpriteRenderer>("Left", c.transform);
                c.enemyShipRight = Part<SpriteRenderer>("Right", c.transform);
            }),
            Enemy<TurretEnemyController>("TurretEnemy", 1f, true, (c, t) => c.turret = t),
            Enemy<SideEnemyController>("SideEnemyLeft", 3f, true, drops),
            Enemy<SideEnemyController>("SideEnemyRight", 3f, true, drops),
            Enemy<SideEnemyController>("CargoEnemyLeft", 2f, false, drops),
            Enemy<SideEnemyController>("CargoEnemyRight", 2f, false, drops),
        };
        boss = Enemy<BossEnemyController>("BossEnemy", 2f, true, (c, t) => c.steeringSpeed = 3f);

        Engine.AddScene("Boot", () =>
        {
            // Boot holds only these two objects; no other scene builds a GameManager, so the count
            // in Program shows whether it lasts across loads.
            Make("GameManager").AddComponent<GameManager>();
            Make("GoToMainMenu").AddComponent<GoToMainMenu>();
        });
        Engine.AddScene("MainMenu", () =>
        {
            MenuControl menu = Part<MenuControl>("Menu", null);
            AudioOptionsManager options = Part<AudioOptionsManager>("AudioOptions", null);
            menu.musicSlider = Make("MusicSlider");
            menu.soundSlider = Make("SoundSlider");
            // The sliders start inactive, and Find skips inactive objects, so they are not found
            // until ToggleSettings shows them.
            menu.musicSlider.SetActive(false);
            menu.soundSlider.SetActive(false);
            Button("New Game", menu.LoadMapWithDefaults);
            // Only Continue is given to the menu as loadButton; the other buttons are just wired
            // to their handlers.
            menu.loadButton = Button("Continue", menu.LoadMap);
            Button("Settings", menu.ToggleSettings);
            Button("Quit", menu.QuitGame);
            AudioManager();
        });
        Engine.AddScene("Level1", () =>
        {
            GameObject player = Body("PlayerContainer", "Player", out Rigidbody2D rb2D);
            // The ship starts at y = -8, below the barrier row at y = -5.
            player.transform.position = new Vector3(0f, -8f, 0f);
            CharacterControl c = player.AddComponent<CharacterControl>();
            c.rb2D = rb2D;
            c.moveSpeed = 5f;
            c.fireSpeed = 5f;
            c.explosion = explosion;
            c.projectile = playerProjectile;
            c.health1 = Make("Health1");
            c.health2 = Make("Health2");
            c.health3 = Make("Health3");
            c.playerShipNormal = Part<SpriteRenderer>("ShipNormal", player.transform);
            c.playerShipLeft = Part<SpriteRenderer>("ShipLeft", player.transform);
            c.playerShipRight = Part<SpriteRenderer>("ShipRight", player.transform);
            Text("Score", "0");
            // An alpha of 0 keeps the saved notice invisible until the game changes it.
            Text("GameSavedText", "Game saved").color = new Color(255, 255, 255, 0);
            AudioManager();
            WaveSpawner w = Part<WaveSpawner>("WaveSpawner", null);
            // Spawners are children of the WaveSpawner, one per enemy prefab in the same order as
            // enemies.
            w.enemySpawners = Array.ConvertAll(enemies, e => Spawner(e, w.transform));
            w.bossSpawner = Spawner(boss, w.transform);
            w.barrierSpawner = Part<BarrierSpawnerScript>("BarrierSpawner", w.transform);
            w.barrierSpawner.transform.position = new Vector3(0f, -5f, 0f);
            w.barrierSpawner.barrier = barrier;
            // The in-game menu button carries a Button and a MenuControlInGame on the same object.
            Make("MenuButton").AddComponent<Button>().gameObject.AddComponent<MenuControlInGame>();
            // The two boundaries are tagged so that collision handlers can tell them apart; Crash
            // reaches them through OnCollisionEnter2D.
            Make("Boundary", null, "Boundary").AddComponent<Collider2D>();
            Make("SideBoundary", null, "SideBoundary").AddComponent<Collider2D>();
        });
        Engine.AddScene("GameOver", () =>
        {
            Text("FinalScore", "").gameObject.AddComponent<AwakeScoreText>();
            // GoToMain is bound to this GameOver scene's own MenuControl.
            Button("Main Menu", Part<MenuControl>("Menu", null).GoToMain);
        });
    }

    static EnemySpawner Spawner(GameObject enemy, Transform parent)
    {
        EnemySpawner s = Part<EnemySpawner>(enemy.name + "Spawner", parent);
        s.enemy = enemy;
        // The side is read from the prefab name: "SideEnemyLeft" gives (10, 6, 0),
        // "CargoEnemyRight" gives (-10, 6, 0), and every other enemy and the boss get (0, 10, 0).
        s.transform.position = enemy.name.Contains("Left") ? new Vector3(10f, 6f, 0f) : enemy.name.Contains("Right") ? new Vector3(-10f, 6f, 0f) : new Vector3(0f, 10f, 0f);
        return s;
    }

    // Two objects meet: each side that listens is told, as the engine's physics would.
    public static void Meet(GameObject a, GameObject b)
    {
        // Each object receives the other's Collider2D, a first, then b. An object without a
        // Collider2D would pass null to the other side.
        a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
        b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
    }

    public static void Crash(GameObject a, GameObject b)
    {
        // Each side gets a Collision2D built around the other object.
        a.SendMessage("OnCollisionEnter2D", new Collision2D(b));
        b.SendMessage("OnCollisionEnter2D", new Collision2D(a));
    }
}
