/*
 * Loads the scene at build index 1 when LoadGame is called, and quits the application when Escape
 * is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManiMenu : MonoBehaviour

{
   
    public void LoadGame()
    {
        SceneManager.LoadScene(1);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

}
