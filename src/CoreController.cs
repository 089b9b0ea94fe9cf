/*
 * Runs the throwing game as a timed state machine. Warmup builds the first section, Go enters
 * SECTION_TRANSITION_IN, and Update moves on to STARTED, then to SECTION_TRANSITION_OUT when the
 * section ends, then to the next section or level. For each index, the section comes from the
 * level's forced list, or else is drawn from the boss, bonus or basic pool, skipping sections
 * already used in the level and sections restricted to other cohorts. Throw spends a ball and also
 * fires a banked extra ball if one is available; unused balls score a bonus and are carried over
 * as extra balls. When the balls run out, GAME_OVER follows after a delay, and Continue can resume
 * play once. Score changes, section start and end, level start and game over are announced through
 * UnityEvents, and all spawned objects live under one container that Cleanup empties.
 */
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Pooling;
using OHM.UnityToolkit.Vibration;
using UnityEngine.UI;
using UnityEngine.Events;

public class CoreController : MonoBehaviour
{
    #region Public types
    /// <summary>
    /// Listeners receive the points added, the transform that earned them (null for the
    /// end-of-section ball bonus) and whether the points count as bonus.
    /// </summary>
    public class ScoreEvent : UnityEvent<int, Transform, bool> { }

    public enum GameState
    {
        WARMUP,
        STARTED,
        SECTION_TRANSITION_OUT,
        SECTION_TRANSITION_IN,
        LEVEL_TRANSITION,
        GAME_OVER
    }
    #endregion

    #region Inspector fields
    [SerializeField] public CoreDef coreDef = null;

    [SerializeField] private Transform    instanceCont = null;
    [SerializeField] private Transform    throwOrigin  = null;
    [SerializeField] private float        delayPreSection;
    [SerializeField] private float        delayPostSection;
    [SerializeField] private float        delayPostSectionLast;

    [SerializeField] private Animator camAnimator = null;
    [SerializeField] private Animator canonAnimator = null;
    [SerializeField] private Transform canonRotation = null;
    [SerializeField] private GameObject canon = null;

    [SerializeField] private FX endSectionFx = null;
    [SerializeField] private FX endLevelFx  = null;
    [SerializeField] private FX shootFx     = null;
    [SerializeField] private Transform fxShootCont = null;

    [SerializeField] private GameObject   ballsInCrate     = null;
    [SerializeField] private GameObject[] ballList         = null;

    [SerializeField] private GameObject   extraBallsInCrate     = null;
    [SerializeField] private GameObject[] extraBallList         = null;

    [SerializeField] private FireMode fireMode = null;
    #endregion

    #region Events
    [HideInInspector] public ScoreEvent onScore = new ScoreEvent();

    [HideInInspector] public UnityEvent onGameStarted;
    [HideInInspector] public UnityEvent onGameContinued;

    [HideInInspector] public UnityEvent onSectionEnded;
    [HideInInspector] public UnityEvent onSectionStarted;
    [HideInInspector] public UnityEvent onLevelStarted;

    [HideInInspector] public UnityEvent onGameOver;

    [HideInInspector] public UnityEvent onThrowBall;
    [HideInInspector] public UnityEvent onThrowExtraBall;
    #endregion

    #region Misc private fields
    /// <summary>
    /// Prefab the current section was built from; ResetSection rebuilds from it and
    /// CreateCurrentSection records it to prevent repeats.
    /// </summary>
    private Section currentSectionPrefab;
    /// <summary>
    /// Time.time at which a transition state moves on; SectionStarted and SectionEnded set it and
    /// Update reads it.
    /// </summary>
    private float nextStateTime;
    
    private System.Random random;

    /// <summary>
    /// Unclamped level index: SetCurrentLevelIdx may load the last LevelDef for larger values, but
    /// score multipliers keep using levelIdx+1.
    /// </summary>
    private int levelIdx;
    /// <summary>
    /// Prefabs already used in the current level; cleared at section index 0 and excluded by
    /// DrawSection.
    /// </summary>
    private List<Section> levelPreviousSection = new List<Section>();
    private LevelDef currentLevelDef;
    #endregion

    #region Public fields
    public int        CurrentSectionIdx { get; private set; }

    public int GetLevelSectionCount()
    {
        return currentLevelDef.sectionCount;
    }

    public bool IsLastSection
    {
        get
        {
            return CurrentSectionIdx == GetLevelSectionCount()-1;
        }
    }

