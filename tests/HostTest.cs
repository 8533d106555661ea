using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in holds the scene, input, time and fog in static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the scripts as the host does: objects built in code, public fields set as a scene would,
// messages sent with SendMessage
public abstract class HostTest
{
    protected HostTest()
    {
        // Each test starts on an empty scene with no input
        SceneManager.LoadScene(0);
        foreach (string axis in new[] { "Horizontal", "Vertical", "Mouse X", "Mouse Y", "Fire1" })
        {
            Input.SetAxis(axis, 0);
        }
        Time.deltaTime = 0.1f;
    }

    // An object at position with a Rigidbody and T
    protected static T Spawn<T>(float x, float y, float z, string tag = "Untagged") where T : Component, new()
    {
        GameObject thing = new GameObject(typeof(T).Name);
        thing.tag = tag;
        thing.transform.position = new Vector3(x, y, z);
        thing.AddComponent<Rigidbody>();
        return thing.AddComponent<T>();
    }

    protected static void Near(float x, float y, float z, Vector3 actual)
    {
        Assert.True((new Vector3(x, y, z) - actual).magnitude < 0.001f, $"expected ({x}, {y}, {z}), got {actual}");
    }
}
