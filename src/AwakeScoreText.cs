/*
 * Shows GameManager.manager.playerScore in this object's TextMeshPro text, copied once when the
 * object wakes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AwakeScoreText : MonoBehaviour
{
    // Used to update game-over scores
    void Awake(){
        gameObject.GetComponent<TextMeshProUGUI>().text = Convert.ToString(GameManager.manager.playerScore);
    }
}
