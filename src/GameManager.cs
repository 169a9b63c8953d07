using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManager : MonoBehaviour
{
    public static GameManager manager;
    public int playerLevel;
    public int playerScore;
    public int playerHP;
    public bool gameOver;

    
    void Awake()
    {
        // Making sure the object is not destroyed during new level load
        if (manager == null)
        {
            DontDestroyOnLoad(gameObject);
            manager = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // I put this here to make testing easier (return to main menu).
    void Update(){
        if (Input.GetKeyDown(KeyCode.M)){   
            UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// HP has no lower clamp here. The icon refresh triggers game over when HP reaches 0.
    /// </summary>
    public void DamagePlayer(){
        playerHP -= 1;
        GameObject.Find("PlayerContainer").GetComponent<CharacterControl>().CheckAndUpdateIconsForHP();
    }

    public void HealPlayer(){
        if (playerHP < 3){
            playerHP += 1;
        }
        GameObject.Find("PlayerContainer").GetComponent<CharacterControl>().CheckAndUpdateIconsForHP();
    }

    public void IncreaseScore(int score){
        // The score text is looked up on every call, so the current scene must contain an object
        // named Score.
        TextMeshProUGUI textMP = GameObject.Find("Score").GetComponent<TextMeshProUGUI>();
        playerScore += score;
        textMP.text = Convert.ToString(playerScore);
    }

    public void IncreaseLevel(){
        // show the saved text
        StartCoroutine(SavingTextDisplay());
        
        // increase player level
        playerLevel += 1;

        // not game over yet
        gameOver = false;
        
        // save changes
        Save();
        try{
            GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("NewLevel");
        }catch{
            Debug.Log("Debug alert - Audio Manager not found.");
        }
        
        // Spawn the next wave
        GameObject.Find("WaveSpawner").GetComponent<WaveSpawner>().SpawnWave();
    }
    
    // Set playerInfo to default values.
    public void SetStatsToDefault(){
        playerLevel = 0;
        playerScore = 0;
        // Defaults set gameOver to true, so the continue button stays hidden until a level is
        // cleared.
        playerHP = 3;
        gameOver = true;
        Save();
    }

    // Saving and loading - only save when a new screen loading or on game over. 
    public void Save(){
        PlayerData data = new PlayerData();
        data.playerLevel = playerLevel;
        data.playerScore = playerScore;
        data.playerHP = playerHP;
        data.gameOver = gameOver;
        // Stored as JSON in persistentDataPath and overwritten on every save.
        File.WriteAllText(Application.persistentDataPath + "/playerInfo.dat", JsonUtility.ToJson(data));
    }

    public void Load(){
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat")){
            PlayerData data = null;
            try{
                data = JsonUtility.FromJson<PlayerData>(File.ReadAllText(Application.persistentDataPath + "/playerInfo.dat"));
            }catch (Exception){
                data = null;
            }
            if (data == null){
                SetStatsToDefault();
                return;
            }
            playerLevel = data.playerLevel;
            playerScore = data.playerScore;
            playerHP = data.playerHP;
            gameOver = data.gameOver;
        }else{
            SetStatsToDefault();
            // not concerned about ordering as loads should only trigger on main menu.
        }
    }

    [Serializable]
    class PlayerData{
        public int playerLevel;
        public int playerScore;
        public int playerHP;
        public bool gameOver;
    }

    /// <summary>
    /// Shows the saved text for 3 seconds by toggling its alpha.
    /// </summary>
    IEnumerator SavingTextDisplay(){
        TextMeshProUGUI savingText = GameObject.Find("GameSavedText").GetComponent<TextMeshProUGUI>();
        savingText.color = new Color(255,255,255,255);

        yield return new WaitForSeconds(3f);
        savingText.color = new Color(255,255,255,0);
    }
}
