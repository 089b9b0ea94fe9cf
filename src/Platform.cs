using OHM.UnityToolkit;
using UnityEngine;

/// <summary>
/// Empty behaviour; it only marks an object as a platform.
/// </summary>
public class Platform : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
