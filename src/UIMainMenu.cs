/*
 * Main menu showing the version, the one-based player level and the best score. Show also shows
 * cross-promo and banner, refreshes the no-ads and restore buttons (visible only when IAP is ready
 * and the player is not premium), the leaderboard button and the skins button's notification and
 * gauge. Start hooks IAP and skin-list updates so those buttons follow later changes.
 * settingsMenuOn mirrors the settings animator's "visible" flag.
 */
using OHM.UnityToolkit;
using UnityEngine;
using OHM.UnityToolkit.UI;
using UnityEngine.UI;
using OHM.UnityToolkit.Localization;
using Voodoo.Sauce.Internal;


public class UIMainMenu : UIMenu
{
    [SerializeField]
    TextWrapper version;

    [SerializeField]
    UIIncrementableCounter level;
    [SerializeField]
    UIIncrementableCounter bestScore;

    [SerializeField]
    GameObject noAds;
    [SerializeField]
    GameObject restorePurchase;

    [SerializeField]
    Toggle vibrationToggle;

	[SerializeField]
	Animator settingsMenuAnim;

	[SerializeField]
	GameObject leaderboardButton;

	[SerializeField]
	UISkinsSelection skinsSelection;

	[SerializeField]
	Image skinButtonGauge;
	[SerializeField]
	GameObject skinButtonNotif;

	public bool settingsMenuOn;

    public void Start()
    {
        // Listeners are added in Start, so updates raised before Start are not seen until the next
        // Show.
        appController.onIapUpdated.AddListener(UpdateIapButtons);
		appController.onNewSkinsListChanged.AddListener(UpdateSkinsButton);

        InitVibrate();

		ToggleMenu(false);
    }

    public override void Show()
    {
        base.Show();

        if (version != null)
        {
			version.text = VersionUtils.GetVersionData().GetVersionLongName();
        }
        
        bestScore.Init(appController.GetBestScore());

        level.Init(appController.GetPlayerLevel() + 1);

		// Both callbacks are passed as null.
		VoodooSauce.ShowCrossPromo(null, null);
		VoodooSauce.ShowBanner(null);

        UpdateIapButtons();

		leaderboardButton.gameObject.SetActive(appController.socialController.HasLeaderboard(LeaderboardAppId.DEFAULT));

		UpdateSkinsButton();
    }

	public override void Hide()
	{
		base.Hide();
		VoodooSauce.HideCrossPromo();
	}

    public void StartGame()
    {
        appController.Go();
    }

    public void Update()
    {
    }

	public void ShowLeaderboard()
	{
		appController.socialController.ShowLeaderboard (LeaderboardAppId.DEFAULT);
	}

    public void UpdateIapButtons()
    {
        noAds.SetActive ( appController.IapReady && VoodooSauce.IsPremium() == false);

        if (restorePurchase != null)
        {
            restorePurchase.SetActive ( appController.IapReady &&  VoodooSauce.IsPremium() == false);
        }
    }

	public void OpenSkins()
	{
		skinsSelection.Show ();
	}

	void UpdateSkinsButton()
	{
		skinButtonNotif.SetActive ( appController.HasNewAmbianceSkin() || appController.HasNewCanonSkin());
		// The float casts avoid integer division: 3 of 12 skins unlocked gives a fill of 0.25.
		skinButtonGauge.fillAmount = (float)appController.GetUnlockedSkinsCount() / (float)appController.GetTotalSkinsCount();
	}

    public void InitVibrate()
    {
        // The toggle starts from the saved vibration setting.
        vibrationToggle.isOn = UniqueInstance<AppSettings>.Instance.VibrationsEnabled;
    }

    public void ToggleVibrate(bool on)
    {
        UniqueInstance<AppSettings>.Instance.VibrationsEnabled = on;
    }

	public void ToggleMenu()
	{
		// Flips the stored state, so the flag and the animator stay in step.
		ToggleMenu (!settingsMenuOn);
	}

	public void ToggleMenu(bool on)
	{
		settingsMenuOn = on;
		settingsMenuAnim.SetBool ("visible", on);
	}

}
