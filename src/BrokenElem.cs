using UnityEngine;

/// <summary>
/// A shard of a breakable target: hidden until the target breaks, then it flies apart.
/// </summary>
public class BrokenElem : MonoBehaviour
{
    [SerializeField] private float speed = 5f;

    private HitTarget target;
    private Rigidbody body;
    private Vector3 startLocalPos;
    private Quaternion startLocalRot;

    public void OnStart()
    {
        target = GetComponentInParent<HitTarget>();
        body = GetComponent<Rigidbody>();
        startLocalPos = transform.localPosition;
        startLocalRot = transform.localRotation;
        gameObject.SetActive(false);
    }

    public void Activate()
    {
        transform.localPosition = startLocalPos;
        transform.localRotation = startLocalRot;
        gameObject.SetActive(true);

        // Moved next to the target so it stays visible whatever becomes of the target.
        Vector3 center = target.transform.position;
        transform.SetParent(target.transform.parent, true);

        if (body)
        {
            body.isKinematic = false;
            body.WakeUp();
            body.velocity = (transform.position - center).normalized * speed;
        }
    }
}
