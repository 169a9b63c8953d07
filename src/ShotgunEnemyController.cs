/*
 * Moves a shotgun enemy straight down at moveSpeed units per second. A player projectile destroys
 * it for 30 points, while reaching a Boundary collider destroys it and costs the player one HP.
 */
using UnityEngine;

public class ShotgunEnemyController : MonoBehaviour
{
    public GameObject explosion;
    public float moveSpeed;
    public Rigidbody2D rb2D;
    private Vector2 velocity;
    private void FixedUpdate() {
	velocity = new Vector2(0, -moveSpeed);
	// Velocity times fixedDeltaTime is the distance covered in one physics step.
	rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);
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
}
