/*
 * Controls a player that turns and moves from the horizontal and vertical axes, fires bullet
 * prefabs, collects Gold triggers and takes damage from Enemy collisions. Health and gold are kept
 * here and copied into UI Text labels when they change. Thirty gold shows the win text, and health
 * at or below zero deactivates the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{
    public float speed;
    public float rotSpeed;
    private Rigidbody rb;
    public float bulletSpeed;
    public GameObject bulletPrefab;
    float previousValueOfFireAxis;
    private float health;
    private int gold;
    public Text healthText;
    public Text goldText;
    public Text winText;
   
   void Start()
    {
        // Sets up the physics environment
        rb = GetComponent<Rigidbody>();
        rb.angularDrag = 1.0f;
        // Heavy drag damps any velocity the body picks up from collisions, since Update moves the
        // transform directly.
        rb.drag = 100.0f;
        health = 100.0f;
        gold = 0;
        healthText.text = "HP: " + health.ToString();
        goldText.text = "Gold: " + gold.ToString();
        winText.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        // On movement update
        float rotation = Input.GetAxis("Horizontal");
        float movement = Input.GetAxis("Vertical");
        // Zeroing pitch and roll every frame keeps the body upright, so only yaw remains before
        // the new turn is applied.
        transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        transform.Rotate(0, rotation * rotSpeed * Time.deltaTime, 0);
        transform.Translate(0, 0, movement * speed * Time.deltaTime);
    }

    void FixedUpdate()
    {
        // Fires only on a rising edge: the previous reading must be exactly 0 and the current one
        // positive, so holding the button shoots once.
        if (previousValueOfFireAxis == 0 && Input.GetAxis("Fire1") > 0)
        {
            GameObject bulletInstance = Instantiate(bulletPrefab);
            bulletInstance.transform.position = transform.position;
            bulletInstance.transform.rotation = transform.rotation;
            bulletInstance.GetComponent<Rigidbody>().velocity = transform.forward * bulletSpeed;
        }
        previousValueOfFireAxis = Input.GetAxis("Fire1");
    }

    void Damage()
    {
        // Starting from 100, ten Enemy hits bring health to 0.
        health -= 10.0f;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Gold"))
        {
            other.gameObject.SetActive(false);
            gold = gold + 1;
            goldText.text = "Gold: " + gold.ToString();
        }
        
        // This is checked after any trigger entry, not only Gold ones.
        if (gold >= 30)
        {
            winText.text = "CONGRATULATIONS!";
        }
    }

    void OnCollisionEnter(Collision impact)
    {
        if (impact.gameObject.CompareTag("Enemy"))
        {
            Damage();
            healthText.text = "HP: " + health.ToString();
        }

        // This is checked after every collision, so the player is deactivated on the hit that
        // brings health to 0 or below.
        if(health <= 0)
        {
            this.gameObject.SetActive(false);
        }
    }
}
