// The host's part: loads "Boot", runs the frames and plays one session as a person would,
// printing what the game shows at each step.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Collects the kind name of every enemy shot down, the boss included; the wave loop in Main
    /// stops once its size reaches the length of Scenes.enemies, and Meet uses it so a side enemy
    /// is only crashed once its kind has already been shot down.
    /// </summary>
    static readonly HashSet<string> shotDown = new HashSet<string>();
    /// <summary>
    /// Each flag makes its crash scene in Meet happen once per session: the first regular enemy
    /// crashes into the Boundary, and one already-seen side enemy crashes into the SideBoundary.
    /// </summary>
    static bool crashed, sideCrashed;

    static void Show(string what) => Console.WriteLine("== " + what);
    static GameObject Find(string name) => GameObject.Find(name);
    static GameObject Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag).FirstOrDefault();
    static CharacterControl Player => Find("PlayerContainer").GetComponent<CharacterControl>();
    /// <summary>
    /// Reads the save file fresh on every use, so each printed line shows what is on disk at that
    /// moment; File.ReadAllText throws if the file does not exist yet.
    /// </summary>
    static string Save => File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat");
    /// <summary>
    /// One mark per health icon, "+" when that icon object is still found active and "-" otherwise,
    /// so "++-" means the third icon is gone or hidden.
    /// </summary>
    static string Icons => string.Concat(new[] { "Health1", "Health2", "Health3" }.Select(n => Find(n) != null ? "+" : "-"));
    /// <summary>
    /// Reports which of the three ship sprites is enabled; First throws if none of them is enabled.
    /// </summary>
    static string Sprite => new[] { "ShipNormal", "ShipLeft", "ShipRight" }.First(n => Find(n).GetComponent<SpriteRenderer>().enabled);
    static string Field => $"score text {Find("Score").GetComponent<TextMeshProUGUI>().text}, HP icons {Icons}";

    static void Click(string button)
    {
        Show("Click " + button);
        // The listeners run directly, and then one frame passes, so a scene load requested by the
        // button takes effect and the new scene's scripts get their Start.
        Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }

    static void Menu()
    {
        Show($"Scene {Engine.activeScene}; Continue shown: {Find("Continue") != null}; save {Save}");
    }

    static void Main()
    {
        // A fixed seed makes WaveSpawner's random choice of spawner the same on every run, so the
        // printed session repeats.
        UnityEngine.Random.InitState(3);
        Scenes.Register();
        Application.quitting += () => Show("Application.Quit: the host ends");
        SceneManager.LoadScene("Boot");
        // The first frame builds Boot. A scene requested during that frame only loads at the start
        // of the next, which is why a second frame is run before the menu is inspected.
        Engine.Frame();
        Engine.Frame();
        // Counts GameManager components on active objects, which shows whether a second one exists
        // alongside the first.
        Show($"GameManagers: {Engine.objects.Count(g => g.GetComponent<GameManager>() != null)}");
        Menu();

        // Settings is clicked twice to show the sliders appearing and then hiding again; Find only
        // sees active objects.
        Click("Settings");
        Show($"Sliders shown: {Find("MusicSlider") != null}, {Find("SoundSlider") != null}");
        Click("Settings");
        Show($"Sliders shown: {Find("MusicSlider") != null}, {Find("SoundSlider") != null}");
        // The sliders' value-changed events call AudioOptionsManager.
        AudioOptionsManager options = Find("AudioOptions").GetComponent<AudioOptionsManager>();
        // The calls are made directly because the scene has no slider widgets to raise the events;
        // -20 and -10 should then come back from the mixer.
        options.ChangeMusicVolume(-20f);
        options.ChangeSFXVolume(-10f);
        Scenes.mixer.GetFloat("MusicVolume", out float music);
        Scenes.mixer.GetFloat("SFXVolume", out float sfx);
        Show($"Mixer MusicVolume {music}, SFXVolume {sfx}");

        Click("New Game");
        Show($"Scene {Engine.activeScene}; level {GameManager.manager.playerLevel}; {Field}; barriers {GameObject.FindGameObjectsWithTag("Barrier").Length}; save {Save}");
        foreach (float axis in new[] { -1f, 1f, 0f })
        {
            Input.SetAxis("Horizontal", axis);
            Engine.Run(0.5f);
            Show($"Horizontal {axis}: ship at {Find("PlayerContainer").transform.position}, sprite {Sprite}");
        }
        // Shots already on the field are counted first, so the printed number is only the ones
        // fired while Space is held.
        int shots = GameObject.FindGameObjectsWithTag("PlayerProjectile").Length;
        Input.Hold(KeyCode.Space);
        Engine.Run(1f);
        Show($"Space held 1 s at fireSpeed {Player.fireSpeed}: {GameObject.FindGameObjectsWithTag("PlayerProjectile").Length - shots} shots fired");
        Scenes.Meet(Tagged("Barrier"), Tagged("PlayerProjectile"));
        Engine.Frame();
        Show($"A shot hits a barrier: barriers {GameObject.FindGameObjectsWithTag("Barrier").Length}");

        // Waves until every kind of enemy has been shot down.
        for (int wave = 0; wave < 6 && shotDown.Count < Scenes.enemies.Length; wave++)
            PlayWave();
        // With Space released, three seconds pass so the GameSavedText fade can be read from its
        // alpha.
        Input.Release(KeyCode.Space);
        Engine.Run(3f);
        Show($"3 s later: GameSavedText alpha {Find("GameSavedText").GetComponent<TextMeshProUGUI>().color.a}");

        Show("Key M");
        // A press lasts a single frame because Frame clears pressed keys at its end; the second
        // frame applies any scene load that the key asked for.
        Input.Press(KeyCode.M);
        Engine.Frame();
        Engine.Frame();
        Menu();
        Click("Continue");
        Show($"Scene {Engine.activeScene}; level {GameManager.manager.playerLevel}, score {GameManager.manager.playerScore}; HP icons {Icons}; save {Save}");
        // Waits for the first enemy shot; this loop has no frame limit.
        while (Tagged("Projectile") == null)
            Engine.Frame();
        Scenes.Meet(Tagged("Barrier"), Tagged("Projectile"));
        Engine.Frame();
        Show($"An enemy shot hits a barrier: barriers {GameObject.FindGameObjectsWithTag("Barrier").Length}");
        // Every enemy shot is delivered to the ship until the scene leaves Level1, with 3000
        // frames as the cap; the Find check covers a ship that has already been destroyed.
        for (int i = 0; i < 3000 && Engine.activeScene == "Level1"; i++)
        {
            Engine.Frame();
            GameObject shot = Tagged("Projectile");
            if (shot != null && Find("PlayerContainer") != null)
            {
                Scenes.Meet(Find("PlayerContainer"), shot);
                Show($"Hit by an enemy shot: HP {GameManager.manager.playerHP}, icons {Icons}");
            }
        }
        Engine.Frame();
        Show($"Scene {Engine.activeScene}; final score shown: {Find("FinalScore").GetComponent<TextMeshProUGUI>().text}; save {Save}");
        Click("Main Menu");
        Engine.Frame();
        Menu();
        Click("Quit");
    }

    // Plays frames until the boss falls, meeting each enemy after it has flown a while.
    static void PlayWave()
    {
        Show($"Wave of level {GameManager.manager.playerLevel}");
        // Counts the frames each enemy clone has been seen alive. Keys stay in the dictionary
        // after the enemy is destroyed, so Count ends as the number of enemies in the wave plus
        // the boss.
        var age = new Dictionary<GameObject, int>();
        int level = GameManager.manager.playerLevel;
        // The player level changes only once the wave is over, which the method takes to be the
        // boss falling.
        while (GameManager.manager.playerLevel == level)
        {
            Engine.Frame();
            // Instantiate names clones "<prefab>(Clone)", so this picks the live regular enemies
            // and the boss out of all active objects.
            foreach (GameObject e in Engine.objects.Where(g => Scenes.enemies.Append(Scenes.boss).Any(p => g.name == p.name + "(Clone)")))
            {
                age[e] = age.GetValueOrDefault(e) + 1;
                string kind = e.name.Replace("(Clone)", "");
                // The boss position is printed at ages 50, 100, 150 and 200 to show its path
                // before it is engaged.
                if (kind == "BossEnemy" && age[e] % 50 == 0 && age[e] <= 200)
                    Show($"Boss at {e.transform.position}");
                // Regular enemies are engaged after 50 frames of flight and the boss after 200,
                // exactly once each because the age only passes that value once.
                if (age[e] == (kind == "BossEnemy" ? 200 : 50))
                    Meet(e, kind);
            }
        }
        // One is subtracted for the boss, which is also counted in the dictionary.
        Show($"The wave brought {age.Count - 1} enemies, then the boss");
    }

    static void Meet(GameObject enemy, string kind)
    {
        // Side and cargo enemies leave through the side boundary, so they take a separate branch
        // from regular enemies.
        bool side = kind.StartsWith("Side") || kind.StartsWith("Cargo");
        string hp = $"HP {GameManager.manager.playerHP}";
        // Only the first regular enemy takes this branch; it is crashed into the Boundary instead
        // of being shot, to show the HP loss.
        if (!crashed && !side && kind != "BossEnemy")
        {
            crashed = true;
            Show($"{kind} flew down to {enemy.transform.position}, enemy shots on the field {GameObject.FindGameObjectsWithTag("Projectile").Length}; it reaches the Boundary");
            Scenes.Crash(enemy, Find("Boundary"));
            Show($"{hp} -> {GameManager.manager.playerHP}; {Field}");
            return;
        }
        if (side && shotDown.Contains(kind) && !sideCrashed)
        {
            sideCrashed = true;
            Show($"{kind} flew to {enemy.transform.position} and reaches the SideBoundary");
            Scenes.Crash(enemy, Find("SideBoundary"));
            Engine.Frame();
            // Destroyed objects compare equal to null, so true here means the crash removed the
            // enemy after one frame.
            Show($"{kind} gone: {enemy == null}; {hp} -> HP {GameManager.manager.playerHP}");
            return;
        }
        SteeringEnemyController steering = enemy.GetComponent<SteeringEnemyController>();
        if (steering != null)
            Show($"SteeringEnemy at {enemy.transform.position}, left sprite {steering.enemyShipLeft.enabled}, right sprite {steering.enemyShipRight.enabled}");
        TurretEnemyController turret = enemy.GetComponent<TurretEnemyController>();
        if (turret != null)
            Show($"TurretEnemy at {enemy.transform.position}, turret rotation z {turret.turret.transform.rotation.z:F2}");
        // Existing player shots are reused as bullets, so there must be at least as many active
        // PlayerProjectile objects as hits: 1 for regular enemies, 10 for the boss.
        GameObject[] shots = GameObject.FindGameObjectsWithTag("PlayerProjectile");
        for (int hits = 1; hits <= (kind == "BossEnemy" ? 10 : 1); hits++)
        {
            Scenes.Meet(enemy, shots[hits - 1]);
            // After the ninth hit a frame runs, so any pending destroy would take effect before
            // the boss is checked.
            if (hits == 9)
            {
                Engine.Frame();
                Show("Boss still there after 9 hits: " + (enemy != null));
            }
        }
        shotDown.Add(kind);
        Show($"{kind} shot down; {Field}; level {GameManager.manager.playerLevel}");
        // The boss branch runs a frame first and then prints the save text, the save file and the
        // barrier count.
        if (kind == "BossEnemy")
        {
            Engine.Frame();
            Show($"GameSavedText alpha {Find("GameSavedText").GetComponent<TextMeshProUGUI>().color.a}; save {Save}; barriers {GameObject.FindGameObjectsWithTag("Barrier").Length}");
        }
        // FirstOrDefault returns a plain null when nothing has the tag, so ?? falls back correctly
        // to a power pickup.
        GameObject pickUp = Tagged("AddHealth") ?? Tagged("PowerUp");
        if (pickUp != null)
        {
            // Half a second lets the pickup fall before the ship is made to touch it.
            Engine.Run(0.5f);
            Show($"{pickUp.tag} pickup dropped to {pickUp.transform.position}; the ship touches it");
            Scenes.Meet(Find("PlayerContainer"), pickUp);
            Engine.Frame();
            Show($"Pickup gone: {pickUp == null}; fireSpeed {Player.fireSpeed}; {Field}");
        }
    }
}
