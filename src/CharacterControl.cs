/*
 * Runs the player ship: each physics step moves it from the axis input, fires while Space is held,
 * and shows the sprite matching the horizontal direction. Trigger contacts with enemy shots and
 * with health and power-up pickups change HP through GameManager.manager or start a fire-rate
 * buff. CheckAndUpdateIconsForHP mirrors playerHP onto three icons and, at zero, saves the run as
 * finished and loads the GameOver scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterControl : MonoBehaviour
{
	public GameObject explosion;

	public float moveSpeed;
    public float fireSpeed;
    public GameObject projectile;
    /// <summary>
    /// Time of the last shot, starting at 0, so the first shot is allowed once Time.time passes
    /// 1/fireSpeed.
    /// </summary>
    private double lastFired;
    public GameObject health1;
    public GameObject health2;
    public GameObject health3;
    public SpriteRenderer playerShipNormal;
    public SpriteRenderer playerShipLeft;
    public SpriteRenderer playerShipRight;

    public Rigidbody2D rb2D;
    private Vector2 velocity;
    /// <summary>
    /// Needs GameManager.manager to be set already, so the icons show the loaded playerHP when the
    /// level opens.
    /// </summary>
    public void Awake(){
        CheckAndUpdateIconsForHP();
    }
    private void FixedUpdate()
    {
        // adding wasd
        velocity = new Vector2(Input.GetAxisRaw("Horizontal") * moveSpeed, Input.GetAxisRaw("Vertical") * moveSpeed);
        // Raw axes are each -1, 0 or 1 and are not normalised, so diagonal movement is about 1.41
        // times moveSpeed.
        rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);

        // firing while space is held, fireSpeed shots a second
        if (Input.GetKey(KeyCode.Space) && Time.time > 1f / fireSpeed + lastFired){
            // For example, fireSpeed 4 gives a 0.25 s gap; because the check runs in FixedUpdate,
            // gaps round up to whole physics steps.
            lastFired = Time.time;
            Instantiate(projectile, transform.position, transform.rotation);
        }

        // changing player ship rotation
        if (Input.GetAxisRaw("Horizontal") < 0f){
            playerShipNormal.enabled = false;
            playerShipLeft.enabled = true;
            playerShipRight.enabled = false;
        }else if (Input.GetAxisRaw("Horizontal") > 0f){
            playerShipNormal.enabled = false;
            playerShipLeft.enabled = false;
            playerShipRight.enabled = true;
        }else{
            playerShipNormal.enabled = true;
            playerShipLeft.enabled = false;
            playerShipRight.enabled = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other){
        // If hit by enemy laser
        if (other.gameObject.CompareTag("Projectile")) {
            GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("HitSharp");
            GameManager.manager.DamagePlayer();
            CheckAndUpdateIconsForHP();
            Destroy(other.gameObject);
        }
        // If coming in contact with a health pick up
        if (other.gameObject.CompareTag("AddHealth")) {
            GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("Powerup");
            if (GameManager.manager.playerHP < 3){
                GameManager.manager.HealPlayer();
            }
            CheckAndUpdateIconsForHP();
            Destroy(other.gameObject);
        }

        // If coming in contact with a power up pick up
        if (other.gameObject.CompareTag("PowerUp")) {
            GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("Powerup");
            StartCoroutine(StartFireRateBuff());
            Destroy(other.gameObject);
        }
    }
    
    /// <summary>
    /// Values outside 0 to 3, such as a negative playerHP, match no case and leave the icons as
    /// they are.
    /// </summary>
    public void CheckAndUpdateIconsForHP(){
        switch (GameManager.manager.playerHP)
        {
            case 3:
                health1.SetActive(true);
                health2.SetActive(true);
                health3.SetActive(true);
                break;
            case 2:
                health1.SetActive(true);
                health2.SetActive(true);
                health3.SetActive(false);
                break;
            case 1:
                health1.SetActive(true);
                health2.SetActive(false);
                health3.SetActive(false);
                break;
            case 0:
                health1.SetActive(false);
                health2.SetActive(false);
                health3.SetActive(false);
                Instantiate(explosion, transform.position, transform.rotation);
                // Marking the run over before saving lets the main menu read gameOver, hide its
                // load button and reset the stats.
                GameManager.manager.gameOver = true;
                GameManager.manager.Save();
                SceneManager.LoadScene("GameOver");
                break;
        }
    }

    // Power up effects
    IEnumerator StartFireRateBuff() {
        // Overlapping buffs stack: two pickups give 9 times fireSpeed until the first one ends and
        // 3 times until the second does, because each coroutine undoes only its own factor.
        fireSpeed *= 3;
        yield return new WaitForSeconds(15f);
        fireSpeed /= 3;
    }

}
