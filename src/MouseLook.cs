using UnityEngine;

public class MouseLook : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Tilts the object 270 degrees about local x when it starts.
        transform.localRotation = Quaternion.AngleAxis(270, new Vector3(1, 0, 0));
    }
}
