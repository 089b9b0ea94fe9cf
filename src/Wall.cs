/*
 * On Awake, gives every renderer under this object, inactive ones included, the wall material held
 * by the AmbianceController instance.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class Wall : MonoBehaviour
{
    private void Awake()
    {
        var renderers = GetComponentsInChildren<Renderer>(true);
        foreach (var r in renderers)
        {
            r.sharedMaterial = UniqueInstance<AmbianceController>.Instance.WallMat;
        }
    }
}