    public bool IsBonusSection
    {
        get
        {
            if (!coreDef.hasBonusSection)
                return false;
                
            return CurrentSectionIdx == GetLevelSectionCount()-1;
        }
    }

    /// <summary>
    /// Example: sectionCount 5 with a bonus section gives boss index 3 and bonus index 4; without
    /// one, the boss is index 4 and the bonus index is -1.
    /// </summary>
    public int BonusSectionIdx
    {
        get
        {
            return coreDef.hasBonusSection ? GetLevelSectionCount()-1 : -1;
        }
    }

    public bool IsBossSection
    {
        get
        {
            return CurrentSectionIdx == BossSectionIdx;
        }
    }

    public int BossSectionIdx
    {
        get
        {
            return coreDef.hasBonusSection ? GetLevelSectionCount() - 2 : GetLevelSectionCount() - 1;
        }
    }

    public int        MaxBallCount  { get { return (CurrentSection != null) ? CurrentSection.ballCount : 0; } }
    public int        RemainingBallCount { get; private set; }
    /// <summary>
    /// Banked balls, each fired alongside a main throw; filled from the leftover balls when the
    /// next section is created.
    /// </summary>
    public int        ExtraBallCount { get; private set; }
    
    /// <summary>
    /// Set when the last ball leaves; Update measures the game-over delay from it.
    /// </summary>
    public float      lastBallThrowTime { get; private set; }
    public float      sectionStartTime { get; private set; }

    public GameState  CurrentState { get; private set; }

    public int        Score  { get; private set; }
    public int        LastBonusScore  { get; private set; }

    public bool       ContinueUsed { get; private set; }

    public bool       NextIsExplosing { get; private set; }
    #endregion

    #region Public properties
    public Section    CurrentSection { get; private set; }
    #endregion

    #region Cheat
    public bool CheatInfiniteBalls { get; set; }
    #endregion

    #region Private methods
    private List<LevelDef> GetLevelList()
    {
        // The player's cohort picks the level list in use; any other cohort gets oldLevels.
        if ( VoodooSauce.GetPlayerCohort() == "Progressive_Leveling")
            return coreDef.newLevels;

        return coreDef.oldLevels;
    }
	#endregion

    #region Methods
    public void Awake()
    {
        random = new System.Random();
        CheatInfiniteBalls = false;
    }

    /// <summary>
    /// Returns to WARMUP at section 0 and destroys spawned objects, but keeps the score and ball
    /// counts; Warmup resets those.
    /// </summary>
    public void Quit()
    {
        CurrentState = GameState.WARMUP;
        CurrentSectionIdx = 0;
        CurrentSection = null;
        currentSectionPrefab = null;
        NextIsExplosing = false;

        Cleanup();
    }

    /// <summary>
    /// Indexes past the end reuse the last level, e.g. with 10 levels, idx 12 loads entry 9 while
    /// levelIdx stays 12.
    /// </summary>
    public void SetCurrentLevelIdx(int idx)
    {
        levelIdx = idx;
        var list = GetLevelList();

        if ( idx >= list.Count )
            currentLevelDef = list[list.Count-1];
        else
            currentLevelDef = list[idx];
    }

    private bool IsCanonVisible()
    {
        return true;
    }

    /// <summary>
    /// SetCurrentLevelIdx must run first, because building the section reads currentLevelDef. Quit
    /// runs before CreateCurrentSection so the index is 0 and the repeat history is cleared.
    /// </summary>
    public void Warmup()
    {
        canon.gameObject.SetActive( IsCanonVisible() );
        Quit();
        Score = 0;
        RemainingBallCount = 0;
        ExtraBallCount = 0;

        ContinueUsed = false;
        NextIsExplosing = false;

        CreateCurrentSection();
        onLevelStarted.Invoke();
    }

    /// <summary>
    /// Starts the pre-section delay; the section becomes playable when Update reaches
    /// nextStateTime.
    /// </summary>
    public void Go()
    {
        SectionStarted();
        onGameStarted.Invoke();
    }

    [ContextMenu("RESET LEVEL")]
    public void Restart()
    {
        Warmup();
        Go();
    }

