/*
 * A level banner that persists across scene loads, shows the current level number from
 * GameManager, and plays cover and reveal animations.
 */
using UnityEngine;
using TMPro;

public class HUD : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI levelText;
    private int currentLevel;
    private Animator animator;

    private void Awake() {
        // If another HUD already exists, this copy is deactivated at once and then destroyed,
        // because Destroy only takes effect at frame end.
        if (FindObjectsOfType(GetType()).Length > 1) {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(this);
    }

    private void Start() {
        animator = GetComponent<Animator>();
        UpdateLevelText();
    }

    private void UpdateLevelText() {
        currentLevel = GameManager.Instance.GetCurrentLevel();
        levelText.SetText("Level " + currentLevel);
    }

    public void CoverScreen() {
        animator.SetTrigger("coverScreen");
    }

    public void RevealScreen() {
        // The text is refreshed before the reveal animation starts, so the new level number is
        // shown as the screen uncovers.
        UpdateLevelText();
        animator.SetTrigger("revealScreen");
        GameManager.Instance.FindGameButtons();
    }

    public void RestartGame() {
        GameManager.Instance.RestartLevel();
    }
}
