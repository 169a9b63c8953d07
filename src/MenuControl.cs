/*
 * Handles menu buttons that start a run from the save or from default stats, show or hide the
 * volume sliders, quit, or return to the main menu.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour
{
    public GameObject musicSlider;
    public GameObject soundSlider;
    private bool settingsVisible;
    public GameObject loadButton;
    
    private void Awake(){
        // only for main menu
        if (loadButton != null){
            // check if player last game ended
            GameManager.manager.Load();
        
            // if player game ended last go, make it so they start new save
            if (GameManager.manager.gameOver){
                loadButton.SetActive(false);
                GameManager.manager.SetStatsToDefault();
            }
        }
    }

    public void LoadMap(){
        // Continuing marks the saved run as over at once, so quitting mid-level leaves no continue
        // option. Only IncreaseLevel sets gameOver back to false and saves again.
        GameManager.manager.Load();
        GameManager.manager.gameOver = true;
        GameManager.manager.Save();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level1");
    }

    public void LoadMapWithDefaults(){
        // Overwrites the save with level 0, score 0 and 3 HP before the level loads.
        GameManager.manager.SetStatsToDefault();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level1");
    }

    public void ToggleSettings(){
        // settingsVisible starts false, so the first call shows both sliders and the next hides
        // them.
        if (!settingsVisible){
            musicSlider.SetActive(true);
            soundSlider.SetActive(true);
            settingsVisible = true;
        }else{
            musicSlider.SetActive(false);
            soundSlider.SetActive(false);
            settingsVisible = false;
        }
    }

    public void QuitGame(){
        Application.Quit();
    }

    public void GoToMain(){
	    UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }
}
