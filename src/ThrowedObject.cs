/*
 * A thrown ball. Setup picks its material and whether it explodes, and Throw applies an instant
 * velocity change with a random spin. When it hits a target that accepts the hit, it either keeps
 * its pre-impact velocity through a kill or, when explosive, explodes and destroys itself.
 */
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Vibration;

public class ThrowedObject : MonoBehaviour
{
	[SerializeField] public Rigidbody body;
    [SerializeField] private new Renderer renderer;
    [SerializeField] private GameObject extraTrail;

    [SerializeField] private Vector3 anglularVeolcityMin;
    [SerializeField] private Vector3 anglularVeolcityMax;

    [SerializeField] private ExplosionDef explosionDef;

    private bool explosing = false;

    /// <summary>
    /// This is sampled every physics step so the collision handler can restore the velocity from
    /// before the impact bounce.
    /// </summary>
    Vector3 lastVelocity;

    private void Awake ()
    {
    }

    public void Setup(bool extra, bool explosing)
    {
        if(extra)
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.ExtraBallMat;
        }
        else
        {
            renderer.sharedMaterial = UniqueInstance<AmbianceController>.Instance.BallMat;
        }

        this.explosing = explosing;
        extraTrail.SetActive(explosing);
    }

    public void Throw(Vector3 force)
    {
        // VelocityChange ignores mass, so force is added straight to the velocity.
        body.AddForce(force, ForceMode.VelocityChange);
        VibrationManager.Vibrate(VibrationManager.VibrationType.TapSimple);

        // Each axis of the spin is drawn independently between the matching components of the min
        // and max vectors.
        body.angularVelocity = new Vector3(
            Random.Range(anglularVeolcityMin.x, anglularVeolcityMax.x),
            Random.Range(anglularVeolcityMin.y, anglularVeolcityMax.y),
            Random.Range(anglularVeolcityMin.z, anglularVeolcityMax.z));
    }

    private void FixedUpdate()
    {
        lastVelocity = body.velocity;
    }

    private void OnCollisionEnter(Collision collision)
    {
        var target = collision.gameObject.GetComponent<HitTarget>();
        if (target && target.HandleHit(this))
        {
            // Restoring the earlier velocity keeps the ball travelling as if the killed target had
            // not deflected it.
            if (target.Dead)
            {
                body.velocity = lastVelocity;
            }

            if (explosing)
            {
                explosionDef.ExplodeAt(transform.position, transform);
                VibrationManager.Vibrate(VibrationManager.VibrationType.TapImpact);
                Destroy(gameObject);
            }
            else
            {
                VibrationManager.Vibrate(VibrationManager.VibrationType.TapSimple);
            }
        }
    }
}
