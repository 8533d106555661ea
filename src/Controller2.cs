/*
 * Gives a swimming camera body mouse-look steering and thrust along its view direction. Render fog
 * is switched between an underwater look and a surface look depending on whether the body is below
 * waterLevel. Rotation, thrust and fog run in Update, while gravity is toggled in FixedUpdate by
 * height.
 */
using UnityEngine;

public class Controller2 : MonoBehaviour
{
    // Basic Control Settings
    public float speed;
    public float maximumSpeed; // Speed Cap
    public float waterLevel;

    // Mouse Control Settings
    public float sensitivityX = 15.0f; // Sensitivites of movement
    public float sensitivityY = 15.0f;

    private Rigidbody rb;
    private Color normalFog;
    private Color waterFog;
    public float minimumX; // Camera limits
    public float maximumX;
    public float minimumY;
    public float maximumY;
    private Vector3 tempEuler;
    private Vector3 initialForward;
    public float rotationSpeed;
    private Vector3 direction;

    void Start()
    {
        // Sets up the physics environment
        normalFog = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        waterFog = new Color(0.3725f, 0.6196f, 0.7176f, 0.5f);
        setFog();
        initialForward = transform.forward;

        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        float rotationX = sensitivityX * Input.GetAxis("Mouse X"); // Rotation settings for the camera
        float rotationY = sensitivityY * Input.GetAxis("Mouse Y");

        // The clamp limits how far the view turns in one frame, not the accumulated view angle.
        rotationY = Mathf.Clamp(rotationY, minimumY, maximumY);
        rotationX = Mathf.Clamp(rotationX, minimumX, maximumX);

        // Pitch turns around the body's own right axis, and yaw turns around world up.
        transform.RotateAround(transform.position, transform.right, -rotationY); // Up and down camera rotation
        transform.RotateAround(transform.position, Vector3.up, rotationX); // Side to side camera rotation

        float movement = Input.GetAxis("Vertical");

        // Thrust is added only at or below waterLevel and while not over maximumSpeed; a push that
        // overshoots is rescaled to exactly maximumSpeed.
        if (rb.velocity.magnitude <= maximumSpeed && transform.position.y <= waterLevel)
        {

            rb.AddForce(transform.forward * movement * speed);

            // Acceleration Cap
            if (rb.velocity.magnitude >= maximumSpeed)
            {
                rb.velocity = (rb.velocity / rb.velocity.magnitude) * maximumSpeed;
            }
        }
        setFog();
    }

    void FixedUpdate()
    {
        // Gravity acts from two units below waterLevel upward.
        if (transform.position.y >= waterLevel - 2)
        {
            rb.useGravity = true; // Make creatures float back up to the top
        }
        else
        {
            rb.useGravity = false;
        }
    }

    void setFog()
    {
        if (transform.position.y <= waterLevel)
        {
            // Underwater fog is tinted and denser at 0.05; above the surface, density drops to
            // 0.001.
            RenderSettings.fogColor = waterFog;
            RenderSettings.fogDensity = 0.05f;
        }
        else
        {
            RenderSettings.fogColor = normalFog;
            RenderSettings.fogDensity = 0.001f;
        }
    }
}
