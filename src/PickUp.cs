/*
 * Moves a pickup down at dropSpeed units per second and destroys it six seconds after it wakes.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
    public float dropSpeed;
    public Rigidbody2D rb2D;
    private void Awake() {
        Destroy(gameObject, 6f);
    }
    private void FixedUpdate() {
        rb2D.MovePosition(rb2D.position + new Vector2(0, -dropSpeed) * Time.fixedDeltaTime);
    }
}
