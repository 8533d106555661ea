using UnityEngine;

public class MovementManager : MonoBehaviour
{
    public Rigidbody rb;
    public Transform transf;
    public float rotationSpeed;
    public float maxSpeed;
    public float acceleration;
    public float waterLevel;
    private Transform beaconTransform;
    private Vector3 tempEuler;
    private Color normalFog, waterFog;
    private Vector3 direction;
    private Vector3 initialForward;

    void Start()
    {
        initialize();
        // Needs an object tagged Beacon in the scene; without one GetComponent is called on null.
        beaconTransform = GameObject.FindGameObjectWithTag("Beacon").GetComponent<Transform>();
        initialForward = transf.forward;
    }

    void Update()
    {
        float rotY = Input.GetAxis("Horizontal");
        float rotX = Input.GetAxis("Vertical");
        checkGravity();
        movePlayer();

        // A direction in the player's own space: horizontal input turns it right (x), vertical
        // input turns its nose up (y).
        direction = new Vector3(rotY, rotX, 0);

        // With no input, rotation and angular velocity are left unchanged.
        if (direction == Vector3.zero) return;
        
        rb.angularVelocity = Vector3.zero;
        rotatePlayer();
    }

    // Rotate the player according to user input
    void rotatePlayer()
    {
        // Input is turned into world space, so steering is relative to the current heading; z is
        // then cleared to stop roll.
        Quaternion deltaRotation = Quaternion.FromToRotation(initialForward, transf.TransformDirection(direction));
        tempEuler = deltaRotation.eulerAngles;
        deltaRotation = Quaternion.Euler(tempEuler.x, tempEuler.y, 0);
        // Lerp factor is rotationSpeed times deltaTime, which keeps turning frame-rate independent
        // but overshoots once the product exceeds 1.
        transf.rotation = Quaternion.Lerp(transf.rotation, deltaRotation, rotationSpeed * Time.deltaTime); // Combines desired rotation with current angle
                                                                                                           // Speed can be changed in the editor.
        rb.freezeRotation = true;
    }

    // Moves player forward and stops at max velocity
    void movePlayer()
    {   
        // Note that while the magnitude of the velocity us technically the speed of the player, 
        // we want to use the specified max gain of acceleration (maxSpeed)
        if (rb.velocity.magnitude <= maxSpeed && transform.position.y <= waterLevel)
        {
            // One-shot force applied in the forward of the player. 
            // Physics later controls the speed of the player. (no slowdown in idealized space)
            rb.AddRelativeForce(new Vector3(0, 0, acceleration));
        }

        // Acceleration cap
        if (rb.velocity.magnitude >= maxSpeed && transform.position.y <= waterLevel)
        {
            rb.velocity = (rb.velocity / rb.velocity.magnitude) * maxSpeed;
        }

        rb.freezeRotation = true;
    }

    void initialize()
    {
        normalFog = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        waterFog = new Color(0.3725f, 0.6196f, 0.7176f, 0.3f);
        setFog();
        direction = Vector3.zero;
        // High angular drag, zero max angular velocity and frozen rotation stop physics from
        // spinning the player; only rotatePlayer turns it.
        rb.angularDrag = 10000.0f;
        rb.maxAngularVelocity = 0.0f;
        rb.freezeRotation = true;
    }

    void checkGravity()
    {
        // Makes player float
        if (transf.position.y >= waterLevel - 0.5f)
        {
            rb.useGravity = true;
        }
        else
        {
            rb.useGravity = false;
        }
    }
    
    // Adds a fog effect represmenting being underwater
    void setFog()
    {

        if (transf.position.y <= waterLevel)
        {
            RenderSettings.fogColor = waterFog;
            RenderSettings.fogDensity = 0.025f;
        }
        else
        {
            RenderSettings.fogColor = normalFog;
            RenderSettings.fogDensity = 0.001f;
        }
    }
}
