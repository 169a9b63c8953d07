/*
 * Fires an enemy projectile from this object every fireRate seconds and plays the EnemyShoot
 * sound. Start uses the parent's name to pick each enemy type's interval and first-shot delay, and
 * FixedUpdate fires once Time.time passes lastFired plus fireRate.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour
{

    public float fireRate = 0.1f;
    public GameObject enemyProjectile;
    private string enemyName;
    private double lastFired;
    void Start(){
        // Drops the last seven characters, such as the (Clone) suffix Unity adds to instantiated
        // objects, so BossEnemy(Clone) becomes BossEnemy. A parent name shorter than seven
        // characters throws here.
        enemyName = transform.parent.name.Substring(0, transform.parent.name.Length - 7);
        switch (enemyName)
        {
            case "BossEnemy":
                lastFired = 0;
                fireRate = 0.5f;
                break;
            case "SteeringEnemy":
                // Setting lastFired ahead of now delays the first shot, which here comes 1.5 to 3
                // s after spawn and for BasicEnemy 8 to 16 s, spreading out first shots.
                lastFired = Time.time + Random.Range(0.0f,1.5f);
                fireRate = 1.5f;
                break;
            case "SideEnemyLeft":
                lastFired = 0;
                fireRate = 1f;
                break;
            case "SideEnemyRight":
                lastFired = 0;
                fireRate = 1f;
                break;
            case "ShotgunEnemy":
                lastFired = 0;
                fireRate = 3f;
                break;
            case "BasicEnemy":
                lastFired = Time.time + Random.Range(0.0f,8.0f);
                fireRate = 8f;
                break;
            case "TurretEnemy":
                lastFired = 0;
                fireRate = 1f;
                break;
            default:
                Debug.Log("Enemy gun defaulted");
                lastFired = 0;
                fireRate = 0.1f;
                break;
        }
    }

    void FixedUpdate(){
        // fireRate is the number of seconds between shots, the inverse of the player's fireSpeed.
        if (Time.time > fireRate + lastFired){
            lastFired = Time.time;
            Instantiate(enemyProjectile, transform.position, transform.rotation);

            // If no AudioManager object exists, the lookup fails and the error is only logged; the
            // shot above has already been spawned.
            try{
                GameObject.Find("AudioManager").GetComponent<SoundManager>().Play("EnemyShoot");
            }catch{
                Debug.Log("Debug alert - Audio Manager not found.");
            }
        }
    }
}
