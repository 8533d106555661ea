// The start: it does the host's part that the engine does in a game. It builds the menu and the
// two scenes in code, sends Start, Update, FixedUpdate and the trigger and collision messages,
// moves the bodies, and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Example
{
    /// <summary>
    /// This is index 2 in scenes. Build sends every index other than 0 and 1 to the branch that
    /// makes the menu, and Main loads it directly at both starts.
    /// </summary>
    private const int menu = 2; // the menu's own scene, which the host loads first
    private static readonly string[] scenes = { "the sea", "the gold hunt", "the menu" };
    /// <summary>
    /// Index of the scene Build last made. Frame compares it across the Update pass to see whether
    /// a script loaded a scene, and Hold prints fog only while it is 0.
    /// </summary>
    private static int scene;
    /// <summary>
    /// Objects whose collider was within 1 unit of the player at the last check, so Frame sends an
    /// enter message once per approach. An entry is removed only when that active collider is seen
    /// at 1 unit or more.
    /// </summary>
    private static readonly HashSet<GameObject> touching = new HashSet<GameObject>();

    public static void Main()
    {
        // Hold runs seconds / 0.02 frames, so 2 s is 100 frames. AddForce and Frame's gravity step
        // also scale by it.
        Time.deltaTime = 0.02f;
        // This must be subscribed before the first LoadScene, which clears the objects and then
        // raises sceneLoaded; without Build every scene would stay empty.
        SceneManager.sceneLoaded += Build;

        // In the menu, right loads the gold hunt
        SceneManager.LoadScene(menu);
        Hold("Horizontal", 1, 0.02f);
        // As GoldTests expects of driving, speed 5 at 0.02 s moves the player 0.1 a frame. So 100
        // frames carry it 10 along +z, past the 30 gold pieces placed every 0.3 up to z = 9.
        Hold("Vertical", 1, 2);
        // rotSpeed 90 for 1 s turns the player 90 degrees right, like the test's 900 * 0.1, so
        // forward becomes +x.
        Hold("Horizontal", 1, 1);
        // Fire1 is held for all 25 frames but fires once, since GoldTests expects one bullet per
        // press.
        Hold("Fire1", 1, 0.5f);
        // From about (0, 0, 10) heading +x, 3 s at 0.1 a frame passes the enemy at (10, 0, 10)
        // within 1 unit, so Frame sends one OnCollisionEnter.
        Hold("Vertical", 1, 3);

        // Back in the menu, forward loads the sea
        SceneManager.LoadScene(menu);
        Hold("Vertical", 1, 0.02f);
        Hold("Vertical", 1, 3);
        Hold("Mouse X", 0.02f, 3);
        Hold("Horizontal", 1, 4);
        Hold("Mouse Y", 0.02f, 2);
        // Value 0 only lets frames pass. With these 4 s the sea has run 16 s, past the fish's 7 s
        // of stillness.
        Hold("Horizontal", 0, 4);
    }

    /// <summary>
    /// Runs from sceneLoaded after the objects were cleared. Start goes out only once every object
    /// exists, so a script's Start can find the others; the inactive bullet prefab gets none.
    /// </summary>
    private static void Build(int index)
    {
        scene = index;
        Console.WriteLine("Scene " + index + ", " + scenes[index] + ":");
        if (index == 0)
        {
            BuildSea();
        }
        else if (index == 1)
        {
            BuildGold();
        }
        else
        {
            Thing("Menu", "Untagged", 0, 0, 0).AddComponent<SceneController>();
        }
        foreach (GameObject thing in Things())
        {
            thing.SendMessage("Start");
        }
    }

    private static void BuildSea()
    {
        GameObject beacon = Thing("Beacon", "Beacon", 0, -5, 30);
        GameObject player = Thing("Swimmer", "Player", 0, 0, 0);
        MovementManager swimmer = player.AddComponent<MovementManager>();
        swimmer.rb = player.AddComponent<Rigidbody>();
        swimmer.transf = player.transform;
        swimmer.rotationSpeed = 0.25f;
        swimmer.maxSpeed = 3;
        swimmer.acceleration = 5;
        swimmer.waterLevel = 10;
        GameObject diverBody = Thing("Diver", "Untagged", 5, 0, 0);
        diverBody.AddComponent<Rigidbody>();
        Controller2 diver = diverBody.AddComponent<Controller2>();
        diver.speed = 5;
        diver.maximumSpeed = 4;
        diver.waterLevel = 10;
        diver.minimumX = diver.minimumY = -5;
        diver.maximumX = diver.maximumY = 5;
        Thing("Camera", "MainCamera", 0, 1, 0).AddComponent<MouseLook>();
        // Fish sit 1.5 apart, so the farthest pair is 4.5 apart, and Frame's 5-unit reach makes
        // each fish a neighbour of the other three.
        for (int i = 0; i < 4; i++)
        {
            GameObject body = Thing("Fish " + i, "OtherFish", i * 1.5f, -2, 10);
            body.AddComponent<Rigidbody>().useGravity = false; // still for its first 7 s
            body.AddComponent<Collider>();
            FishController fish = body.AddComponent<FishController>();
            fish.speed = 0.2f;
            fish.maximumSpeed = 2;
            fish.waterLevel = 10;
            fish.timeDelay = 0.5f;
            fish.alignWeight = fish.cohesionWeight = fish.separationWeight = 1;
            fish.alignmentRadius = fish.cohesionRadius = 5;
            fish.separationRadius = 1;
        }
        for (int i = 0; i < 2; i++)
        {
            GameObject body = Thing("Arthropod " + i, "Untagged", 10 * i - 5, -5, 0);
            body.AddComponent<Rigidbody>();
            ArthropodController arthropod = body.AddComponent<ArthropodController>();
            arthropod.beaconTransform = beacon.transform;
            arthropod.minPeriod = 1;
            arthropod.maxPeriod = 4;
            arthropod.rotationRatio = 0.1f;
            arthropod.maxSpeed = 2;
            arthropod.acceleration = 3;
            arthropod.waterLevel = 10;
        }
    }

    private static void BuildGold()
    {
        GameObject body = Thing("Player", "Player", 0, 0, 0);
        body.AddComponent<Rigidbody>().useGravity = false; // no floor is built, so it is not let fall
        Controller player = body.AddComponent<Controller>();
        player.speed = 5;
        player.rotSpeed = 90;
        player.bulletSpeed = 20;
        player.healthText = Thing("HP", "Untagged", 0, 0, 0).AddComponent<Text>();
        player.goldText = Thing("Gold text", "Untagged", 0, 0, 0).AddComponent<Text>();
        player.winText = Thing("Win text", "Untagged", 0, 0, 0).AddComponent<Text>();
        player.bulletPrefab = Thing("Bullet", "Untagged", 0, 0, 0);
        player.bulletPrefab.AddComponent<Rigidbody>().useGravity = false;
        player.bulletPrefab.SetActive(false); // a prefab, not in play
        for (int i = 1; i <= 30; i++)
        {
            // Tag Gold makes Frame send OnTriggerEnter. The first three pieces, at 0.3 to 0.9,
            // start within reach of the player.
            Thing("Gold", "Gold", 0, 0, i * 0.3f).AddComponent<Collider>();
        }
        Thing("Enemy", "Enemy", 10, 0, 10).AddComponent<Collider>();
    }

    private static GameObject Thing(string name, string tag, float x, float y, float z)
    {
        GameObject thing = new GameObject(name);
        thing.tag = tag;
        thing.transform.position = new Vector3(x, y, z);
        return thing;
    }

    /// <summary>
    /// Each GameObject gets one Transform in its constructor, so this yields each active object
    /// once. It is a snapshot, so objects made while it is iterated get messages only from the next
    /// call.
    /// </summary>
    private static GameObject[] Things() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();

    private static void Frame()
    {
        // Update may load a scene, and Build would then change scene in the middle of this pass.
        int playing = scene;
        foreach (GameObject thing in Things())
        {
            thing.SendMessage("Update");
        }
        if (scene != playing)
        {
            return; // the scene just loaded plays from the next frame
        }
        foreach (GameObject thing in Things())
        {
            thing.SendMessage("FixedUpdate");
        }
        // Bodies move after FixedUpdate, so forces added this frame count at once. A falling body
        // from rest gains 9.81 * 0.02 = 0.196 downward speed and moves 0.0039 in its first frame.
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
        {
            if (body.useGravity)
            {
                body.velocity = body.velocity + new Vector3(0, -9.81f, 0) * Time.deltaTime;
            }
            body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
        }

        // Fish within reach of each other stand in each other's triggers
        FishController[] school = Object.FindObjectsOfType<FishController>();
        // Every ordered pair within 5 is sent, so each fish of a pair hears of the other once per
        // frame, measured after this frame's moves.
        foreach (FishController fish in school)
        {
            foreach (FishController other in school.Where(o => o != fish && (o.transform.position - fish.transform.position).magnitude <= 5))
            {
                fish.gameObject.SendMessage("OnTriggerStay", other.GetComponent<Collider>());
            }
        }

        // The player meets what comes within 1 unit: gold is a trigger, the rest collide
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        foreach (Collider thing in Object.FindObjectsOfType<Collider>())
        {
            // With no player, as in the menu, every collider takes this branch and touching
            // empties. Contact needs under 1 unit, so exactly 1 counts as apart.
            if (player == null || (thing.transform.position - player.transform.position).magnitude >= 1)
            {
                touching.Remove(thing.gameObject);
            }
            else if (touching.Add(thing.gameObject))
            {
                if (thing.CompareTag("Gold"))
                {
                    player.SendMessage("OnTriggerEnter", thing);
                }
                else
                {
                    player.SendMessage("OnCollisionEnter", new Collision(thing));
                }
            }
        }
    }

    // Holds the axis at value for that many seconds of frames, then lets go
    private static void Hold(string axis, float value, float seconds)
    {
        Input.SetAxis(axis, value);
        // The count is Math.Round(seconds / 0.02): 0.02 s is 1 frame, 0.5 s is 25, and 3 s is 150.
        for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
        {
            Frame();
        }
        Input.SetAxis(axis, 0);
        Console.WriteLine("  after " + seconds + " s of " + axis + " at " + value + ":");
        // Only objects with a MonoBehaviour or a Rigidbody are listed, so the gold, enemy and
        // beacon markers are left out, as is the inactive bullet prefab.
        foreach (Transform thing in Object.FindObjectsOfType<Transform>().Where(t => t.GetComponent<MonoBehaviour>() != null || t.GetComponent<Rigidbody>() != null))
        {
            Rigidbody body = thing.GetComponent<Rigidbody>();
            Console.WriteLine("    " + thing.gameObject.name + " at " + thing.position + " forward " + thing.forward + (body == null ? "" : " moving " + body.velocity));
        }
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("    " + text.gameObject.name + ": \"" + text.text + "\"");
        }
        if (scene == 0)
        {
            Console.WriteLine("    fog " + RenderSettings.fogColor + ", density " + RenderSettings.fogDensity);
        }
    }
}
