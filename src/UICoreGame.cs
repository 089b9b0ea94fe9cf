/*
 * Drives the in-game HUD from the core game's state and events. Setup hooks game start, section
 * start and end, scoring and level cleared, and those events rebuild or refresh one pip per level
 * section. Update polls the core game every frame and pushes ball counts, score, player level,
 * section timer, boss health and the last-ball mask into the widgets. Short-lived popups (level
 * start, boss, bonus stage, nice message, score feedback, level cleared) are pooled instances
 * under spawnContainer, and Show releases them all before rebuilding the pips.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.UI;
using UnityEngine.UI;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit;
using UnityEngine.Serialization;

public class UICoreGame : UIMenu
{
	#region Inspector

	[SerializeField]
	UIIncrementableCounter maxBallCount;
	[SerializeField]
	UIIncrementableCounter ballCount;
	[SerializeField]
	UIIncrementableCounter extraBallCount;
	[SerializeField]
	GameObject unlimitedBalls;
	[SerializeField]
	UIIncrementableCounter score;
	[SerializeField]
	Animator ballCountAnimator;
	[SerializeField]
	UIIncrementableCounter playerLevel;
    [SerializeField]
    UIIncrementableCounter playerLevelNext;
    [SerializeField]
	UIIncrementableGauge bossHP; // this is a gauge displaying the progression 1->0 of the boss' remaining hp
    [SerializeField]
    RectTransform spawnContainer;
	[SerializeField]
	RectTransform sectionCont; // container for the section slot pips
	[SerializeField]
	UISectionSlot sectionSlotPrefab;
	[SerializeField]
	UISectionSlot bossSectionSlotPrefab;
	[FormerlySerializedAs("surprizeStageSectionSlotPrefab")]
	[SerializeField]
	UISectionSlot bonusSectionSlotPrefab;
	[SerializeField]
	UILevelCleared levelClearedPrefab;
	[SerializeField]
	GameObject outOfBallsLbl;
	[SerializeField]
	Transform bossPrefab;
    [SerializeField]
    Transform bonusStagePrefab; // "YOU'RE IN THE BONUS STAGE" message prefab

    [SerializeField]
	String [] niceMessages; // "IMPRESSIVE" and other nice messages to spawn after the end of a section
	[SerializeField]
	Transform nicePrefab;
	[SerializeField]
	Transform levelStartPrefab;
	[SerializeField]
	Transform scorePrefab; // prefab for score feeback
	[SerializeField]
	float poppingScoreDelta; // distance (in UI size) of the popping star from the disc's position
	#endregion

	[SerializeField]
	TextWrapper sectionTimer; // displays a timer for time based sections

	[Header("End game mask")]
	[SerializeField]
	TextWrapper endGameTimer;
	[SerializeField]
	RectTransform endGameMask; // icons of the flashlight/mask displayed at the last ball and section of a level, typically mandatory
	[SerializeField]
	float endGameMaskFullSize;
	[SerializeField]
	Image maskImage;
	[SerializeField]
	Color maskEndColor;
	[SerializeField]
	Color maskStartColor;


	/// <summary>
	/// One slot per level section, in section order, so list index i is section i; null until
	/// CreateSections first runs, which RefreshSlots checks for.
	/// </summary>
	List<UISectionSlot> sectionSlots;

	bool init = false;

	/// <summary>
	/// Runs from UIMenu.Setup after appController is assigned, so the core game and its events can
	/// be reached here; counters are reset to 0 before Update starts feeding targets.
	/// </summary>
	public override void OnSetup()
	{
		maxBallCount.Init (0);
		ballCount.Init (0);
		score.Init (0);

		appController.coreGame.onGameStarted.AddListener (OnGameStart);
		appController.coreGame.onSectionEnded.AddListener (OnSectionEnded);
		appController.coreGame.onSectionStarted.AddListener (OnSectionStarted);
		appController.coreGame.onScore.AddListener (OnScore);
		appController.onLevelCleared.AddListener (OnLevelCleared);
	}

	void OnGameStart() 
	{
		// Create section slots
		CreateSections ();

		//Refresh pips and lights
		RefreshSlots();
	}

	void CreateSections()
	{
		// Clears every existing pip under sectionCont before the list is rebuilt for the current
		// level's section count.
		foreach (Transform t in sectionCont)
			Destroy (t.gameObject);

		// Create section slots
		sectionSlots = new List<UISectionSlot> ();
		int sectionCount = appController.coreGame.GetLevelSectionCount();
		
		for (int i = 0; i < sectionCount; ++i)
		{
			bool isBoss = (i == appController.coreGame.BossSectionIdx);
			bool isBonus = (i == appController.coreGame.BonusSectionIdx);
			
			// Bonus wins over boss: if one index equals both BonusSectionIdx and BossSectionIdx,
			// the bonus prefab is used.
			var prefab = isBonus ? bonusSectionSlotPrefab : isBoss ? bossSectionSlotPrefab : sectionSlotPrefab;
			
			var go = PoolsManager.InstantiatePrefab<UISectionSlot> (prefab, sectionCont);
			go.gameObject.SetActive (true);
			
			sectionSlots.Add (go);
		}
	}

	void RefreshSlots()
	{
		// display a "checked" visual in the pips above that matches the number of remaining sections
		if ( sectionSlots == null )
			return;

		for (int i = 0; i < sectionSlots.Count; ++i) 
		{
			var sectionSlot = sectionSlots [i];
			// Each slot decides its own look from its index compared with the current section
			// index.
			sectionSlot.Refresh (i, appController.coreGame.CurrentSectionIdx);
		}
	}

	void OnSectionStarted()
	{
		/// called at the start of a section, might BE the first one of a level
		// animate the frog towards centered position
		ballCountAnimator.SetTrigger ("StartSession");

		// Boss and bonus popups are spawned before the level-start popup when the first section is
		// also special.
		if (appController.coreGame.IsBossSection) 
			SpawnBoss ();

		if (appController.coreGame.IsBonusSection)
			SpawnBonusStage();

		// Index 0 marks a new level, so the level-start popup is spawned and the pips are rebuilt
		// for the new section count; later sections only refresh the existing pips.
		if (appController.coreGame.CurrentSectionIdx == 0) 
		{
			// Create new level
			SpawnNewLevel ();

			// Create new section slots
			CreateSections();
		}
		else
		{
			RefreshSlots()	;
		}
	}

	void OnSectionEnded()
	{
		RefreshSlots();

		// The pips are refreshed before the nice message is spawned.
		SpawnNiceMessage ();
	}
		

	/// <summary>
	/// Polls state every frame instead of using events, so values follow any change made through
	/// the core game without extra wiring.
	/// </summary>
	public void Update()
	{
        // The extra-ball counter is hidden at 0 but still receives its target.
        extraBallCount.gameObject.SetActive(appController.coreGame.ExtraBallCount > 0);
		extraBallCount.SetTargetValue(appController.coreGame.ExtraBallCount);

        maxBallCount.SetTargetValue(appController.coreGame.MaxBallCount);
		ballCount.SetTargetValue(appController.coreGame.RemainingBallCount);
	    // Stored levels are zero-based and shown one-based: stored level 4 shows 5 now and 6 as
	    // next.
	    playerLevel.SetTargetValue(appController.GetPlayerLevel() + 1);
        playerLevelNext.SetTargetValue(appController.GetPlayerLevel() + 2);
		score.SetTargetValue(appController.coreGame.Score);

		// Locked only in sections that count balls (ballCount > 0) once none remain; a negative
		// ballCount means unlimited balls (see the unlimitedBalls line), so it never locks.
		bool lockLastBallUI = appController.coreGame.RemainingBallCount <= 0 && appController.coreGame.CurrentSection.ballCount > 0;
		bool gameIsStarted = appController.coreGame.CurrentState == CoreController.GameState.STARTED;
		
		endGameTimer.gameObject.SetActive(lockLastBallUI && gameIsStarted);
		endGameMask.gameObject.SetActive(lockLastBallUI && gameIsStarted);

		// The ball counter is hidden in sections without a positive ball count and during the
		// lock, where the out-of-balls label takes its place.
		ballCount.gameObject.SetActive(appController.coreGame.CurrentSection.ballCount > 0 && !lockLastBallUI);
		
		// Unlike the timer and mask, this label does not also require the STARTED state.
		outOfBallsLbl.gameObject.SetActive(lockLastBallUI);
		unlimitedBalls.SetActive(appController.coreGame.CurrentSection.ballCount < 0);

		if (lockLastBallUI && gameIsStarted)
		{
			// With lastBallDelay 3 and a throw 1.2s ago, the timer shows 1.8s and t is 0.6.
			float elapsedLockTime = Time.time - appController.coreGame.lastBallThrowTime;
			float remainingTimer = appController.coreGame.coreDef.lastBallDelay - elapsedLockTime;

			endGameTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, remainingTimer));
			
			// t runs from 1 at the last throw down to 0 once lastBallDelay has passed; with
			// endGameMaskFullSize 500 and t 0.6 the mask is 300 wide, and the colour starts at
			// maskEndColor (t = 1) and moves toward maskStartColor.
			float t = Mathf.Clamp01 (remainingTimer / appController.coreGame.coreDef.lastBallDelay);

			float newMaskSize = t*endGameMaskFullSize;
			endGameMask.sizeDelta = new Vector2(newMaskSize, newMaskSize);
			maskImage.color = Color.Lerp(maskStartColor, maskEndColor, t);
		}


		// Negative counts are sent to the animator as 0.
		ballCountAnimator.SetInteger ("count", Mathf.Max(0, appController.coreGame.RemainingBallCount));



		// Sections with durationMax at or below 0 have no timer.
		bool hasDuration = appController.coreGame.CurrentSection.durationMax > 0;
		sectionTimer.gameObject.SetActive(hasDuration);
		if ( hasDuration)
		{
			// The clamp keeps the value within [0, durationMax]: with durationMax 20 and a start
			// 25s ago it shows 0.0s.
			float remainingTimer = Mathf.Clamp(appController.coreGame.CurrentSection.durationMax - (Time.time - appController.coreGame.sectionStartTime), 0, appController.coreGame.CurrentSection.durationMax);
			sectionTimer.text = string.Format("{0:0.0}s", Mathf.Max(0, remainingTimer));
		}

		bool isBoss = appController.coreGame.CurrentSection.Boss != null;
		bossHP.gameObject.SetActive (isBoss);
		if ( isBoss )
		{
			// The float casts avoid integer division: 3 remaining of 10 hits gives 0.3, where int
			// division would give 0.
			bossHP.SetTargetValue( (float)appController.coreGame.CurrentSection.Boss.HitTarget.RemainingHitCount / (float)appController.coreGame.CurrentSection.Boss.HitTarget.hitCount, 0 );
		}
	}

	void OnScore(int score, Transform transform, bool bonus)
	{
		// Score popups appear only for players in the "Popping_Score" cohort; everyone else
		// returns here.
		if (VoodooSauce.GetPlayerCohort() != "Popping_Score")
		{
			return;
		}

		var go = PoolsManager.InstantiatePrefab<Transform>(scorePrefab, spawnContainer);

		UIIncrementableCounter feedbackCounter = go.GetComponentInChildren<UIIncrementableCounter>();
		if (feedbackCounter != null)
		{
			feedbackCounter.Init(score);
		}

		RectTransform feedbackGoRectTransf = go.GetComponent<RectTransform>();

		// With no world transform, the popup keeps whatever position the pooled instance already
		// has.
		if (transform != null)
			UIUtils.AlignToWorldObject(transform, feedbackGoRectTransf);

		// The aligned x is scaled by poppingScoreDelta and y and z are zeroed, so x 100 with a
		// delta of 0.5 ends at (50, 0, 0).
		feedbackGoRectTransf.localPosition = new Vector3(feedbackGoRectTransf.localPosition.x * poppingScoreDelta, 0, 0);

		go.gameObject.SetActive(true);

		Animator animator = go.GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetBool("Bonus", bonus);
		}

	}

	/// <summary>
	/// Releases all pooled popups, then rebuilds and refreshes the pips for the current level.
	/// </summary>
	public override void Show ()
	{
		base.Show ();

		Clear ();
		CreateSections ();
		RefreshSlots ();
	}

	void Clear()
	{
		if (spawnContainer == null)
			return;

		PoolsManager.ReleaseAllPooledChildren (spawnContainer);
	}

	void OnLevelCleared()
	{
		SpawnLevelCleared ();
	}

	void SpawnLevelCleared()
	{
		var levelCleared = PoolsManager.InstantiatePrefab<UILevelCleared>(levelClearedPrefab, spawnContainer);
		levelCleared.gameObject.SetActive (true);

		// Passes the one-based level to the popup.
		levelCleared.Setup (appController.GetPlayerLevel() + 1, appController.coreGame.Score);
	}

	void SpawnBoss()
	{
		var boss = PoolsManager.InstantiatePrefab<Transform>(bossPrefab, spawnContainer);
		boss.gameObject.SetActive (true);
	}

    void SpawnBonusStage()
    {
        var ministage = PoolsManager.InstantiatePrefab<Transform>(bonusStagePrefab, spawnContainer);
        ministage.gameObject.SetActive(true);
    }

    void SpawnNiceMessage()
	{
		// No message is spawned once the balls are used up.
		if (appController.coreGame.RemainingBallCount <= 0)
			return;

		var nice = PoolsManager.InstantiatePrefab<Transform>(nicePrefab, spawnContainer);
		TextWrapper tw = nice.GetComponentInChildren<TextWrapper>();
        if (tw != null)
        {
			// The message index is the remaining ball count, capped to the last entry: with 5
			// messages and 7 balls left it uses index 4; index 0 is never picked because the guard
			// above needs at least one ball.
			int idx = appController.coreGame.RemainingBallCount;

			if (idx >= niceMessages.Length)
				idx = niceMessages.Length-1;

            tw.text = UniqueInstance<LocalizationManager>.Instance.Localize(niceMessages[idx]);
        }

		UIIncrementableCounter bonusScoreUI = nice.GetComponentInChildren<UIIncrementableCounter>();
		if ( bonusScoreUI )
		{
			// The bonus score is shown only when positive; otherwise its counter is hidden.
			if ( appController.coreGame.LastBonusScore > 0 )
				bonusScoreUI.Init( appController.coreGame.LastBonusScore );
			else
				bonusScoreUI.gameObject.SetActive(false);
		}

		nice.gameObject.SetActive(true);
	}

    void SpawnNewLevel()
    {
		var levelStart = PoolsManager.InstantiatePrefab<Transform>(levelStartPrefab, spawnContainer);

		UIIncrementableCounter levelCounter = levelStart.GetComponentInChildren<UIIncrementableCounter>();
		if (levelCounter != null)
		{
			// +1 on the literal displayed
			levelCounter.SetTargetValue(appController.GetPlayerLevel() + 1);
		}

        levelStart.gameObject.SetActive(true);
    }

	void OnEnd()
	{
		Hide ();
	}


}
