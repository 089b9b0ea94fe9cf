/*
 * Groups the target groups of one level segment. Setup must run first to collect the groups and
 * pass the shared definition down; Warmup and Activate then fan out to every group, and IsEnded
 * reports completion from either a boss or the groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class Section : MonoBehaviour
{
    [SerializeField] public int ballCount;
    [SerializeField] public List<string> abCohortsOnly;
    [SerializeField] public float durationMax = -1;

    public Boss Boss { get; private set; }

    private TargetsGroup[] targetsGroup;

    private void Awake () 
    {
        Boss = null;
    }

    public void Setup(CoreDef coreDef)
    {
        // Passing true includes inactive children, so disabled groups are still set up and still
        // count toward completion.
        targetsGroup = GetComponentsInChildren<TargetsGroup>(true);
        foreach(var t in targetsGroup)
        {
            t.Setup(coreDef);
        }

        Boss = GetComponentInChildren<Boss>();
    }

    public void Warmup()
    {
        foreach(var t in targetsGroup)
        {
            t.Warmup();
        }
    }

    public void Activate()
    {
        foreach (var t in targetsGroup)
        {
            t.Activate();
        }
    }

    public bool IsEnded()
    {
        // When a boss exists, its defeat alone ends the section and the target groups are ignored.
        if(Boss != null)
        {
            return Boss.IsDefeated();
        }
        else
        {
            foreach (var t in targetsGroup)
            {
                if (!t.IsEnded())
                {
                    return false;
                }
            }

            return true;
        }
    }

    #region DEBUG

    [ContextMenu("TEST")]
    public void Test()
    {
        var core = FindObjectOfType<CoreController>();
        if(core != null)
        {
            core.TestSection(this);
        }
    }

    #endregion
}
