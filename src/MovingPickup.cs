/*
 * Moves an object between random entries of positions. SmoothDamp smooths its path, a sine wave
 * bobs it on y, and it turns toward the current target at a capped rate. A new target is drawn
 * whenever the bobbed position comes within targetReachMaxDist of the current one.
 */
using UnityEngine;

public class MovingPickup : MonoBehaviour
{
    [SerializeField]
    float targetReachMaxDist;

    [SerializeField]
    float maxSpeed;

    [SerializeField]
    float smoothTime;

    [SerializeField]
    float ySinusFreq;

    [SerializeField]
    float ySinusAmple;

    [SerializeField]
    float maxDegreRotationPerSec = 90f;

    [SerializeField]
    public Vector3[] positions;

    Vector3 currentTarget;
    Vector3 currentNominalPos;
    Vector3 currentVelocity;

    private void Start()
    {
        // Integer Random.Range excludes its upper bound, so the start point is index 0 or 1 only.
        currentNominalPos = positions[Random.Range(0, 2)];
        transform.position = currentNominalPos;
        GetNextTarget();
    }
    // Update is called once per frame
    void Update()
    {
        // currentNominalPos holds the smoothed path without the bob, so the sine offset never
        // feeds back into SmoothDamp.
        currentNominalPos = Vector3.SmoothDamp(currentNominalPos, currentTarget, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);

        Vector3 finalPos = currentNominalPos;
        finalPos.y += Mathf.Sin(Time.time * ySinusFreq) * ySinusAmple;
        transform.position = finalPos;

        // Distance is measured from the bobbed position, so the bob counts toward reaching the
        // target.
        float dist = (transform.position - currentTarget).magnitude;
        if (dist < targetReachMaxDist)
            GetNextTarget();

        Quaternion targetRot = Quaternion.LookRotation(currentTarget - transform.position, Vector3.up);
        // Turns at most maxDegreRotationPerSec times deltaTime degrees per frame; for example, 90
        // × 0.02 gives 1.8°.
        Quaternion resultRot = Quaternion.RotateTowards(transform.rotation, targetRot, maxDegreRotationPerSec * Time.deltaTime);
        transform.rotation = resultRot;
    }

    void GetNextTarget()
    {
        // The draw may return the target just reached.
        currentTarget = positions[Random.Range(0, positions.Length)];
    }
}
