/*
 * Moves and turns the character from player input and plays footstep sounds and foot particles.
 * Update reads the vertical axis, passes it to the Animator, picks a velocity, footstep delay and
 * volume from it, and translates forward; a horizontal mouse drag turns the character, and the
 * turn fades out once dragging stops. The four foot methods each call FootSteps and restart one
 * particle object. FootSteps plays a random clip, then ignores further calls until TurnOnSound
 * runs delaySound seconds later.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class AnimalCharacterController : MonoBehaviour
{
    public float speed;
    public float velocity;
    /// <summary>
    /// AposX and BposX hold the mouse x from the previous and current frame while the button is
    /// held; their difference drives the turn.
    /// </summary>
    float AposX;
    float BposX;
    /// <summary>
    /// Yaw in degrees applied each frame: a 10 pixel drag with moveSpeed 2 turns 5 degrees.
    /// </summary>
    public float moveMag;
    Animator anim;
    public float moveSpeed = 2f;
    public AudioClip[] footSteps;
    AudioSource audioSource;
    /// <summary>
    /// While true, FootSteps plays nothing, which keeps overlapping foot calls from stacking clips.
    /// </summary>
    public bool soundPlay;
    public float delaySound = 0.15f;
    public GameObject frontFootLeftParticles;
    public GameObject frontFootRightParticles;
    public GameObject backFootLeftParticles;
    public GameObject backFootRightParticles;


    // Start is called before the first frame update
    void Start()
    {
        speed = 0;
        velocity = 0;
        audioSource = gameObject.GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        speed = CrossPlatformInputManager.GetAxis("Vertical");
        anim.SetFloat("Speed", speed);
        // Backward input moves slowly at 2.5, input above 0.4 uses 25, and anything else uses 15;
        // zero input picks 15 but still moves nothing, because speed scales the translation.
        if (speed < 0)
        {
            delaySound = 0.45f;
            audioSource.volume = 0.3f;
            velocity = 2.5f;
        }
        else if (speed > 0.4)
        {
            velocity = 25;
            delaySound = 0.25f;
            audioSource.volume = 0.5f;
        }
        else
        {
            velocity = 15;
            delaySound = 0.25f;
            audioSource.volume = 0.3f;
        }

        // Above 0.9 the velocity stays at 25, but steps sound faster and at full volume.
        if (speed > 0.9)
        {
            delaySound = 0.15f;
            audioSource.volume = 1f;
        }
        // At speed 0.5 and 60 fps this moves 25 * 0.5 / 60, about 0.21 units per frame.
        transform.Translate(Vector3.forward * velocity * speed * Time.deltaTime);

        if (Input.GetMouseButtonDown(0))
        {
            AposX = Input.mousePosition.x;
        }
        if (Input.GetMouseButton(0))
        {
            BposX = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // On release the two positions become equal, so the decay branch below takes over.
            AposX = BposX;
        }
        if (AposX != BposX)
        {
            moveMag = (BposX - AposX) / moveSpeed;
        }
        else
        {
            // With no new drag the turn shrinks by 10% each frame, so the character coasts to a
            // stop.
            moveMag = moveMag * 0.9f;
        }
        transform.Rotate(0, moveMag, 0);
        // Resets the reference so the next frame measures only new mouse movement.
        AposX = BposX;
    }

    //Particles play on every foot
    public void EnableFrondFootLeftParticles()
    {
        FootSteps();
        frontFootLeftParticles.SetActive(false);
        // Turning the object off and then on restarts it even when it is already active.
        frontFootLeftParticles.SetActive(true);

    }
    public void EnableFrondFootRightParticles()
    {
        FootSteps();
        frontFootRightParticles.SetActive(false);
        frontFootRightParticles.SetActive(true);

    }
    public void EnableBackFootLeftParticles()
    {
        FootSteps();
        backFootLeftParticles.SetActive(false);
        backFootLeftParticles.SetActive(true);

    }
    public void EnableBackFootRightParticles()
    {
        FootSteps();
        backFootRightParticles.SetActive(false);
        backFootRightParticles.SetActive(true);

    }

    public void FootSteps()
    {
        if (!soundPlay)
        {
            // The integer overload excludes the upper bound, so any index from 0 to Length-1 can
            // be picked; footSteps needs at least one clip.
            int rand = Random.Range(0, footSteps.Length);
            audioSource.PlayOneShot(footSteps[rand]);
            soundPlay = true;
            // Uses the delaySound chosen by the latest Update, so steps repeat faster at higher
            // input.
            Invoke("TurnOnSound", delaySound);
        }
    }
    public void TurnOnSound()
    {
        soundPlay = false;
    }
}
