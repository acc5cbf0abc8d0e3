/*
 * Drives the main menu. It applies and toggles the saved mute preference across all current audio
 * sources and swaps the sound button's sprite to match. It also switches between the home and
 * level selection panels and starts the gameplay scene for a chosen level. Opening level selection
 * waits 1 s before switching panels, then another 1 s before hiding the curtain object. The chosen
 * level is saved under "levelSelected" so LevelManager and HeadHit can read it after the load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class MainMenuManager : MonoBehaviour
{
    public GameObject homePanel;
    public GameObject levelSelectionPanel;
    public GameObject LoadingScreenPanel;
    public GameObject sound;
    public Sprite SoundOn;
    public Sprite SoundOff;

    public GameObject curtions;
    // Start is called before the first frame update
    void Start()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
        // A missing key reads as 0, so the menu starts with sound on and the on sprite.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = false;
            }
            sound.GetComponent<Image>().sprite = SoundOn;
        }
        else if (PlayerPrefs.GetInt("Sound") == 1)
        {
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = true;
            }
            sound.GetComponent<Image>().sprite = SoundOff;
        }
    }

    public void OpenLevelSelectionPanel()
    {
        // Invoke uses scaled time, so this delay assumes timeScale is not 0.
        Invoke("LevelSelectionDelayComplete", 1);
    }


    void LevelSelectionDelayComplete()
    {
        levelSelectionPanel.SetActive(true);
        homePanel.SetActive(false);
        LoadingScreenPanel.SetActive(false);
        Invoke("DisableCurtians",1);
	}

    void DisableCurtians()
	{
        curtions.SetActive(false);
	}

    public void OpenHomePanel()
    {
        homePanel.SetActive(true);
        levelSelectionPanel.SetActive(false);
        LoadingScreenPanel.SetActive(false);
    }

  public void LoadLevel(int levelSelected)
	{
        // Saved before loading because the gameplay scene reads it in Start.
        PlayerPrefs.SetInt("levelSelected",levelSelected);
         LoadingScreenPanel.SetActive(true);
         SceneManager.LoadScene("Level1");
    }

    public void RateUs()
	{
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
	}

    public void Share()
	{
        // Uses the first ShareButton found, so one must exist in the scene.
        FindObjectOfType<ShareButton>().ShareBtnPress();
	}

	/// <summary>
	/// Flips the saved value between 0 and 1 and applies it at once; only sources that exist now
	/// are muted or unmuted.
	/// </summary>
	public void SondONOFF()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();

        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            PlayerPrefs.SetInt("Sound", 1);
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = true;
            }
            sound.GetComponent<Image>().sprite = SoundOff;
        }
        else if (PlayerPrefs.GetInt("Sound") == 1)
        {
            PlayerPrefs.SetInt("Sound", 0);
            foreach (AudioSource audio in allAudioSources)
            {
                audio.mute = false;
            }
            sound.GetComponent<Image>().sprite = SoundOn;
        }
    }
}
