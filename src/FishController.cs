using UnityEngine;

/// <summary>
/// Boid fish: neighbours inside trigger volumes set alignment, cohesion and separation; with no
/// neighbours a fish steers toward the player.
/// </summary>
public class FishController : MonoBehaviour
{
    // Constant speed for fish
    public float speed;
    public float waterLevel;

    // Maximum fish speed allowed
    public float maximumSpeed;

    // Variables used for modelling boids
    private Vector3 groupAlignment;
    private Vector3 groupCohesion;
    private Vector3 groupSeparation;

    // The number of fish each rule focuses on
    private int numAligned;
    private int numCohesion;
    private int numSeparation;

    public float alignWeight, cohesionWeight, separationWeight;
    public float alignmentRadius, cohesionRadius, separationRadius;
    public float timeDelay;
    private float timeCounter;


    private Rigidbody rb;
    private Transform playerTransform;

    private float initialTimer;

    // Start is called before the first frame update
    void Start()
    {
        // For the first 7 seconds FixedUpdate returns early, so the fish do not move.
        initialTimer = 7.0f;
        timeCounter = 0.0f;
        resetGroupVectors();

        // Sets up the physics environment
        rb = GetComponent<Rigidbody>();
        playerTransform = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    // Whenever another fish enters an radius, update the group vectors.
    void OnTriggerStay(Collider other)
    {
        // Runs for each overlapping fish every physics step, so the sums keep growing until
        // resetGroupVectors clears them.
        if (!other.tag.Equals("OtherFish")) return;

        Vector3 relativePos = other.GetComponent<Transform>().position - transform.position;
        float distance = relativePos.magnitude;

        if (distance <= alignmentRadius)
        {
            groupAlignment += other.GetComponent<Rigidbody>().velocity;
            numAligned++;
        }

        if (distance <= cohesionRadius)
        {
            groupCohesion += other.GetComponent<Transform>().position;
            numCohesion++;
        }

        if (distance <= separationRadius)
        {
            // relativePos points toward the neighbour; combineVectors subtracts it, which pushes
            // the fish away.
            groupSeparation += relativePos;
            numSeparation++;
        }
    }

    void FixedUpdate()
    {
        if (initialTimer > 0)
        {
            initialTimer -= Time.deltaTime;
            return;
        }

        if (transform.position.y >= waterLevel)
        {
            rb.useGravity = true; // Make creatures float back up to the top
            // Flips the up axis to point down, so a fish at or above waterLevel dives back in.
            Quaternion rotation = Quaternion.FromToRotation(transform.up, transform.up * (-1.0f));
            transform.rotation = rotation * transform.rotation;
            accelerate(transform.up.normalized);
        }
        else
        {
            rb.useGravity = false;
        }

        // Execute every timeDelay seconds
        if (timeCounter < timeDelay)
        {
            timeCounter += Time.deltaTime;
            accelerate(transform.up.normalized);
            return;
        }
        timeCounter = 0;

        Vector3 direction = combineVectors();
        // Clearing right after use makes the next update average only the neighbours seen since
        // this one.
        resetGroupVectors();

        // A near-zero result, such as no neighbours or cancelling rules, falls back to steering
        // toward the player.
        if (direction.magnitude <= 0.001f)
        {
            if (playerTransform == null)
            {
                return;
            }
            Quaternion rotation = Quaternion.FromToRotation(transform.up, playerTransform.position - transform.position);
            transform.rotation = rotation * transform.rotation;
            accelerate(transform.up.normalized);
        }
        else
        {
            Quaternion rotation = Quaternion.FromToRotation(transform.up, direction);
            transform.rotation = rotation * transform.rotation;
            accelerate(direction.normalized);
        }
    }

    // Combines group vectors with configurable weights
    Vector3 combineVectors()
    {
        // Weights are normalised, e.g. 1, 1, 2 give shares of 0.25, 0.25, 0.5; a zero total yields
        // zero and so triggers the fallback.
        float weight = alignWeight + cohesionWeight + separationWeight;
        if (weight == 0) return Vector3.zero;
        return computeAlignment() * alignWeight / weight + computeCohesion() * cohesionWeight / weight 
        - computeSeparation() * separationWeight / weight;
    }

    // Returns rule-derived group vectors
    Vector3 computeAlignment()
    {
        if (numAligned == 0) return Vector3.zero;
        Vector3 averageAlignment = (groupAlignment / numAligned);
        return averageAlignment.normalized;
    }

    Vector3 computeCohesion()
    {
        if (numCohesion == 0) return Vector3.zero;
        // The average neighbour position minus this fish's position gives a heading toward the
        // group's centre.
        Vector3 averageCohesion = groupCohesion / numCohesion - transform.position;
        return averageCohesion.normalized;
    }

    Vector3 computeSeparation()
    {
        if (numSeparation == 0) return Vector3.zero;
        Vector3 averageSeparation = groupSeparation / numSeparation;
        return averageSeparation.normalized;
    }

    // Resets vector data when updating global forward delta. Should be called after every forward update
    void resetGroupVectors()
    {
        groupAlignment = Vector3.zero;
        groupCohesion = Vector3.zero;
        groupSeparation = Vector3.zero;
        numAligned = 0;
        numCohesion = 0;
        numSeparation = 0;
    }

    // Accelerate rigidbody in forward direction until maximum speed is reached.
    // max speed can be changed as well as acceleration rate (speed)
    void accelerate(Vector3 direction)
    {
        // No thrust at or above waterLevel; gravity returns the fish first.
        if (transform.position.y >= waterLevel)
        {
            return;
        }

        // Adds speed per call straight to the velocity, ignoring mass, then limits the magnitude
        // to maximumSpeed.
        rb.velocity += direction * speed;
        if (rb.velocity.magnitude >= maximumSpeed)
        {
            rb.velocity = (rb.velocity / rb.velocity.magnitude) * maximumSpeed;
        }
    }
}
