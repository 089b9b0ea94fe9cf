/*
 * Moves a rigidbody back and forth along a fixed offset and spins it about its Y axis. Activate
 * picks the body and records the start position, and FixedUpdate does nothing before that.
 */
using UnityEngine;

public class MovingPlatforme : MonoBehaviour
{
    [SerializeField] private Vector3 moveDelta;
    [SerializeField] private AnimationCurve moveCurve;
    [SerializeField] private float moveDuration;
    [SerializeField] private float rotationSpeed;

    public bool Started { get; private set; }

    private Vector3 p1;
    private Vector3 p2;
    private float startTime;
    private Rigidbody bodyToMove;

	private void Awake ()
	{
        Started = false;
	}

    public void Activate()
    {
        Started = true;

        var plat = GetComponentInChildren<Platform>();
        if(plat != null)
        {
            bodyToMove = plat.GetComponent<Rigidbody>();
        }
        else
        {
            bodyToMove = GetComponent<Rigidbody>();
        }
        startTime = Time.time;
        // p1 and p2 are taken once, so the path is anchored where the body stood at activation.
        p1 = bodyToMove.transform.position;
        p2 = p1 + moveDelta;
    }

    private void FixedUpdate()
    {
        if(bodyToMove == null)
        {
            return;
        }

        if(Started == false)
        {
            return;
        }

        if (moveDuration > 0)
        {
            var time = Time.time - startTime;
            // PingPong makes progress rise from 0 to 1 and then fall back; with moveDuration 2 at
            // time 3, PingPong gives 1, so progress is 0.5 on the return leg.
            var progress = Mathf.PingPong(time, moveDuration) / moveDuration;
            var pos = Vector3.Lerp(p1, p2, moveCurve.Evaluate(progress));
            bodyToMove.MovePosition(pos);
        }

        if(rotationSpeed > 0)
        {
            var rot = bodyToMove.rotation;
            // The body turns rotationSpeed degrees per second around Y, composed onto its current
            // rotation each physics step.
            var rotDelta = Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0);
            bodyToMove.MoveRotation(rot * rotDelta);
        }
    }
}
