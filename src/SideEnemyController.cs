/*
 * Moves an enemy sideways across the screen, with its direction and drop chosen by its own name
 * after the seven-character clone suffix is removed. Left-named variants move toward negative x
 * and every other name toward positive x. Shooting it gives 40 points and, for the side and cargo
 * variants, a pickup.
 */
using UnityEngine;

public class SideEnemyController : MonoBehaviour
{
    public GameObject explosion;
    public GameObject powerPickUp;
    public GameObject healthPickUp;
    public float moveSpeed;
    public Rigidbody2D rb2D;
    private Vector2 velocity;
    private string enemyName;

    private void Start() {
        // For example, CargoEnemyLeft(Clone) becomes CargoEnemyLeft; a name shorter than seven
        // characters throws here.
        enemyName = transform.name.Substring(0, transform.name.Length - 7);
        Debug.Log(enemyName);
    }
    
    private void FixedUpdate() {
        if (enemyName == "SideEnemyLeft" || enemyName == "CargoEnemyLeft"){
            velocity = new Vector2(-moveSpeed, 0);
        }else{
            // Any other name, including an unexpected one, falls into this positive-x branch.
            velocity = new Vector2(moveSpeed, 0);
        }
	    rb2D.MovePosition(rb2D.position + velocity * Time.fixedDeltaTime);
    }
    
    void OnTriggerEnter2D(Collider2D other){
        // If shot by player
        if (other.gameObject.CompareTag("PlayerProjectile")){
            Destroy(other.gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
            GameManager.manager.IncreaseScore(40);
            // Cargo variants drop a health pickup and Side variants drop a power-up; other names
            // drop nothing but still score.
            if (enemyName == "CargoEnemyLeft" || enemyName == "CargoEnemyRight"){
                Instantiate(healthPickUp, transform.position, transform.rotation);
            }
            if (enemyName == "SideEnemyRight" || enemyName == "SideEnemyLeft"){
                Instantiate(powerPickUp, transform.position, transform.rotation);
            }
            Destroy(gameObject);
        }
    }
    
    void OnCollisionEnter2D(Collision2D other){
        // If crashing with boundary
        if (other.gameObject.CompareTag("Boundary") || other.gameObject.CompareTag("SideBoundary")){
            // Leaving through either kind of boundary neither explodes nor damages the player.
            Destroy(gameObject);
        }
    }
}
