/*
 * At scene start, registers the level's buttons, then reveals the scene.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    void Start()
    {
        GameManager.Instance.FindGameButtons();
        GameManager.Instance.RevealScene();
    }
}
