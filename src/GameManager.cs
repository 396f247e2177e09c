using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private HUD hud;

    [SerializeField]
    private int maxLevels = 2;

    public List<GameButton> gameButtonList = new List<GameButton>();

    private AudioSource audioSource;

    private int currentLevel = 1;

    private bool isPlayerDead;

    // Instance
    private static GameManager instance;
    public static GameManager Instance 
    { 
        get 
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GameManager>();
            }
            return instance;
        } 
    }

    private void Awake()
    {
        // FindObjectsOfType counts this instance too, so more than one result means a manager
        // already exists and this copy must go.
        Object[] gameManagerList = FindObjectsOfType(GetType());
        if(gameManagerList.Length > 1)
        {
            // Destroy only takes effect at the end of the frame, so the copy is disabled first and
            // does no further work meanwhile.
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
        else
        {
            // Keeps the manager across scene loads so currentLevel carries over between levels.
            DontDestroyOnLoad(this);
        }
    }

    private void Start()
    {
        Cursor.visible = false;
        FindGameButtons();

        audioSource = GetComponent<AudioSource>();
    }

    public void FindGameButtons()
    {
        //clear the list first
        gameButtonList.Clear();

        //search the scene for game buttons
        GameButton[] gameButtonsInScene = FindObjectsOfType<GameButton>();
        foreach (GameButton gameButton in gameButtonsInScene) 
        {
            Debug.Log("GameButton: " + gameButton);
            gameButtonList.Add(gameButton);
        }
    }

    public void GameOver()
    {
        // Guards against several deaths in one life each covering the screen and restarting the
        // level.
        if(isPlayerDead)
        {
            return;
        }
        isPlayerDead = true;

        //cover the screen and restart the scene
        hud.CoverScreen();
        RestartLevel();
    }

    public void RestartLevel()
    {
        //load the scene
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        FindGameButtons();
        hud.RevealScreen();
        isPlayerDead = false;
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public void NextLevel()
    {

        //cover the screen
        hud.CoverScreen();

        //increment the current level
        currentLevel++;

        //debug
        Debug.Log("NextLevel!");

        //load level name
        StartCoroutine(LoadNextLevel());
        isPlayerDead = false;
    }

    //Loads the next level after an amount of time
    IEnumerator LoadNextLevel()
    {
        //waits before loading
        yield return new WaitForSeconds(1);

        //checks if there still is another level
        if(currentLevel > maxLevels)
        {
            //Load the win screen
            SceneManager.LoadScene("WinScene");
        }
        else
        {
            //load the next level
            SceneManager.LoadScene("Level" + currentLevel);
            isPlayerDead = false;
        }
    }

    public void RevealScene()
    {
        hud.RevealScreen();
    }

    public void ResetButtonStates()
    {
        //reset the buttons
        foreach (var gameButton in gameButtonList)
        {
            gameButton.ResetButton();
        }
    }
    public void PlaySFX(AudioClip audioClip)
    {
        // audioSource is only set in Start and needs an AudioSource on this object.
        audioSource.PlayOneShot(audioClip);
    }
}
