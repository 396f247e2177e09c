/*
 * Acts as a pressure plate: a player touching it swaps the unpressed sprite for the pressed one
 * and starts the linked buzzsaw's swing. ResetButton restores both sprites and the flag.
 */
using UnityEngine;

public class GameButton : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] private GameObject buttonUnpressed;
    [SerializeField] private GameObject buttonPressed;
    [Header("Button Effector")]
    [SerializeField] private Buzzsaw affectedBuzzsaw;
    private bool isPressed;

    private void OnTriggerEnter2D(Collider2D collision) {
        // Touches are ignored while pressed or while the buzzsaw is still swinging, so one press
        // starts exactly one swing.
        if (isPressed) { return; }
        if (affectedBuzzsaw.GetIsRotating()) { return; }  
        if (collision.gameObject.CompareTag("Player")) {
            Debug.Log("Player has collided. Changing the button");
            isPressed = true;
            // change sprite 
            buttonUnpressed.SetActive(false);
            buttonPressed.SetActive(true);

            // activate button effector
            affectedBuzzsaw.StartRotating();
        }
    }

    public void ResetButton() {
        buttonUnpressed.SetActive(true);
        buttonPressed.SetActive(false);
        isPressed = false;
    }


}
