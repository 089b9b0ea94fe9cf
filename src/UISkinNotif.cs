/*
 * Pops up a notice when AppController reports a newly unlocked canon or ambiance skin. It shows
 * the skin thumbnail, turns on the matching title object and fires the animator's Show trigger.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISkinNotif : MonoBehaviour
{
    [SerializeField]
    AppController app;

    [Space]
    [SerializeField]
    GameObject canonTitle;

    [SerializeField]
    GameObject ambianceTitle;

    [SerializeField]
    Image thumb;

    [SerializeField]
    Animator animator;

    // Use this for initialization
    void Awake()
    {
        // Listeners are added in Awake and not removed here, so app must be assigned in the
        // inspector before this object wakes.
        app.onNewCanonSkinUnlocked.AddListener(onNewCanonUnlocked);
        app.onNewAmbianceSkinUnlocked.AddListener(onNewAmbianceUnlocked);
    }

    private void onNewAmbianceUnlocked(AmbianceSkinDef skin)
    {
        thumb.sprite = skin.thumbnail;
        // Exactly one of the two titles is left active, matching the kind of skin unlocked.
        canonTitle.SetActive(false);
        ambianceTitle.SetActive(true);
        animator.SetTrigger("Show");

    }

    private void onNewCanonUnlocked(CanonSkinDef skin)
    {
        thumb.sprite = skin.thumbnail;
        canonTitle.SetActive(true);
        ambianceTitle.SetActive(false);
        animator.SetTrigger("Show");
    }
}
