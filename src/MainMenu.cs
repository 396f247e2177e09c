/*
 * Main menu actions: show the cursor, load the scene named Level1, or quit. Application.Quit does
 * nothing inside the editor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

    public class MainMenu : MonoBehaviour
    {
        private void Start()
        {
            Cursor.visible = true;
        }
        
        public void PlayGame()
    {
            SceneManager.LoadScene("Level1");
        Debug.Log("Play game clicked");
    }

    public void QuitGame()
    {
        Application.Quit();
        Debug.Log("QuitGameClicked");
    }

}