    /// <summary>
    /// Zeroes the balls before CreateSection so the leftovers are not banked as extra balls; the
    /// same prefab is rebuilt without being added to the repeat history again.
    /// </summary>
    [ContextMenu("RESET SECTION")]
    public void ResetSection()
    {
        RemainingBallCount = 0;
        ExtraBallCount = 0;

        Cleanup();
        CreateSection( currentSectionPrefab );
        SectionStarted();
    }

    /// <summary>
    /// Works like ResetSection but with any prefab, which then also becomes the one ResetSection
    /// rebuilds.
    /// </summary>
    public void TestSection(Section section)
    {
        RemainingBallCount = 0;
        ExtraBallCount = 0;

        Cleanup();
        CreateSection( section );
        SectionStarted();
    }

    public void CreateCurrentSection()
    {
        if ( CurrentSectionIdx == 0 )
            levelPreviousSection.Clear();

        // A forced section at this index wins over the boss and bonus picks; boss is checked
        // before bonus, so without a bonus section the last index is the boss.
        if ( currentLevelDef.forcedSections.Count > CurrentSectionIdx )
        {
            Section forcedSection = currentLevelDef.forcedSections[ CurrentSectionIdx ];
            CreateSection( forcedSection );
        }
        else
        if ( IsBossSection )
            CreateBossSection();
        else
        if ( IsBonusSection )
            CreateBonusSection();
        else
            CreateBasicSection();

        levelPreviousSection.Add( currentSectionPrefab );
    }

    private Section DrawSection(List<SectionPoolElem> pool)
    {
        string cohort = VoodooSauce.GetPlayerCohort();
        // Filters a copy so the pool stored in the asset is left unchanged.
        var list = new List<SectionPoolElem>(pool);
        list.RemoveAll( (SectionPoolElem elem) => 
        {
            Section section = elem.element;
            if ( levelPreviousSection.Contains(section) )
                return true;

            // An empty abCohortsOnly list leaves the section open to every cohort.
            if ( section.abCohortsOnly.Count > 0 && !section.abCohortsOnly.Contains(cohort) )
                return true;

            return false;
        });
        // Draws from what remains using the controller's shared System.Random.
        return RandomPoolUtils.DrawElementFromPool<SectionPoolElem, Section>(random, list);
    }

    public void CreateBasicSection()
    {
        Section prefab = DrawSection(coreDef.basicSections);
        CreateSection( prefab );
    }

    public void CreateBossSection()
    {
        Section prefab = DrawSection(coreDef.bossSections);
        CreateSection( prefab );
    }

    public void CreateBonusSection()
    {
        Section prefab = DrawSection(coreDef.bonusSections);
        CreateSection( prefab );
    }

    public void CreateSection(Section prefab)
    {
        currentSectionPrefab = prefab;
        // Leftover balls from the previous section become extra balls before the count is
        // replaced, e.g. 2 left plus 1 banked gives 3 extra balls.
        ExtraBallCount += RemainingBallCount;
        CurrentSection = PoolsManager.InstantiatePrefab<Section>(prefab, instanceCont);
        CurrentSection.name = prefab.name;
        CurrentSection.gameObject.SetActive( true );

        CurrentSection.Setup( coreDef );
        CurrentSection.Warmup();

        RemainingBallCount = CurrentSection.ballCount;

        HitTarget[] targetHits = CurrentSection.GetComponentsInChildren<HitTarget>();

        for (int i = 0; i < targetHits.Length; i++)
        {
            // Copying into target gives each listener its own target instead of sharing the loop
            // index; each death adds targetScore.
            var target = targetHits[i];
            target.onDeath.AddListener( () => OnTargetDeath(target) );
        }

        TrySpawnBombPickup();
        
    }

    private void TrySpawnBombPickup()
    {
        // The listed cohorts replace the default chance with a fixed value.
        float chance = coreDef.bombBallSpawnChanceDefault;
        if ( VoodooSauce.GetPlayerCohort() == "FireballChance_0" )
            chance = 0f;
        else
        if ( VoodooSauce.GetPlayerCohort() == "FireballChance_20" )
            chance = 0.2f;
        else
        if ( VoodooSauce.GetPlayerCohort() == "FireballChance_60" )
            chance = 0.6f;
        else
        if ( VoodooSauce.GetPlayerCohort() == "FireballChance_100_Boss" )
        {
            // For this cohort the pickup spawns only in the boss section.
            if ( IsBossSection )
                chance = 1f;
            else
                chance = 0f;
        }

        // NextDouble returns a value in [0, 1), so a chance of 0 never spawns the pickup and a
        // chance of 1 always does.
        if ( random.NextDouble() < chance )
        {
            var bombPickup = PoolsManager.InstantiatePrefab<BombBallPickup>( coreDef.bombBallPickup, instanceCont );
            bombPickup.gameObject.SetActive(true);
            // Picking it up arms the next throw as explosive and scores bonus points.
            bombPickup.onPickup.AddListener( () => OnPickupBomb(bombPickup) );
        }
    }

