/*
 * Loads the MainMenu scene as soon as its own scene starts, and again whenever GoToMenu is called.
 */
using UnityEngine;

public class GoToMainMenu : MonoBehaviour
{
    void Start(){
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    public void GoToMenu(){
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }
}
