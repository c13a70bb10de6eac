/*
 * Keeps the main camera off for a short delay, then activates it and hides this object;
 * separately, pausing toggles this object's audio on each call.
 */
using UnityEngine;

public class CameraSoundPause : MonoBehaviour
{
    public GameObject mainCamera;
    public bool pauseMenu1;
    float timer = 2.2f;
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {

        // Starting at 2.2 and stopping at 1, the delay lasts about 1.2 seconds of frame time.
        if (timer > 1f)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            mainCamera.SetActive(true);
            gameObject.SetActive(false);
            Destroy(gameObject.GetComponent<Animator>());
        }
    }

    public void pausing()
    {
        // A true flag means the audio is paused, so this call resumes it and clears the flag.
        if (pauseMenu1)
        {
            this.gameObject.audio.Play();
            pauseMenu1 = false;
        }

        else
        {
            this.gameObject.audio.Pause();
            pauseMenu1 = true;
        }
    }
}
