using System.Collections;
using UnityEngine;

public class WaveSpawner : MonoBehaviour
{
    public EnemySpawner[] enemySpawners;
    public EnemySpawner bossSpawner;
    public BarrierSpawnerScript barrierSpawner;

    void Start(){
        SpawnWave();
    }

    public void SpawnWave(){
        // Barriers are placed anew, then the wave grows with the level.
        barrierSpawner.SpawnBarriers();
        StartCoroutine(SpawnEnemies(5 + 5 * GameManager.manager.playerLevel));
    }

    // One enemy from a random spawner every 2 seconds, the boss last.
    IEnumerator SpawnEnemies(int count){
        for (int i = 0; i < count; i ++){
            enemySpawners[Random.Range(0, enemySpawners.Length)].SpawnEnemy();
            yield return new WaitForSeconds(2f);
        }
        bossSpawner.SpawnEnemy();
    }
}
