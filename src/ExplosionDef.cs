/*
 * Pushes every rigidbody with a collider inside explosionRadius using an impulse explosion force,
 * then plays the explosion effect.
 */
using UnityEngine;
using OHM.UnityToolkit;

[CreateAssetMenu(fileName = "ExplosionDef", menuName = "ChambouleTout/New ExplosionDef")]
public class ExplosionDef : ScriptableObject
{
    [SerializeField] private FX     explosionFx = null;
    [SerializeField] private float  explosionRadius;
    [SerializeField] private float  explosionForce;
    [SerializeField] private float  explosionDy;
    [SerializeField] private bool   explosionReduceWithDist;

    public void ExplodeAt(Vector3 explosionPos, Transform parent)
    {
        Collider[] colliders = Physics.OverlapSphere(explosionPos, explosionRadius);

        foreach (Collider col in colliders)
        {
            // A collider on a child still reaches its parent's body; a body with several colliders
            // in range is pushed once per collider.
            Rigidbody body = col.GetComponent<Rigidbody>();
            if ( body == null )
                body = col.GetComponentInParent<Rigidbody>();

            if ( body != null )
            {
                // With a radius of 0, Unity applies full force regardless of distance, so the flag
                // switches distance falloff on or off.
                body.AddExplosionForce(explosionForce, explosionPos, explosionReduceWithDist ? explosionRadius : 0f, explosionDy, ForceMode.Impulse);
            }
        }

        FX.TryPlayInstance(explosionFx, parent, parent.parent);
    }
}
