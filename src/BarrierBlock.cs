/*
 * Each barrier block stops one projectile from either side: on trigger contact it spawns an
 * explosion and destroys both the projectile and itself.
 */
using UnityEngine;

public class BarrierBlock : MonoBehaviour
{
    public GameObject explosion;

    void OnTriggerEnter2D(Collider2D other){
        if (other.gameObject.CompareTag("Projectile") || other.gameObject.CompareTag("PlayerProjectile")){
            Instantiate(explosion, transform.position, transform.rotation);
            Destroy(other.gameObject);
            Destroy(gameObject);
        }
    }
}