    private void IncScore(int inc, Transform obj, bool bonus)
    {
        Score += inc;
        onScore.Invoke(inc, obj, bonus);
    }

    private void OnTargetDeath(HitTarget target)
    {
        IncScore( coreDef.targetScore, target.transform, false );
    }

    

    public void Cleanup()
    {
        // Destroys every child of the instance container, such as the section, thrown balls and
        // pickups; Unity applies Destroy at the end of the frame, so the loop is not disturbed.
        foreach( Transform t in instanceCont)
            Destroy( t.gameObject );
    }

    private void OnPickupBomb(BombBallPickup pickup)
    {
        NextIsExplosing = true;
        // Example: pickupScoreBase 1, pickupScoreLevelMul 1 and levelIdx 0 give 1 + 1*1 = 2
        // points.
        int inc = coreDef.pickupScoreBase + coreDef.pickupScoreLevelMul * (levelIdx+1);
        IncScore(inc, pickup.transform, true);
    }

    public void SectionEnded()
    {
        VibrationManager.Vibrate( VibrationManager.VibrationType.LIGHT );
        CurrentState = GameState.SECTION_TRANSITION_OUT;
        // The last section of a level waits delayPostLevel instead of delayPostSection before
        // Update calls StartNextSection.
        float delay = IsLastSection ? coreDef.delayPostLevel : coreDef.delayPostSection;
        nextStateTime = Time.time + delay;

        if ( RemainingBallCount > 0 )
        {
            // Unused balls pay out, e.g. 3 balls with extraBallScoreLevelMul 1 on levelIdx 1 give
            // 3*1*2 = 6; within a level, those balls are then banked as extra balls.
            LastBonusScore = RemainingBallCount * coreDef.extraBallScoreLevelMul * (levelIdx+1);
            IncScore( LastBonusScore, null, true );
        }
        else
        {
            LastBonusScore = 0;
        }

        onSectionEnded.Invoke();

        endSectionFx.PlayInstance(instanceCont, transform);
    }

    public void StartNextSection()
    {
        // Removes the ended section before the next one is built.
        Cleanup();

        if (IsLastSection)
        {
            // After the last section, moves to the next level and resets score, balls and the
            // continue so the new level starts from zero.
            SetCurrentLevelIdx(levelIdx+1);

            CurrentSectionIdx = 0;
            RemainingBallCount = 0;
            ExtraBallCount = 0;
            Score = 0;
            ContinueUsed = false;
            onLevelStarted.Invoke();
        }
        else
        {
            CurrentSectionIdx++;
        }
        
        StartCurrentSection();        
    }

    private void StartCurrentSection()
    {
        CreateCurrentSection();
        SectionStarted();
    }

    private void SectionStarted()
    {
        // Every section, including the first, spends delayPreSection in SECTION_TRANSITION_IN
        // before Update calls ActivateSection.
        CurrentState = GameState.SECTION_TRANSITION_IN;
        nextStateTime = Time.time + coreDef.delayPreSection;
        onSectionStarted.Invoke();
    }

    public void ActivateSection()
    {
        // Only STARTED accepts throws; sectionStartTime anchors the durationMax timeout checked in
        // Update.
        CurrentState = GameState.STARTED;
        CurrentSection.Activate();

        sectionStartTime = Time.time;
    }

