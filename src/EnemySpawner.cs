/*
 * Each SpawnEnemy call creates one enemy prefab copy at this spawner's position and rotation.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemy;

    public void SpawnEnemy(){
        Instantiate(enemy, transform.position, transform.rotation);
    }
}
