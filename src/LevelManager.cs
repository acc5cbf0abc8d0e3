/*
 * Runs the gameplay scene. On start it applies the saved mute setting to every audio source, keeps
 * only the enemy group for the selected level and destroys the others. The public methods switch
 * cameras, pause, resume, complete the level and load scenes. HeadHit calls GameCompleteFunction,
 * which can raise the saved unlock count and freezes time. Every scene load first sets timeScale
 * back to 1, because pausing and completing leave it at 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public Camera[] cameras;
    int cameraIndex;
    public GameObject PausedPannel;
    public GameObject gameCompletePanel;
    public GameObject loadingScreenPanel;
    public GameObject nextBtn;
    public GameObject[] levelSelectedEnemies;
    // Start is called before the first frame update
    void Start()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
        // Sound 0 unmutes and 1 mutes; any other value leaves the sources as they are, and a
        // missing key reads as 0, so sound is on by default.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = false;
            }
        }
        else if (PlayerPrefs.GetInt("Sound") == 1)
        {
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = true;
            }
        }

        for (int i = 0; i < levelSelectedEnemies.Length; i++)
        {
            if (i == PlayerPrefs.GetInt("levelSelected"))
            {
                // Index 9 is the last level here, so there is no next level to offer.
                if(i == 9)
				{
                    nextBtn.SetActive(false);
				}
                levelSelectedEnemies[i].SetActive(true);
            }
            else
            {
                // Destroys the enemy groups of the other levels so that only the selected one
                // stays in the scene.
                Destroy(levelSelectedEnemies[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeCamera()
    {
        cameraIndex++;
        // Cycles through indices 0 to 3, so after 3 comes 0.
        if (cameraIndex > 3)
        {
            cameraIndex = 0;
        }
        for (int i = 0; i < cameras.Length; i++)
        {
            if (i == cameraIndex)
            {
                cameras[i].gameObject.SetActive(true);
            }
            else
            {
                cameras[i].gameObject.SetActive(false);
            }
        }
    }

    public void GamePaused()
    {
        PausedPannel.SetActive(true);
        Time.timeScale = 0;
    }

    public void GameResume()
    {
        Time.timeScale = 1;
        PausedPannel.SetActive(false);
    }

    public void GameCompleteFunction()
    {
        // Unlocking advances only when the finished level is at or past the current unlock: with
        // unlock 2, finishing level 2 sets it to 3, but replaying level 1 leaves it at 2.
        if(PlayerPrefs.GetInt("unlock")<=PlayerPrefs.GetInt("levelSelected"))
		{
             PlayerPrefs.SetInt("unlock", PlayerPrefs.GetInt("unlock") + 1);
        }
       
        gameCompletePanel.SetActive(true);
        Time.timeScale = 0;
    }

    public void NextLevel()
    {
        Time.timeScale = 1;
        // Every level uses the same scene; the incremented index makes Start pick the next enemy
        // group after the reload.
        PlayerPrefs.SetInt("levelSelected", PlayerPrefs.GetInt("levelSelected") + 1);
        loadingScreenPanel.SetActive(true);
        SceneManager.LoadScene("Level1");
    }

    public void RestartLevel()
    {
        Time.timeScale = 1;
        loadingScreenPanel.SetActive(true);
        SceneManager.LoadScene("Level1");
    }

    public void BackToHomeFunction()
    {
        Time.timeScale = 1;
        loadingScreenPanel.SetActive(true);
        SceneManager.LoadScene("MainMenu");
    }

}
