/*
 * Drives a physics creature through timed phases, each either swimming toward a fixed random
 * heading or swimming toward the beacon transform. reset draws each phase length, and the parity
 * of its rounded value picks the mode. Update counts the phase down, turns the body toward its
 * target with roll removed, and pushes it forward through moveArthropod. Gravity is enabled only
 * from three units below waterLevel upward, and touching an OtherFish slows or stops the body.
 */
using UnityEngine;

public class ArthropodController : MonoBehaviour
{
    public float waterLevel;
    public float maxPeriod;
    public float minPeriod;
    private float timeCounter;
    private int state; // 0 = random movement, 1 = beacon seeking
    private Rigidbody rb;
    private Transform transform;
    public Transform beaconTransform;
    public float rotationRatio; // Lerp parameter [0..1]
    private Vector3 randomDirection;
    public float maxSpeed;
    public float acceleration;
    public float minBeaconDistance;
    private Vector3 initialForward;
    private Vector3 tempEuler;
    private Quaternion deltaRotation;
    private Vector3 direction;

    void Start()
    {
        transform = GetComponent<Transform>();
        tempEuler = Vector3.zero;
        initialForward = transform.forward;

        rb = GetComponent<Rigidbody>();

        reset();

        deltaRotation = Quaternion.identity;
        direction = Vector3.zero;
    }

    void reset()
    {
        rb.velocity = Vector3.zero;
        // Phase length lies in [minPeriod, minPeriod + maxPeriod]; for example, minPeriod 2,
        // maxPeriod 4 and Random.value 0.6 give 4.4 seconds.
        timeCounter = maxPeriod * Random.value + minPeriod;

        // The rounded length's parity picks the mode: 4.4 rounds to 4, which is even, so the
        // creature wanders; 4.6 rounds to 5, which is odd, so it seeks the beacon.
        if (Mathf.Round(timeCounter) % 2 == 0)
        {
            state = 0;
            // Each component is in [0, 1], and the heading stays fixed for the whole phase.
            randomDirection = new Vector3(Random.value, Random.value, Random.value);
        }
        else
        {
            state = 1;
        }
    }
    // Update is called once per frame
    void Update()
    {
        checkGravity();
        if (timeCounter > 0)
        {
            timeCounter = timeCounter - Time.deltaTime;

            if (state == 0)
            {
                // This is the rotation from the spawn-time forward to the target, and rebuilding
                // it from only the x and y Euler angles drops any roll. Lerp covers the fixed
                // fraction rotationRatio of the gap each frame, not scaled by frame time.
                deltaRotation = Quaternion.FromToRotation(initialForward, randomDirection);
                tempEuler = deltaRotation.eulerAngles;
                deltaRotation = Quaternion.Euler(tempEuler.x, tempEuler.y, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, deltaRotation, rotationRatio);
                moveArthropod();
            }
            else if (state == 1)
            {
                //Seek beacon
                direction = beaconTransform.position-transform.position;
                deltaRotation = Quaternion.FromToRotation(initialForward, direction);
                tempEuler = deltaRotation.eulerAngles;
                deltaRotation = Quaternion.Euler(tempEuler.x, tempEuler.y, 0);
                transform.rotation = Quaternion.Lerp(transform.rotation, deltaRotation, rotationRatio);
                moveArthropod();
            }
        }
        else
        {
            reset();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
       
        if (collision.collider.CompareTag("OtherFish"))
        {

            // Speed limiter when near fish
            if (rb.velocity.magnitude >= maxSpeed) {
                // Dividing by the magnitude leaves a unit-length velocity, so a creature at or
                // above maxSpeed that hits an OtherFish drops to speed 1.
                rb.velocity = (rb.velocity / rb.velocity.magnitude);
            }
        }
        
    }

    void OnCollisionStay(Collision collision)
    {
       if (collision.collider.CompareTag("OtherFish"))
        {
            // Every physics step spent touching an OtherFish halts the creature entirely.
            rb.velocity = Vector3.zero;
        } 
    }

    void moveArthropod()
    {
        // Thrust along local z is added only at or below waterLevel and while not faster than
        // maxSpeed; at exactly maxSpeed both this step and the cap below run.
        if (rb.velocity.magnitude <= maxSpeed && transform.position.y <= waterLevel)
        {
            rb.AddRelativeForce(new Vector3(0, 0, acceleration));
        }

        if (rb.velocity.magnitude >= maxSpeed && transform.position.y <= waterLevel)
        {
            rb.velocity = (rb.velocity / rb.velocity.magnitude) * maxSpeed;
        }

        rb.freezeRotation = true;
    }

    void checkGravity()
    {
        // Gravity acts only from three units below waterLevel upward; deeper than that, the body
        // moves without it.
        if (transform.position.y >= waterLevel - 3)
        {
            rb.useGravity = true; // Make creatures float back up to the top
        }
        else
        {
            rb.useGravity = false;
        }
    }
}
