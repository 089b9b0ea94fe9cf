using UnityEngine;

/// <summary>
/// Marks the boss target of a section; the section ends when it is defeated.
/// </summary>
public class Boss : MonoBehaviour
{
    public HitTarget HitTarget { get; private set; }

    private void Awake()
    {
        HitTarget = GetComponent<HitTarget>();
    }

    public bool IsDefeated()
    {
        return HitTarget.Dead;
    }
}
