/*
 * On Awake, sets the object's rotation and world position to random picks from the lists in a
 * RandomDef. The same steps can also be run from the inspector context menu.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour
{
    [SerializeField]
    RandomDef def;

    private void Awake()
    {
        ApplyRandomAll();
    }

    [ContextMenu("RANDOM ROTATION")]
    void ApplyRandomRotation()
    {
        // Skipped when def is unset or the list is empty, which leaves the current rotation in
        // place.
        if (def != null && def.possibleRotations.Length > 0)
        {
            var rdnRot = def.possibleRotations[Random.Range(0, def.possibleRotations.Length)];
            // Entries are Euler angles in degrees.
            transform.rotation = Quaternion.Euler(rdnRot);
        }
    }

    [ContextMenu("RANDOM POSITION")]
    void ApplyRandomPosition()
    {
        if (def != null && def.possiblePositions.Length > 0)
        {
            var rdnPos = def.possiblePositions[Random.Range(0, def.possiblePositions.Length)];
            transform.position = rdnPos;
        }
    }

    [ContextMenu("RANDOM ALL")]
    void ApplyRandomAll()
    {
        ApplyRandomRotation();
        ApplyRandomPosition();
    }

}
