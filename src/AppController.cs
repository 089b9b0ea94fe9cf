/*
 * Connects the core game to saved data, the leaderboard, achievements, skins and purchases. Awake
 * registers this object as the purchase delegate and subscribes to section-end, game-over and
 * achievement-done events. Start applies the saved skins and the ambiance for the player's level,
 * then calls Quit to prepare the core game. Player level, best score and currency are counts in
 * the saved inventory. Most changes are saved and then announced through UnityEvents that other
 * components, such as the analytics and achievements controllers, listen to.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Achievements;
using System.Collections.Generic;

public class AppController : MonoBehaviour, IPurchaseDelegate
{
	public CoreController coreGame;
	public SavedDataController savedDataController;
	public SocialController socialController;
	public CTAchievementsController achievementsController;
	public MetaDef metaDef;

	#region Events

	// General

	[HideInInspector] public UnityEvent onGameExited;
	[HideInInspector] public UnityEvent onGameResult;
	[HideInInspector] public UnityEvent onCurrenciesChanged;
	[HideInInspector] public UnityEvent onLevelChanged;
	[HideInInspector] public UnityEvent onLevelCleared;
	[HideInInspector] public UnityEvent onBestScoreChanged;

	// Shop

	[HideInInspector] public UnityEvent onIapPurchase;
	[HideInInspector] public UnityEvent onSkinChanged;
	[HideInInspector] public UnityEvent onNewSkinsListChanged;

	// Premium

	[HideInInspector] public UnityEvent onIapStarted;
	[HideInInspector] public UnityEvent onIapSuccess;
	/// <summary>
	/// Raised after every IAP initialization result and every purchase completion or failure, and
	/// by DisablePremium.
	/// </summary>
	[HideInInspector] public UnityEvent onIapUpdated;

	#endregion

	#region Cohort

	/// <summary>
	/// PlayerPrefs key for the cohort string. SetPlayerCohort writes or deletes it, and ResetData
	/// clears it through DeleteAll before raising onCohortChanged.
	/// </summary>
	private const string PrefsCohort = "VoodooSauce_Cohort";

	public UnityEvent onCohortChanged;

	#endregion

	#region Events Param

	public class CanonSkinUnlockedEvent : UnityEvent<CanonSkinDef>
	{ }

	public class AmbianceSkinUnlockedEvent : UnityEvent<AmbianceSkinDef>
	{ }

	public class PurchaseFailedEvent : UnityEvent<PurchaseFailureReason>
	{ }

	[HideInInspector] public CanonSkinUnlockedEvent onNewCanonSkinUnlocked = new CanonSkinUnlockedEvent();
	[HideInInspector] public AmbianceSkinUnlockedEvent onNewAmbianceSkinUnlocked = new AmbianceSkinUnlockedEvent();

	/// <summary>
	/// Skins unlocked during this run, filled by OnAchievementDone and emptied by the Clear
	/// methods. They are not part of SavedData, so they are not kept between runs.
	/// </summary>
	private List<CanonSkinDef> newCanonsSkin = new List<CanonSkinDef>();
	private List<AmbianceSkinDef> newAmbiancesSkins = new List<AmbianceSkinDef>();

	[HideInInspector] public PurchaseFailedEvent onIapFailed = new PurchaseFailedEvent();

	#endregion

	/// <summary>
	/// Listeners added here, in Awake, are registered before those other components add in Start,
	/// so they run first. AnalyticsController's level-minus-one report depends on this order.
	/// </summary>
	public void Awake()
	{
		VoodooSauce.RegisterPurchaseDelegate(this);
		VoodooSauce.SetInterstitialAdsDisplayConditions(60, 60, 3);

		Application.targetFrameRate = 60;

		coreGame.onSectionEnded.AddListener(OnSectionEnded);
		coreGame.onGameOver.AddListener(OnGameOver);

		achievementsController.onAchievementDone.AddListener(OnAchievementDone);
	}

	private void OnIdleRewards(SavedDataTU arg0)
	{
		onCurrenciesChanged.Invoke();
	}

	public void Start()
	{
		InitCanonSkin();
		InitAmbianceSkin();

		UniqueInstance<AmbianceController>.Instance.UpdateAmbiance(GetPlayerLevel());

		// Quit also serves as the initial setup: it selects the level for the saved player level,
		// raises onGameExited and warms up the core game.
		Quit();
	}

	public void Restart()
	{
		// The level index is read again from saved data, so a level gained by finishing the last
		// section is the one played next.
		coreGame.SetCurrentLevelIdx(GetPlayerLevel());
		coreGame.Restart();
	}

	public void Quit()
	{
		// Unload all | maybe better to destroy
		coreGame.Quit();

		// Activate first scene of player's current level
		coreGame.SetCurrentLevelIdx(GetPlayerLevel());
		onGameExited.Invoke();
		coreGame.Warmup();
	}

	public void Go()
	{
		coreGame.Go();
	}

	/// <summary>
	/// Stores the score only when it beats the saved best, but reports every score to the default
	/// leaderboard. It does not save; both callers call SaveData right after. Example: with a best
	/// of 40, a score of 55 stores 55 and raises onBestScoreChanged, while a score of 30 changes
	/// nothing.
	/// </summary>
	private void OnScore()
	{
		if (coreGame.Score > GetBestScore())
		{
			savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, coreGame.Score);
			onBestScoreChanged.Invoke();
		}

		// Report to leaderboard
		socialController.ReportScoreToLeaderboard(coreGame.Score, LeaderboardAppId.DEFAULT);
	}

	/// <summary>
	/// Only the last section of a level counts as clearing it. onLevelCleared fires before the
	/// level count rises by one. Then the score is checked and the data saved. onLevelChanged fires
	/// last, so its listeners read the new level.
	/// </summary>
	private void OnSectionEnded()
	{
		if (coreGame.IsLastSection)
		{
			onLevelCleared.Invoke();

			// Add reward level up
			savedDataController.SavedData.inventory.AddReward(SavedDataTUType.LEVEL_IDX, 1);

			OnScore();

			savedDataController.SaveData();
			onLevelChanged.Invoke();
		}
	}

	/// <summary>
	/// A lost game still records the score and saves, but the level stays the same.
	/// </summary>
	private void OnGameOver()
	{
		OnScore();

		savedDataController.SaveData();
	}

	public int GetBestScore()
	{
		return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.BEST_SCORE_DEFAULT);
	}

	/// <summary>
	/// DeleteAll also removes the cohort and premium keys. After the saved data is reset, the
	/// currency and level events fire, then Quit rebuilds the game, and the cohort event fires
	/// last.
	/// </summary>
	public void ResetData()
	{
		PlayerPrefs.DeleteAll();

		savedDataController.ResetData();

		onCurrenciesChanged.Invoke();
		onLevelChanged.Invoke();
		Quit();

		onCohortChanged.Invoke();
	}

	public int GetPlayerLevel()
	{
		return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.LEVEL_IDX);
	}

	/// <summary>
	/// Raises the level the same way as clearing the last section, but with no onLevelCleared and
	/// no scoring, then rebuilds through Quit.
	/// </summary>
	public void DebugNextLevel()
	{
		savedDataController.SavedData.inventory.AddReward(SavedDataTUType.LEVEL_IDX, 1);
		savedDataController.SaveData();

		onLevelChanged.Invoke();

		Quit();
	}

	#region Skins

	/// <summary>
	/// Returns true if skin is null or has no achievement id, or if its achievement is done.
	/// </summary>
	public bool IsSkinUnlocked(SkinBase skin)
	{
		if (skin == null || string.IsNullOrEmpty(skin.unlockAchievementId))
			return true;

		var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);

		if (achDef == null)
		{
			Debug.LogErrorFormat("Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", skin.name, skin.unlockAchievementId);
			return false;
		}

		// With createIfMissing set to false, a skin whose achievement has no stored state yet
		// counts as locked.
		var achState = achievementsController.GetState(achDef, createIfMissing: false);

		if (achState == null)
			return false;

		return achievementsController.IsDone(achDef, achState);
	}

	/// <summary>
	/// Sets the progress and the counter of an achieved skin.
	/// </summary>
    public void GetSkinUnlockCompletionData(SkinBase skin, out int currentValue, out int targetValue)
	{
		// A skin without an achievement reports 1 of 1, which reads as complete; an undefined
		// achievement reports 0 of 0.
		if (string.IsNullOrEmpty(skin.unlockAchievementId))
		{
			currentValue = 1;
			targetValue = 1;
			return;
		}

		var achDef = achievementsController.GetAchievementDef(skin.unlockAchievementId);

		if (achDef == null)
		{
			Debug.LogErrorFormat("Skin {0} is linked to undefined achievement id {1}. Will never be unlocked.", skin.name, skin.unlockAchievementId);
			currentValue = 0;
			targetValue = 0;
			return;
		}

		var achState = achievementsController.GetState(achDef, createIfMissing: false);

		// The target comes from the definition even when no state exists, so progress reads as 0
		// of the target.
		targetValue = achDef.targetCount;

		if (achState == null)
		{
			currentValue = 0;
		}
		else
		{
			currentValue = achState.progress;
		}
	}

	public int GetTotalSkinsCount()
	{
		return metaDef.ambiancesSkins.Count + metaDef.canonSkins.Count;
	}

	public int GetUnlockedSkinsCount()
	{
		return metaDef.ambiancesSkins.Where(s => IsSkinUnlocked(s)).Count()
			 + metaDef.canonSkins.Where(s => IsSkinUnlocked(s)).Count();
	}

	/// <summary>
	/// Each list is checked for the first skin tied to the finished achievement. A canon skin and
	/// an ambiance skin can both match, and then onNewSkinsListChanged fires once for each match.
	/// </summary>
	private void OnAchievementDone(CTAchievementDef ach)
	{
		var unlockedCanon = metaDef.canonSkins.Find(s => s.unlockAchievementId == ach.id);
		if (unlockedCanon != null)
		{
			newCanonsSkin.Add(unlockedCanon);
			onNewCanonSkinUnlocked.Invoke(unlockedCanon);
			onNewSkinsListChanged.Invoke();
		}

		var unlockedAmbiance = metaDef.ambiancesSkins.Find(s => s.unlockAchievementId == ach.id);
		if (unlockedAmbiance != null)
		{
			newAmbiancesSkins.Add(unlockedAmbiance);
			onNewAmbianceSkinUnlocked.Invoke(unlockedAmbiance);
			onNewSkinsListChanged.Invoke();
		}
	}

	public bool IsNew(CanonSkinDef canSkin)
	{
		return newCanonsSkin.Contains(canSkin);
	}

	public bool IsNew(AmbianceSkinDef ambSkin)
	{
		return newAmbiancesSkins.Contains(ambSkin);
	}

	public bool HasNewCanonSkin()
	{
		return newCanonsSkin.Count > 0;
	}

	public void ClearNewCanonSkins()
	{
		newCanonsSkin.Clear();
		onNewSkinsListChanged.Invoke();
	}

	public bool HasNewAmbianceSkin()
	{
		return newAmbiancesSkins.Count > 0;
	}

	public void ClearNewAmbiancesSkins()
	{
		newAmbiancesSkins.Clear();
		onNewSkinsListChanged.Invoke();
	}

	/// <summary>
	/// When the saved name matches no canon skin, the first skin is used without a lock check and
	/// without saving. This requires canonSkins to be non-empty.
	/// </summary>
	public void InitCanonSkin()
	{
		var canSkin = metaDef.canonSkins.Find(s => s.name == savedDataController.SavedData.canonSkin);
		if (canSkin == null)
		{
			canSkin = metaDef.canonSkins[0];
		}
		UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(canSkin);
	}

	/// <summary>
	/// A locked skin is ignored without any event. Otherwise the skin is applied, its name is saved
	/// and onSkinChanged is raised.
	/// </summary>
	public void SetCanonSkin(CanonSkinDef def)
	{
		if (def == null)
		{
			Debug.LogError("Can not set null canon skin (and random canon skin not implemented)");
			return;
		}

		if (!IsSkinUnlocked(def))
		{
			return;
		}

		UniqueInstance<AmbianceController>.Instance.ForceCanonSkin(def);
		savedDataController.SavedData.canonSkin = def.name;
		savedDataController.SaveData();
		onSkinChanged.Invoke();
	}

	public bool IsCurrentCanonSkin(CanonSkinDef def)
	{
		return def.name == savedDataController.SavedData.canonSkin;
	}

	/// <summary>
	/// An empty or unknown saved name selects random mode, which SetRandomAmbiance saves as an
	/// empty name.
	/// </summary>
	public void InitAmbianceSkin()
	{
		var ambSkin = metaDef.ambiancesSkins.Find(s => s.name == savedDataController.SavedData.ambianceSkin);
		if (ambSkin == null)
		{
			SetRandomAmbiance();
		}
		else
		{
			UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(ambSkin);
		}
	}

	/// <summary>
	/// Null selects random mode here, not an error as in SetCanonSkin.
	/// </summary>
	public void SetAmbianceSkin(AmbianceSkinDef def)
	{
		if (def == null)
		{
			SetRandomAmbiance();
			return;
		}

		if (!IsSkinUnlocked(def))
		{
			return;
		}

		UniqueInstance<AmbianceController>.Instance.ForceAmbiancesSkin(def);
		savedDataController.SavedData.ambianceSkin = def.name;
		savedDataController.SaveData();
		onSkinChanged.Invoke();
	}

	/// <summary>
	/// The pool holds every ambiance of every unlocked ambiance skin. The empty saved name marks
	/// random mode, which IsCurrentAmbianceSkin(null) checks for.
	/// </summary>
	public void SetRandomAmbiance()
	{
		var pool = new List<AmbianceDef>();

		foreach (var s in metaDef.ambiancesSkins)
		{
			if (IsSkinUnlocked(s))
			{
				pool.AddRange(s.ambiancesList);
			}
		}

		UniqueInstance<AmbianceController>.Instance.ForceRandomAmbiancePool(pool);

		savedDataController.SavedData.ambianceSkin = string.Empty;
		savedDataController.SaveData();
		onSkinChanged.Invoke();
	}

	public bool IsCurrentAmbianceSkin(AmbianceSkinDef def)
	{
		if (def == null)
		{
			return string.IsNullOrEmpty(savedDataController.SavedData.ambianceSkin);
		}

		return def.name == savedDataController.SavedData.ambianceSkin;
	}

	#endregion

	#region Currencies Utility

	private void WinCurrencies(int count)
	{
		savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, count);
		savedDataController.SaveData();
		onCurrenciesChanged.Invoke();
	}

	public int GetCurrencies()
	{
		return savedDataController.SavedData.inventory.GetCount(SavedDataTUType.CURRENCY);
	}

	#endregion

	#region IAP

	public bool IapReady { get; private set; }

	/// <summary>
	/// For a player who is already premium, no purchase starts and no event fires.
	/// </summary>
	public void PurchasePremium()
	{
		if (!VoodooSauce.IsPremium())
		{
			onIapStarted.Invoke();
			VoodooSauce.Purchase(metaDef.premiumIapId);
		}
	}

	public void DisablePremium()
	{
		PlayerPrefs.DeleteKey("VoodooSauce.Premium");
		onIapUpdated.Invoke();
	}

	public void OnInitializeSuccess()
	{
		IapReady = true;
		onIapUpdated.Invoke();
	}

	public void OnInitializeFailure(InitializationFailureReason reason)
	{
		IapReady = false;
		onIapUpdated.Invoke();
	}

	/// <summary>
	/// Only the premium product hides the banner and enables premium, but any completed product
	/// still raises the success and update events.
	/// </summary>
	public void OnPurchaseComplete(string productId)
	{
		if (metaDef.premiumIapId == productId)
		{
			VoodooSauce.HideBanner();
			VoodooSauce.EnablePremium();
		}

		onIapSuccess.Invoke();
		onIapUpdated.Invoke();
	}

	public void RestorePurchases()
	{
		VoodooSauce.RestorePurchases();
	}

	public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase failure " + reason);

		onIapFailed.Invoke(reason);

		onIapUpdated.Invoke();
	}

	#endregion

	#region Debug

	public void Rich()
	{
		savedDataController.SavedData.inventory.AddReward(SavedDataTUType.CURRENCY, 100000);
		savedDataController.SaveData();
		onCurrenciesChanged.Invoke();
	}

	public void Poor()
	{
		savedDataController.SavedData.inventory.SetCount(SavedDataTUType.CURRENCY, 0);
		savedDataController.SaveData();
		onCurrenciesChanged.Invoke();
	}

	public void TestRewarded()
	{
		VoodooSauce.ShowRewardedVideo((success) =>
		{
			Debug.Log("Rewarded ad test result : " + success);

			if (success)
			{
				// This raises the best score by one in memory only: nothing is saved and
				// onBestScoreChanged is not raised.
				savedDataController.SavedData.inventory.SetCount(SavedDataTUType.BEST_SCORE_DEFAULT, GetBestScore() + 1);
			}
		});
	}

	/// <summary>
	/// A null cohort deletes the stored key instead of storing one. Either way, listeners are told
	/// and Quit rebuilds the game.
	/// </summary>
	public void SetPlayerCohort(string cohort)
	{
		if (cohort == null)
		{
			if (PlayerPrefs.HasKey(PrefsCohort))
				PlayerPrefs.DeleteKey(PrefsCohort);
		}
		else
		{
			PlayerPrefs.SetString(PrefsCohort, cohort);
		}

		onCohortChanged.Invoke();

		Quit();
	}

	public void UnlockAllAchievements()
	{
		achievementsController.UnlockAll();
	}

	#endregion
}
