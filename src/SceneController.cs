/*
 * Loads build scene 0 on positive vertical input and scene 1 on positive horizontal input, checked
 * every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetAxis("Vertical") > 0)
        {
            Application.LoadLevel(0); 
        }

        if (Input.GetAxis("Horizontal") > 0)
        {
            Application.LoadLevel(1); 
        }
    }
}
