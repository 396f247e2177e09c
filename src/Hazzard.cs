/*
 * Kills a player that touches the trigger by starting its Die coroutine.
 */
using UnityEngine;

public class Hazzard : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Player")) {
            Debug.Log("Hazzard - Player has collided with a hazzard");
            
            PlayerController player = collision.gameObject.GetComponent<PlayerController>();
            if (player == null) {
                return;
            }   
            // The dead check stops repeated contacts from starting a second death sequence.
            if (!player.GetIsDead()) {
                StartCoroutine(player.Die());
            }


        }
    }
}
