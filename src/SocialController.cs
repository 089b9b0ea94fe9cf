/*
 * Wraps Unity's Social API. On Start it selects the Android or iOS configuration, or none on other
 * platforms, then authenticates. A finished authentication raises OnAuthChanged and requests
 * achievements; their arrival sets a flag and raises OnAchievementsLoaded. Leaderboard calls map
 * an app-level id to a platform id through the selected configuration, and achievement reports are
 * dropped until achievements have loaded.
 */
using OHM.UnityToolkit;

using UnityEngine.Events;
using UnityEngine;

using UnityEngine.SocialPlatforms;

public class SocialController : MonoBehaviour
{
    [SerializeField] private SocialPlatformConf androidConf;
    [SerializeField] private SocialPlatformConf iosConf;
    private SocialPlatformConf currentPlatformConf;
    private bool achievementsLoaded = false;

    public UnityEvent OnAuthChanged = new UnityEvent();
    public UnityEvent OnAchievementsLoaded = new UnityEvent();

    // --- GETTERS --- //

    public bool IsAuthenticated => Social.Active != null && Social.Active.localUser.authenticated;

    // --- INITIALISATION --- //

    void Start() // Mandatory, should not be inside AppController.InitLogic() unless we setup dependencies between apps.
    {
        Init();
    }

    private void Init()
    {
        achievementsLoaded = false;

        // On any other platform currentPlatformConf stays null, so every leaderboard lookup
        // returns null and HasLeaderboard is false.
        if (Application.platform == RuntimePlatform.Android)
        {
            currentPlatformConf = androidConf;
            InitPlayGames();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            currentPlatformConf = iosConf;
        }

        // The startup call ignores the result; listeners learn of it through OnAuthChanged
        // instead.
        Authenticate((bool success) => { });
    }

    // --- AUTHENTICATION --- //

    public void Authenticate(System.Action<bool> callback)
    {
        if (Social.Active != null)
        {
            // The caller's callback runs after the internal handler, so by then OnAuthChanged has
            // fired and achievements have been requested. With no active platform, the callback
            // gets false at once and no event fires.
            Social.Active.Authenticate(Social.localUser, (bool success) =>
            {
                AuthenticateCallback(success);
                callback(success);
            });
        }
        else
        {
            callback(false);
        }
    }

    private void AuthenticateCallback(bool success)
    {
        Debug.Log("Social auth result " + success);
        // This fires on failure as well as success, so listeners should read IsAuthenticated.
        OnAuthChanged.Invoke();
        Social.LoadAchievements(LoadAchievementsCallback);
    }

    public void Logout()
    {
    }

    private void LoadAchievementsCallback(IAchievement[] achievements)
    {
        achievementsLoaded = true;
        OnAchievementsLoaded.Invoke();
    }

    // --- LEADERBOARDS --- //

    public bool HasLeaderboard(LeaderboardAppId id)
    {
        var lbConf = GetLeaderboardConf(id);

        if (lbConf == null)
        {
            return false;
        }

        // A conf entry with an empty platform id counts as no leaderboard, even though the lookup
        // found it.
        return !string.IsNullOrEmpty(lbConf.plateformId);
    }

    private LeaderboardConf GetLeaderboardConf(LeaderboardAppId id)
    {
        if (currentPlatformConf == null)
        {
            return null;
        }

        // Find returns the first entry with a matching app id, so any later duplicates are never
        // used.
        var lbConf = currentPlatformConf.leaderboards.Find(lc => lc.appId == id);

        if (lbConf == null)
        {
            Debug.LogWarning("No leaderboard defined for id " + id + " in platform " + currentPlatformConf.name);
            return null;
        }

        return lbConf;
    }

    public void ShowLeaderboard(LeaderboardAppId leaderboardId)
    {
        var lbConf = GetLeaderboardConf(leaderboardId);
        if (lbConf == null || Social.Active == null)
        {
            Debug.LogWarning("ShowLeaderboard no conf, or no active social platform");
            return;
        }
        Social.ShowLeaderboardUI();
    }

    public void ShowAllLeaderboards()
    {
        Social.Active.ShowLeaderboardUI();
    }

    public void ReportScoreToLeaderboard(int score, LeaderboardAppId leaderboardId)
    {
        var lbConf = GetLeaderboardConf(leaderboardId);
        if (lbConf == null || Social.Active == null)
        {
            return;
        }
        // The score is sent under the platform id, not the app id, and the result is ignored.
        Social.Active.ReportScore(score, lbConf.plateformId, (bool res) =>
        {
        });
    }

    // --- ACHIEVEMENTS --- //

    public void ShowAchievements()
    {
        Social.Active.ShowAchievementsUI();
    }

    public void ReportAchievement(string achId, double progress)
    {
        if (Social.Active == null)
        {
            return;
        }

        // Progress reported before achievements finish loading is discarded, not queued.
        if (!achievementsLoaded)
        {
            return;
        }

        Social.Active.ReportProgress(achId, progress, (bool res) =>
        {
            if (!res)
            {
                Debug.LogWarningFormat("Failed to report achievement ({0}) progress ({1})", achId, progress);
            }
        });
    }

    private void InitPlayGames()
    {
    }
}
