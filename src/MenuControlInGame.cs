/*
 * Adds a click listener to its own Button when it wakes, so clicking the button loads the MainMenu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControlInGame : MonoBehaviour
{
    public GameObject menuButton;

    private void Awake(){
        gameObject.GetComponent<Button>().onClick.AddListener(GoToMain);
    }
    
    public void GoToMain(){
	    UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }
}
