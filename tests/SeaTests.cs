/*
 * Checks the sea scene's scripts one object at a time: the diver, the swimmer, the fish, the
 * arthropods and the camera. Each test or helper builds objects with Spawn, sets the public fields
 * a scene would, and sends Start. It then sends Update, FixedUpdate or the contact messages by
 * hand. Nothing moves the bodies between calls, so each velocity read is only what the script
 * added, at HostTest's deltaTime of 0.1 unless a test changes it. The checks cover facing,
 * velocity, speed caps, useGravity by depth and the fog.
 */
using UnityEngine;
using Xunit;

// Scene 0: the diver, the swimmer, the fish, the arthropods and the camera
public class SeaTests : HostTest
{
    [Fact]
    public void DiverTurnsWithTheMouseAndThrustsForward()
    {
        Controller2 diver = Spawn<Controller2>(0, 0, 0);
        diver.speed = 10;
        diver.maximumSpeed = 100;
        diver.waterLevel = 5;
        diver.minimumX = -90;
        diver.maximumX = 90;
        diver.minimumY = -90;
        diver.maximumY = 90;
        Rigidbody body = diver.GetComponent<Rigidbody>();
        diver.gameObject.SendMessage("Start");

        // 15 * 10 = 150 degrees of yaw, clamped to 90; the thrust is 10 * 1 * 0.1 along forward
        Input.SetAxis("Mouse X", 10);
        Input.SetAxis("Vertical", 1);
        // The thrust uses the heading after this call's turn, which is why it lands on +x rather
        // than +z.
        diver.gameObject.SendMessage("Update");
        Near(1, 0, 0, diver.transform.forward);
        Near(1, 0, 0, body.velocity);

        // 15 * 2 = 30 degrees nose up
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 2);
        diver.gameObject.SendMessage("Update");
        // cos 30 = 0.866 and sin 30 = 0.5, with the yaw kept at 90, so forward stays in the x-y
        // plane.
        Near(0.8660f, 0.5f, 0, diver.transform.forward);
        // Velocity adds up: the earlier (1, 0, 0) plus 1 along (0.866, 0.5, 0) gives (1.866, 0.5,
        // 0).
        Near(1.8660f, 0.5f, 0, body.velocity);
    }

    [Fact]
    public void DiverThrustIsCappedAndStopsAboveWaterWhereGravityAndFogChange()
    {
        // The diver starts exactly at waterLevel 5, which the first checks treat as under water.
        Controller2 diver = Spawn<Controller2>(0, 5, 0);
        diver.speed = 100;
        diver.maximumSpeed = 1;
        diver.waterLevel = 5;
        Rigidbody body = diver.GetComponent<Rigidbody>();
        diver.gameObject.SendMessage("Start");
        Input.SetAxis("Vertical", 1);

        // At waterLevel: 10 along forward, capped to 1; blue dense fog; gravity on
        diver.gameObject.SendMessage("Update");
        diver.gameObject.SendMessage("FixedUpdate");
        Near(0, 0, 1, body.velocity);
        Assert.Equal(new Color(0.3725f, 0.6196f, 0.7176f, 0.5f), RenderSettings.fogColor);
        Assert.Equal(0.05f, RenderSettings.fogDensity);
        // y = 5 is above waterLevel - 2 = 3, so gravity is on even while thrust still works.
        Assert.True(body.useGravity);

        // Above it: no thrust, grey thin fog
        body.velocity = Vector3.zero;
        diver.transform.position = new Vector3(0, 5.1f, 0);
        diver.gameObject.SendMessage("Update");
        // At 5.1 the thrust is withheld, so the cleared velocity stays zero.
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), RenderSettings.fogColor);
        Assert.Equal(0.001f, RenderSettings.fogDensity);

        // Gravity from waterLevel - 2 up
        diver.transform.position = new Vector3(0, 3, 0);
        diver.gameObject.SendMessage("FixedUpdate");
        Assert.True(body.useGravity);
        diver.transform.position = new Vector3(0, 2.9f, 0);
        diver.gameObject.SendMessage("FixedUpdate");
        Assert.False(body.useGravity);
    }

    private static MovementManager Swimmer(float maxSpeed)
    {
        // A Beacon-tagged object is made before the swimmer's Start, in an otherwise empty scene.
        new GameObject("Beacon").tag = "Beacon";
        MovementManager swimmer = Spawn<MovementManager>(0, 0, 0);
        swimmer.rb = swimmer.GetComponent<Rigidbody>();
        swimmer.transf = swimmer.transform;
        swimmer.acceleration = 2;
        swimmer.maxSpeed = maxSpeed;
        swimmer.waterLevel = 5;
        swimmer.rotationSpeed = 10;
        swimmer.gameObject.SendMessage("Start");
        return swimmer;
    }

    [Fact]
    public void SwimmerSwimsForwardAndTurnsAsItsArrowsSay()
    {
        MovementManager swimmer = Swimmer(10);

        // No input: acceleration * deltaTime along forward
        swimmer.gameObject.SendMessage("Update");
        // Forward starts as +z from the identity rotation, so 2 * 0.1 shows up as z = 0.2.
        Near(0, 0, 0.2f, swimmer.rb.velocity);

        // rotationSpeed * deltaTime = 1: right turns it right, up turns its nose up
        Input.SetAxis("Horizontal", 1);
        swimmer.gameObject.SendMessage("Update");
        Near(1, 0, 0, swimmer.transform.forward);
        Input.SetAxis("Horizontal", 0);
        Input.SetAxis("Vertical", 1);
        swimmer.gameObject.SendMessage("Update");
        Near(0, 1, 0, swimmer.transform.forward);
    }

    [Fact]
    public void SwimmerIsCappedAtMaxSpeedAndHasNoThrustAboveWater()
    {
        MovementManager swimmer = Swimmer(1);
        // Twenty calls of 0.2 would reach 4, so ending at 1 shows the cap.
        for (int frame = 0; frame < 20; frame++)
        {
            swimmer.gameObject.SendMessage("Update");
        }
        Near(0, 0, 1, swimmer.rb.velocity);
        // y = 0 is below 5 - 0.5 = 4.5, so gravity stays off.
        Assert.False(swimmer.rb.useGravity);

        swimmer.rb.velocity = Vector3.zero;
        swimmer.transform.position = new Vector3(0, 5.1f, 0);
        swimmer.gameObject.SendMessage("Update");
        Assert.Equal(Vector3.zero, swimmer.rb.velocity);

        // Gravity from waterLevel - 0.5 up
        swimmer.transform.position = new Vector3(0, 4.5f, 0);
        // At exactly 4.5 gravity turns on.
        swimmer.gameObject.SendMessage("Update");
        Assert.True(swimmer.rb.useGravity);
    }

    private static FishController Fish(float y, float timeDelay, Vector3 player)
    {
        // A Player-tagged object at the given position is what a lone fish heads for.
        GameObject target = new GameObject("Player");
        target.tag = "Player";
        target.transform.position = player;
        FishController fish = Spawn<FishController>(0, y, 0, "OtherFish");
        fish.speed = 1;
        fish.maximumSpeed = 100;
        fish.waterLevel = 5;
        fish.timeDelay = timeDelay;
        fish.gameObject.SendMessage("Start");
        return fish;
    }

    [Fact]
    public void LoneFishStaysStillForSevenSecondsThenKeepsHeadingForThePlayer()
    {
        FishController fish = Fish(0, 0, new Vector3(0, 0, 20));
        Rigidbody body = fish.GetComponent<Rigidbody>();
        // With deltaTime 1 each FixedUpdate is one second, so seven calls span the 7 s of
        // stillness.
        Time.deltaTime = 1;
        for (int second = 0; second < 7; second++)
        {
            fish.gameObject.SendMessage("FixedUpdate");
        }
        Assert.Equal(Vector3.zero, body.velocity);

        fish.gameObject.SendMessage("FixedUpdate");
        // The eighth call heads toward the player at (0, 0, 20), and each call adds 1 along +z.
        Near(0, 0, 1, body.velocity);
        fish.gameObject.SendMessage("FixedUpdate");
        Near(0, 0, 2, body.velocity);
    }

    [Fact]
    public void FishSteersByItsNeighbourRatherThanThePlayer()
    {
        // The player is straight below, so a lone fish would head -y. Ending on +z shows that the
        // neighbour decides.
        FishController fish = Fish(0, 0, new Vector3(0, -20, 0));
        fish.alignWeight = fish.cohesionWeight = fish.separationWeight = 1;
        fish.alignmentRadius = fish.cohesionRadius = fish.separationRadius = 5;
        Collider neighbour = Spawn<Collider>(2, 0, 0, "OtherFish");
        neighbour.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 1);
        // deltaTime 7 lets the first FixedUpdate use up the still period. The neighbour is
        // reported only after that call.
        Time.deltaTime = 7;
        fish.gameObject.SendMessage("FixedUpdate");

        // Alignment (0, 0, 1), cohesion (1, 0, 0) and separation (1, 0, 0) subtracted leave +z
        fish.gameObject.SendMessage("OnTriggerStay", neighbour);
        fish.gameObject.SendMessage("FixedUpdate");
        Near(0, 0, 1, fish.GetComponent<Rigidbody>().velocity);
        // The fish's up axis ends along its new velocity.
        Near(0, 0, 1, fish.transform.up);
    }

    [Fact]
    public void FishAtTheSurfaceTurnsDownAndFallsThenThrustsDownUnderWater()
    {
        // The fish starts at y = 5, exactly waterLevel.
        FishController fish = Fish(5, 100, new Vector3(0, 0, 20));
        Rigidbody body = fish.GetComponent<Rigidbody>();
        Time.deltaTime = 7;
        fish.gameObject.SendMessage("FixedUpdate");
        fish.gameObject.SendMessage("FixedUpdate");
        // Two calls at deltaTime 7 leave the surface fish with gravity on, turned head down, and
        // without thrust.
        Assert.True(body.useGravity);
        Near(0, -1, 0, fish.transform.up);
        Assert.Equal(Vector3.zero, body.velocity);

        fish.transform.position = new Vector3(0, 4, 0);
        fish.gameObject.SendMessage("FixedUpdate");
        Assert.False(body.useGravity);
        // At y = 4, under water, gravity is off and a thrust of 1 goes down along -y.
        Near(0, -1, 0, body.velocity);
    }

    private static ArthropodController Arthropod(float minPeriod)
    {
        GameObject beacon = new GameObject("Beacon");
        // The beacon is untagged and reached only through beaconTransform, 10 along +x.
        beacon.transform.position = new Vector3(10, 0, 0);
        ArthropodController arthropod = Spawn<ArthropodController>(0, 0, 0);
        arthropod.beaconTransform = beacon.transform;
        arthropod.maxPeriod = 0;
        arthropod.minPeriod = minPeriod;
        arthropod.rotationRatio = 1;
        arthropod.maxSpeed = 2;
        arthropod.acceleration = 2;
        arthropod.waterLevel = 10;
        arthropod.gameObject.SendMessage("Start");
        arthropod.gameObject.SendMessage("Update");
        return arthropod;
    }

    [Fact]
    public void ArthropodSeeksTheBeaconInStateOne()
    {
        // A period of 5 rounds to odd: beacon seeking
        ArthropodController arthropod = Arthropod(5);
        // With rotationRatio 1 it faces the beacon after one Update, and 2 * 0.1 = 0.2 is added
        // along that heading.
        Near(1, 0, 0, arthropod.transform.forward);
        Near(0.2f, 0, 0, arthropod.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void ArthropodWandersForwardFloatsNearTheSurfaceAndStopsOnFish()
    {
        // A period of 4 rounds to even: random movement, along no negative axis
        ArthropodController arthropod = Arthropod(4);
        Vector3 forward = arthropod.transform.forward;
        Assert.True(forward.x > -0.001f && forward.y > -0.001f && forward.z > -0.001f, forward.ToString());
        Rigidbody body = arthropod.GetComponent<Rigidbody>();
        // At y = 0, well below 10 - 3 = 7, gravity is off.
        Assert.False(body.useGravity);

        // Gravity from waterLevel - 3 up
        arthropod.transform.position = new Vector3(0, 7, 0);
        arthropod.gameObject.SendMessage("Update");
        Assert.True(body.useGravity);

        Collision fish = new Collision(Spawn<Collider>(0, 7, 1, "OtherFish"));
        body.velocity = new Vector3(0, 0, 3);
        // Touching a fish cuts a speed of 3 to 1 on entry, and to zero while the contact lasts.
        arthropod.gameObject.SendMessage("OnCollisionEnter", fish);
        Near(0, 0, 1, body.velocity);
        arthropod.gameObject.SendMessage("OnCollisionStay", fish);
        Assert.Equal(Vector3.zero, body.velocity);
    }

    [Fact]
    public void CameraTiltsToLookUpAtStart()
    {
        MouseLook camera = Spawn<MouseLook>(0, 0, 0);
        camera.gameObject.SendMessage("Start");
        // Start alone turns forward from +z to straight up.
        Near(0, 1, 0, camera.transform.forward);
    }
}
