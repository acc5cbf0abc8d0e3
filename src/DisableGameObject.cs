using UnityEngine;

public class DisableGameObject : MonoBehaviour
{
    public float time;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    /// <summary>
    /// Each enable schedules its own hide after `time` seconds, so objects re-enabled by
    /// SetActive(false/true) hide themselves again.
    /// </summary>
    private void OnEnable()
    {
        Invoke("DisableObject", time);
	}

    void DisableObject()
    {
		gameObject.SetActive(false);
	}
}