    public void Throw(Vector3 dir)
    {
        if ( CurrentState != GameState.STARTED )
            return;

        // A negative section ballCount allows throwing without limit, and Update's out-of-balls
        // game over skips such sections.
        if ( RemainingBallCount > 0 || CurrentSection.ballCount < 0 )
        {
            // The aim is offset by ballDeltaRot; the extra ball is offset again from this adjusted
            // direction.
            Quaternion rot = Quaternion.Euler( coreDef.ballDeltaRot );
            Vector3 adjustedDir = rot * dir;
            ThrowBall( adjustedDir, false, NextIsExplosing );

            onThrowBall.Invoke();
            if ( !CheatInfiniteBalls )
                RemainingBallCount--;

            // Reaching zero starts the lastBallDelay countdown to game over in Update.
            if ( RemainingBallCount <= 0 )
                lastBallThrowTime = Time.time;

            // One banked ball fires alongside each main throw while any remain.
            if ( ExtraBallCount > 0 )
            {
                ExtraBallCount--;
                Quaternion extraRot = Quaternion.Euler( coreDef.extraBallDeltaRot );
                ThrowBall( extraRot * adjustedDir, true, NextIsExplosing );
                onThrowExtraBall.Invoke();
            }

            canonAnimator.SetTrigger("Shoot");
            canonRotation.rotation = Quaternion.LookRotation(adjustedDir, Vector3.up);

            if (IsCanonVisible() )
                FX.TryPlayInstance(shootFx, fxShootCont, instanceCont);

            // Explosive mode lasts one throw and applies to both the main ball and the extra ball.
            if ( NextIsExplosing )
                NextIsExplosing = false;
        }
    }

    private void ThrowBall(Vector3 dir, bool extra, bool explosing)
    {
        ThrowedObject obj = PoolsManager.InstantiatePrefab( coreDef.throwedObjPrefab, instanceCont );
        obj.transform.position = throwOrigin.position;
        obj.Setup(extra, explosing);
        obj.gameObject.SetActive(true);

        // The direction is normalized, so launch speed equals throwSpeed whatever the input
        // length.
        Vector3 velocity = dir.normalized * coreDef.throwSpeed;
        obj.Throw(velocity);
    }

    public void Update()
    {
        if (CurrentState == GameState.STARTED )
        {
            if ( CurrentSection != null && CurrentSection.IsEnded())
            {
                // SectionEnded leaves STARTED, so the checks below skip the rest of this frame.
                SectionEnded();
            }
            // The section can still end during lastBallDelay after the last throw; the game ends
            // only if that delay elapses first.
            if ( CurrentState == GameState.STARTED && RemainingBallCount <= 0 && CurrentSection.ballCount > 0 )
            {
                float delay = Time.time - lastBallThrowTime;
                if ( delay > coreDef.lastBallDelay )
                {
                    CurrentState = GameState.GAME_OVER;
                    onGameOver.Invoke();
                }
            }

            // Sections with durationMax above 0 end on time, even with balls left.
            if ( CurrentState == GameState.STARTED && CurrentSection.durationMax > 0f )
            {
                float duration = Time.time - sectionStartTime;
                if ( duration > CurrentSection.durationMax )
                {
                    SectionEnded();
                }
            }
        }
        else
        if ( CurrentState == GameState.SECTION_TRANSITION_IN )
        {
            if ( Time.time >= nextStateTime )
            {
                ActivateSection();
            }
        }
        else
        if ( CurrentState == GameState.SECTION_TRANSITION_OUT )
        {
            if ( Time.time >= nextStateTime )
            {
                StartNextSection();
            }
        }

        // The visuals below are refreshed every frame from the counts, whatever the state.
        camAnimator.SetBool("Warmup", CurrentState == GameState.WARMUP);

        ballsInCrate.SetActive( RemainingBallCount > 0 );
        extraBallsInCrate.SetActive( ExtraBallCount > 0 );

        fireMode.SetOn( NextIsExplosing );

        for (int i = 0; i < ballList.Length; i++)
        {
            // Ball icon i shows while more than i balls remain, e.g. 3 balls light icons 0 to 2.
            ballList[i].SetActive( RemainingBallCount > i );
        }

        for (int i = 0; i < extraBallList.Length; i++)
        {
            extraBallList[i].SetActive( ExtraBallCount > i );
        }
    }

    public bool CanContinue()
    {
        return CurrentState == GameState.GAME_OVER && !ContinueUsed;
    }
    
    /// <summary>
    /// Adds continueBallCount and resumes STARTED; ContinueUsed keeps CanContinue false until
    /// Warmup or the next level resets it.
    /// </summary>
    public void Continue()
    {
        RemainingBallCount += coreDef.continueBallCount;
        CurrentState = GameState.STARTED;
        onGameContinued.Invoke();

        ContinueUsed = true;
    }

    public void TestNextExploding()
    {
        NextIsExplosing = true;
    }
    #endregion
}
