/*
 * At Start, gives this object's mesh renderer, if it has one, the ambiance controller's canon
 * material.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class AmbianceCanon : MonoBehaviour
{
    void Start()
    {
        MeshRenderer rend = GetComponent<MeshRenderer>();
        if (rend != null)
        {
            rend.sharedMaterial = UniqueInstance<AmbianceController>.Instance.CanonMatRef;
        }
    }
}
