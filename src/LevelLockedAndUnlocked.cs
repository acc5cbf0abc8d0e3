/*
 * Each time it is enabled, makes level buttons 0 through the saved unlock index clickable,
 * skipping indices past the array's end.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelLockedAndUnlocked : MonoBehaviour
{
    public GameObject[] LevelsButton;
    private void OnEnable()
    {
        print(PlayerPrefs.GetInt("unlock"));

        for (int i = 0; i <= PlayerPrefs.GetInt("unlock"); i++)
        {
			if(i< LevelsButton.Length)
			{
            LevelsButton[i].GetComponent<Button>().interactable = true;
			}
        }
    }
}
