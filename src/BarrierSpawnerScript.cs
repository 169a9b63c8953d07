/*
 * Rebuilds a row of thirteen barrier blocks around the spawner. It first removes every object
 * tagged Barrier, then places three runs with blocks 1.2 units apart.
 */
using UnityEngine;

public class BarrierSpawnerScript : MonoBehaviour
{
    public GameObject barrier;
    
    public void SpawnBarriers(){
        DestroyBarriers();
        for (int i = 0; i < 4; i ++){
            // Left run at x offsets -12, -10.8, -9.6 and -8.4.
            Instantiate(barrier, transform.position - new Vector3(12f,0,0) + new Vector3(1.2f*i,0,0), gameObject.transform.rotation); 
        }
        for (int i = 0; i < 4; i ++){
            Instantiate(barrier, transform.position + new Vector3(12f,0,0) - new Vector3(1.2f*i,0,0), gameObject.transform.rotation); 
        }
        for (int i = 0; i < 5; i ++){
            // Centre run from -2.4 to +2.4, so its third block sits on the spawner.
            Instantiate(barrier, transform.position - new Vector3(2.4f,0,0) + new Vector3(1.2f*i,0,0), gameObject.transform.rotation); 
        }
    }

    // To be used at the start of SpawnBarriers
    private void DestroyBarriers(){
        foreach(GameObject barrierObj in GameObject.FindGameObjectsWithTag("Barrier")){
            Destroy(barrierObj);
        }
    }
}
