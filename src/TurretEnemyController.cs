/*
 * Moves a turret enemy straight down and, each physics step, swings its child turret between two
 * tilts chosen by the sign of its rotation. A player projectile destroys it for 20 points, while
 * reaching a Boundary collider destroys it and costs the player one HP.
 */
using UnityEngine;

public class TurretEnemyController : MonoBehaviour
{
    public GameObject explosion;
    public GameObject turret;
    public float moveSpeed;
    public Rigidbody2D rb2D;
    private Vector2 velocity;
    private int turretRotation;
    private void Awake() {
        // Integer Random.Range gives -2, -1, 0 or 1, so the starting tilt is +20 or -20 degrees
        // with even odds.
        turretRotation = Random.Range(-2,2);
        if (turretRotation >= 0){
            turretRotation = 20;
        }else{
            turretRotation = -20;
        }
        turret.transform.Rotate(0,0,turretRotation);
    }
    
    private void FixedUpdate() {
	velocity = new Vector2(0, -moveSpeed);
	rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);
	
	// turret rotation
        if (turret.transform.rotation.z >= 0){
            turretRotation = -40;
        }else{
            turretRotation = 40;
        }
        turret.transform.Rotate(0,0,turretRotation);
    }
    
    void OnTriggerEnter2D(Collider2D other){
        // If shot by player
        if (other.gameObject.CompareTag("PlayerProjectile")){
            Destroy(other.gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
            GameManager.manager.IncreaseScore(20);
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
