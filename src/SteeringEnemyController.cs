/*
 * Moves an enemy that descends at moveSpeed while SwitchSteeringDir alternates its sideways speed
 * between plus or minus steeringSpeed and zero. FixedUpdate applies both speeds and shows the
 * left, right or normal sprite by the sign of the sideways speed. A player projectile destroys it
 * for 30 points, while reaching a Boundary collider destroys it and costs the player one HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SteeringEnemyController : MonoBehaviour
{
    public GameObject explosion;
    public float moveSpeed;
    public float steeringSpeed;
    public SpriteRenderer enemyShipNormal;
    public SpriteRenderer enemyShipLeft;
    public SpriteRenderer enemyShipRight;
    public Rigidbody2D rb2D;
    private Vector2 velocity;
    private float steeringSpDir;
    private float lastTurned;
    void Start(){
        steeringSpDir = steeringSpeed;
        // Integer Random.Range excludes 3, so each side is picked with even odds.
        if (Random.Range(1,3) == 1){
            steeringSpDir = -steeringSpDir;
        }
        lastTurned = steeringSpDir;
        StartCoroutine(SwitchSteeringDir());
    }

    private void FixedUpdate() {
	velocity = new Vector2(steeringSpDir, -moveSpeed);
	rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);
        
        // changing ship rotation
        if (steeringSpDir < 0){
            enemyShipNormal.enabled = false;
            enemyShipLeft.enabled = true;
            enemyShipRight.enabled = false;
        }else if (steeringSpDir > 0){
            enemyShipNormal.enabled = false;
            enemyShipLeft.enabled = false;
            enemyShipRight.enabled = true;
        }else{
            enemyShipNormal.enabled = true;
            enemyShipLeft.enabled = false;
            enemyShipRight.enabled = false;
        }
    }
    
    void OnTriggerEnter2D(Collider2D other){
        // If shot by player
        if (other.gameObject.CompareTag("PlayerProjectile")){
            Destroy(other.gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
            GameManager.manager.IncreaseScore(30);
            Destroy(gameObject);
        }
    }
    
    void OnCollisionEnter2D(Collision2D other){
        // If crashing with boundary
        if (other.gameObject.CompareTag("Boundary")){
            Instantiate(explosion, transform.position, transform.rotation);
            GameManager.manager.DamagePlayer();
            Destroy(gameObject);
        }
    }
    
    IEnumerator SwitchSteeringDir(){
        // With a positive steeringSpeed, the first call flips the random start side, and later
        // calls find steeringSpDir already set to -lastTurned and leave it. The pattern repeats
        // every 8 s: 2 s one way, 2 s straight down, 2 s the other way and 2 s down, with zero net
        // sideways drift.
        if (lastTurned < 0){
            steeringSpDir = steeringSpeed;
        }else if (steeringSpDir> 0){
            steeringSpDir = -steeringSpeed;
        }
        lastTurned = steeringSpDir;
        yield return new WaitForSeconds(2f);
        steeringSpDir = 0;
        yield return new WaitForSeconds(2f);
        steeringSpDir = -lastTurned;
        // Starts a new run of this coroutine for the next leg, after which this run ends.
        StartCoroutine(SwitchSteeringDir());
    }
}
