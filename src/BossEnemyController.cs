/*
 * Controls the boss, which descends briefly and then weaves sideways on a timed pattern. Start
 * picks a random first side and launches SwitchSteeringDir, which sets steeringSpDir, the sideways
 * speed that FixedUpdate applies each physics step. Ten player hits kill it and advance the level,
 * while reaching a Boundary collider instead costs the player one HP.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossEnemyController : MonoBehaviour
{
    public GameObject explosion;
    public float moveSpeed;
    public float steeringSpeed;
    public Rigidbody2D rb2D;
    private Vector2 velocity;
    private float steeringSpDir;
    private float lastTurned;
    private int bossHP;
    private bool firstTurn;
    void Start(){
        firstTurn = false;
        // Each player projectile takes one of these 10 points.
        bossHP = 10;
        steeringSpDir = steeringSpeed;
        // Random.Range with integer bounds excludes the upper one, so this is 1 or 2, an even
        // chance of starting toward negative x.
        if (Random.Range(1,3) == 1){
            steeringSpDir = -steeringSpDir;
        }
        lastTurned = steeringSpDir;
        StartCoroutine(SwitchSteeringDir());
    }

    private void FixedUpdate() {
	velocity = new Vector2(steeringSpDir, -moveSpeed);
	rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);
    }
    
    void OnTriggerEnter2D(Collider2D other){
        // If shot by player
        if (other.gameObject.CompareTag("PlayerProjectile")){
            Destroy(other.gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
            bossHP -= 1;
            // Killing the boss heals the player, adds 1000 points and raises the level, which
            // saves and spawns the next wave.
            // Only the shot that brings bossHP to 0 counts, not a second one in the same step.
            if (bossHP == 0){
                GameManager.manager.HealPlayer();
                GameManager.manager.IncreaseScore(1000);
                GameManager.manager.IncreaseLevel();
                Destroy(gameObject);
            }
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
    
    /// <summary>
    /// With a positive steeringSpeed, each sign test below flips the direction when it still equals
    /// lastTurned. It leaves the direction alone once it has been set to -lastTurned, so every leg
    /// runs opposite to the one before. The first pass runs a 1 s leg and a 2 s leg, each followed
    /// by a 1 s pause. Every later pass runs 2, 2, 3 and 3 s legs with pauses of 1, 1, 2 and 2 s,
    /// then starts a fresh copy and ends.
    /// </summary>
    IEnumerator SwitchSteeringDir(){
        if (!firstTurn){
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(1f);

            // moveSpeed is only read in FixedUpdate and is never restored, so after this first
            // second the boss moves only sideways.
            moveSpeed = 0;
            steeringSpDir = 0;
            yield return new WaitForSeconds(1f);
            
            // The tests below leave this reversed value as it is: for example, lastTurned = +2
            // gives -2, which is neither a negative lastTurned case nor positive.
            steeringSpDir = -lastTurned;
            firstTurn = true;
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(2f);

            steeringSpDir = 0;
            yield return new WaitForSeconds(1f);

            steeringSpDir = -lastTurned;
            firstTurn = true;
            // The new copy sees firstTurn true and runs the longer pattern, and this copy ends
            // here.
            StartCoroutine(SwitchSteeringDir());
            
        }else{
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(2f);
            
            steeringSpDir = 0;
            yield return new WaitForSeconds(1f);
            
            steeringSpDir = -lastTurned;
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(2f);
            
            steeringSpDir = 0;
            yield return new WaitForSeconds(1f);
            
            steeringSpDir = -lastTurned;
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(3f);
            
            steeringSpDir = 0;
            yield return new WaitForSeconds(2f);
            
            steeringSpDir = -lastTurned;
            if (lastTurned < 0){
                steeringSpDir = steeringSpeed;
            }else if (steeringSpDir> 0){
                steeringSpDir = -steeringSpeed;
            }
            lastTurned = steeringSpDir;
            yield return new WaitForSeconds(3f);

            steeringSpDir = 0;
            yield return new WaitForSeconds(2f);
            
            steeringSpDir = -lastTurned;
            // Net sideways travel over a longer pass is zero (+2 -2 +3 -3 leg-seconds), while the
            // first pass leaves the boss one leg-second opposite its first leg.
            StartCoroutine(SwitchSteeringDir());
        }
    }
}
