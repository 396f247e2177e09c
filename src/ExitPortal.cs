/*
 * Counts Player-tagged colliders that enter the trigger, hides each entering player and plays the
 * portal sound on every entry. Once two entries have been counted, GameManager is asked for the
 * next level. When player 1 enters, the virtual camera is retargeted to player 2.
 */
using UnityEngine;
using Cinemachine;

public class ExitPortal : MonoBehaviour
{
    [SerializeField] private PlayerController player1;
    [SerializeField] private PlayerController player2;
    [SerializeField] private CinemachineVirtualCamera cmVCam;
    [SerializeField] private AudioClip portalSFX;
    private int numPlayersEntered;

    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.CompareTag("Player")) {
            // reset the camera so that it doesn't follow the player that already entered the portal
            if (collision.gameObject.GetComponent<PlayerController>().GetIsPlayer1()) {
                Debug.Log("Player 1 has enterd the exit portal. Set the camera to follow player 1");
                cmVCam.Follow = player2.transform;
                cmVCam.LookAt = player2.transform;
            }  
            numPlayersEntered++;
            collision.gameObject.GetComponent<PlayerController>().EnteredPortal();
            
            // Each trigger entry adds one, so the second counted entry requests the next level.
            if (numPlayersEntered >= 2) {
                GameManager.Instance.NextLevel();
            }

            GameManager.Instance.PlaySFX(portalSFX);
        }
    }
}
