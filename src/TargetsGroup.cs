/*
 * Holds a set of hit targets. Setup gathers them and hands down the shared definition, Activate
 * starts the moving platforms above the group and then every target, and IsEnded is true once all
 * targets are dead. Separately, from Start the group slides up from 20 units below its placed
 * position over entryDuration seconds.
 */
using UnityEngine;

public class TargetsGroup : MonoBehaviour
{
    HitTarget[] targets;

    private Vector3 startPos;
    private Vector3 targetPos;

    float initTime = 0.0f;
    float entryDuration = 0.5f;

    private void Awake ()
	{
    }
	
    void Start()
    {
        // The scene position is the rest point; the group starts 20 units lower and Update lerps
        // it upward.
        targetPos = transform.position;
        startPos = targetPos;
        startPos.y -= 20; 
        initTime = Time.time;
        transform.position = startPos;
    }

    public void Setup(CoreDef coreDef)
    {
        entryDuration = coreDef.groupEntryDuration;
        targets = GetComponentsInChildren<HitTarget>();
        foreach(var t in targets)
        {
            t.Setup(coreDef);
        }
    }

    public void Warmup()
    {
    }

    public void Activate()
    {
        // GetComponentsInParent also checks this object itself and includes inactive ancestors.
        foreach(var plat in GetComponentsInParent<MovingPlatforme>(true))
        {
            plat.Activate();
        }

        foreach (var t in targets)
        {
            t.Activate();
        }
    }

    public bool IsEnded()
    {
        foreach (var t in targets)
        {
            if (!t.Dead)
            {
                return false;
            }
        }

        return true;
    }

    public void Update()
    {
        if(initTime >= 0.0f)
        {
            var delta = Time.time - initTime;
            if(delta < entryDuration)
            {
                // With entryDuration 0.5, at 0.25 seconds progress is 0.5, so the group is halfway
                // up.
                var progress = delta / entryDuration;
                transform.position = Vector3.Lerp(startPos, targetPos, progress);
            }
            else
            {
                transform.position = targetPos;
                // A negative initTime is the signal that stops the entry animation after the final
                // snap to targetPos.
                initTime = -1.0f;
            }
        }
    }
}
