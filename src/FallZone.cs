/*
 * Marker component with no behaviour; HitTarget treats a trigger with an object carrying it as a
 * fall and kills the target.
 */
using UnityEngine;

public class FallZone : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
