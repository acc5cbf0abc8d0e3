/*
 * Handles trigger contact with objects tagged Enemy. The first contact with a live enemy marks it
 * killed, shows its first child, slows time briefly, plays the hit sound, updates the counter and
 * may swap in the next enemy wave. Every contact, including with enemies already killed, pushes
 * the enemy up, fires its death trigger and stops its active NavMeshAgent. The selected level
 * comes from PlayerPrefs "levelSelected" and indexes levelSelectedEnemies for the kill target.
 * Reaching that target calls LevelManager.GameCompleteFunction after 1.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public class HeadHit : MonoBehaviour
{
    /// <summary>
    /// Applied with ForceMode.Acceleration, so the upward push ignores the enemy's mass.
    /// </summary>
    public int force = 1000;
    public Text enemyKilledText;
    int enemyKilled;
    /// <summary>
    /// Kill target per level, indexed by the saved levelSelected value.
    /// </summary>
    public int[] levelSelectedEnemies;
    public float slowMotionTime;
    /// <summary>
    /// Invoke runs on scaled time, so with a scale of 0.2 and a slowMotionTime of 1 the slow motion
    /// lasts about 5 real seconds.
    /// </summary>
    public float timeScaleSpeed;
    public LevelManager leveleManager;
    AudioSource audioSource;
    public AudioClip hitSoundEffect;
  
	[System.Serializable]
	public class Waves
	{
        /// <summary>
        /// Consecutive enemy groups for one level; TurnOnWave moves from one entry to the next.
        /// </summary>
        public GameObject[] wave;
	}

    public Waves[] levelWave; 

    int level;
    int waveNumber;

	// Start is called before the first frame update
	void Start()
    {
        audioSource = GetComponent<AudioSource>();
        
        // Shows "0/target" at start, because enemyKilled begins at 0.
        enemyKilledText.text = enemyKilled+ "/" + levelSelectedEnemies[PlayerPrefs.GetInt("levelSelected")];
    }


    private void OnTriggerEnter(Collider other)
    {
		if (other.tag == "Enemy" ){
			// The killed flag makes a second touch of the same enemy count nothing.
			if (!other.gameObject.GetComponent<AICharacterControl>().killed )
			{
				other.transform.GetChild(0).gameObject.SetActive(true);
				Time.timeScale = timeScaleSpeed;
				Invoke("ResetTimeScale", slowMotionTime);
				other.gameObject.GetComponent<AICharacterControl>().killed = true;
			enemyKilled++;

					// Levels 4 to 9 map to levelWave entries 0 to 5 (level minus 4). Every one of
					// them switches wave at 10 kills, levels 6 to 9 also switch at 20, and level 9
					// also switches at 30.
					if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 4)
					{
					    level = 0;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					   
					}
					else if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 5)
					{
					    level = 1;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 6)
					{
					    level = 2;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 7)
					{
					    level = 3;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 8)
					{
					    level = 4;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 10 && PlayerPrefs.GetInt("levelSelected") == 9)
					{
					    level = 5;
					    waveNumber = 1;
					    Invoke("TurnOnWave", 2f);
					}

					else if (enemyKilled == 20 && PlayerPrefs.GetInt("levelSelected") == 6)
					{
					    level = 2;
					    waveNumber = 2;
					    Invoke("TurnOnWave", 2f);
					   
					}
					else if (enemyKilled == 20 && PlayerPrefs.GetInt("levelSelected") == 7)
					{
					    level = 3;
					    waveNumber = 2;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 20 && PlayerPrefs.GetInt("levelSelected") == 8)
					{
					    level = 4;
					    waveNumber = 2;
					    Invoke("TurnOnWave", 2f);
					}
					else if (enemyKilled == 20 && PlayerPrefs.GetInt("levelSelected") == 9)
					{
					    level = 5;
					    waveNumber = 2;
					    Invoke("TurnOnWave", 2f);
					}

                    else if (enemyKilled == 30 && PlayerPrefs.GetInt("levelSelected") == 9)
					{
					    level = 5;
					    waveNumber = 3;
					    Invoke("TurnOnWave", 2f);
					}

                    // Refreshed after the increment, so the third kill shows "3/target".
                    enemyKilledText.text = enemyKilled + "/" + levelSelectedEnemies[PlayerPrefs.GetInt("levelSelected")];
			audioSource.PlayOneShot(hitSoundEffect);

                    // An exact match means the completion call is scheduled once, on the kill that
                    // reaches the target.
                    if (enemyKilled == levelSelectedEnemies[PlayerPrefs.GetInt("levelSelected")])
					{
						Invoke("CallGameCompleteFunction",1.5f);
					}
                    
				 }

                // These run on every contact with an enemy, not only the killing one.
                other.GetComponent<Rigidbody>().AddForce(Vector3.up * force, ForceMode.Acceleration);
                other.GetComponent<Animator>().SetTrigger("death");
               
                if(other.GetComponent<UnityEngine.AI.NavMeshAgent>().isActiveAndEnabled)
					other.GetComponent<UnityEngine.AI.NavMeshAgent>().isStopped = true;
                
			}
           
        }

    public void TurnOnWave(){

        // For level 9 at 20 kills this destroys wave[1] and enables wave[2], so each levelWave
        // entry needs waveNumber + 1 groups.
        Destroy(levelWave[level].wave[waveNumber - 1]);
        levelWave[level].wave[waveNumber].SetActive(true);
    }
	public void CallGameCompleteFunction()
	{
		leveleManager.GameCompleteFunction();
	}

	public void ResetTimeScale()
	{
		Time.timeScale = 1;
	}

}
