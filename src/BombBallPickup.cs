using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Raises onPickup once when a thrown ball enters its trigger, then goes away.
/// </summary>
public class BombBallPickup : MonoBehaviour
{
    public UnityEvent onPickup;

    private bool pickedUp = false;

    private void OnTriggerEnter(Collider other)
    {
        if (pickedUp || other.GetComponentInParent<ThrowedObject>() == null)
            return;

        pickedUp = true;
        onPickup.Invoke();
        Destroy(gameObject);
    }
}
