using UnityEngine;

/// <summary>
/// A section pip: done, current or to come.
/// </summary>
public class UISectionSlot : MonoBehaviour
{
    [SerializeField] GameObject doneMark;
    [SerializeField] GameObject currentMark;

    public void Refresh(int index, int currentIndex)
    {
        doneMark.SetActive(index < currentIndex);
        currentMark.SetActive(index == currentIndex);
    }
}
