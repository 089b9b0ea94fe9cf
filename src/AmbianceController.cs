/*
 * Copies targetMatRef into one material per target height band when the instance wakes, and from
 * then on recolours those copies along with the shared scene materials, light, camera background,
 * sky and decoration prefabs whenever an ambiance is applied. The ambiance comes either from a
 * skin, picked by level, or from a random pool, drawn again when the level changes.
 * ForceAmbiancesSkin and ForceRandomAmbiancePool each clear the other source and re-apply at once.
 * An ambiance set through TryAmbiance stays on screen while level changes keep updating chosen
 * underneath it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using OHM.UnityToolkit;

/// <summary>
/// Owns the materials the scene's renderers share and colours them from the canon skin and the
/// ambiance of the current level.
/// </summary>
public class AmbianceController : UniqueInstance<AmbianceController>
{
    [Serializable]
    public class SpecialMaterial
    {
        public string   id;
        public Material material;
    }

    [SerializeField] private AppController app;

    [Header("Targets")]
    [SerializeField] private Material targetMatRef;
    [SerializeField] private int      targetMatsCount = 5;
    [SerializeField] private float    targetsGradientHeight = 5f;
    [SerializeField] private Material glassTargetsMat;

    [Header("Materials")]
    [SerializeField] private Material ballMat;
    [SerializeField] private Material extraBallMat;
    [SerializeField] private Material canonMat;
    [SerializeField] private Material wallMat;
    [SerializeField] private Material groundMat;
    [SerializeField] private Material horizonMat;
    [SerializeField] private Material skyMat;
    [SerializeField] private List<SpecialMaterial> specialMaterials;

    [Header("Scene")]
    [SerializeField] private Light     dirLight;
    [SerializeField] private Camera    cam;
    [SerializeField] private Transform prefabsCont;

    /// <summary>
    /// These are copies, so recolouring them leaves targetMatRef as it is. GetTargetMat and Apply
    /// index into this array, so they need AwakeInstance to have run first.
    /// </summary>
    private Material[]        targetMats;
    private AmbianceSkinDef   skin;
    private List<AmbianceDef> randomPool;
    private AmbianceDef       chosen;
    private AmbianceDef       tried;
    /// <summary>
    /// -1 means nothing has been drawn yet, so the first pool update for any non-negative level
    /// always draws.
    /// </summary>
    private int               drawnLevel = -1;
    private System.Random     random = new System.Random();

    public Material GlassTargetsMat => glassTargetsMat;
    public Material BallMat => ballMat;
    public Material ExtraBallMat => extraBallMat;
    public Material CanonMatRef => canonMat;
    public Material WallMat => wallMat;

    protected override void AwakeInstance()
    {
        targetMats = new Material[targetMatsCount];
        for (int i = 0; i < targetMatsCount; ++i)
            targetMats[i] = new Material(targetMatRef);

        app.onLevelChanged.AddListener(OnLevelChanged);
    }

    /// <summary>
    /// Targets share one material per height band; height 0 is the first band and
    /// targetsGradientHeight (or more) the last.
    /// </summary>
    public Material GetTargetMat(float height)
    {
        // With 5 materials and a height of 5, a height of 2 gives t = 0.4, then 0.4 × 4 = 1.6,
        // which rounds to index 2. Negative heights clamp to band 0. Math.Round sends midpoints to
        // the even index, so a product of 0.5 picks band 0.
        float t = Mathf.Clamp01(height / targetsGradientHeight);
        return targetMats[(int)Math.Round(t * (targetMats.Length - 1))];
    }

    public void ForceCanonSkin(CanonSkinDef def)
    {
        // These write to the shared materials, so every renderer using them changes at once. Apply
        // is not called here.
        canonMat.color = def.canonColor;
        canonMat.mainTexture = def.canonTexture;
        ballMat.color = def.ballsColor;
        ballMat.mainTexture = def.ballsTexture;
    }

    public void ForceAmbiancesSkin(AmbianceSkinDef skinDef)
    {
        skin = skinDef;
        randomPool = null;
        // Re-applies right away for the player's current level.
        OnLevelChanged();
    }

    public void ForceRandomAmbiancePool(List<AmbianceDef> pool)
    {
        randomPool = pool;
        skin = null;
        OnLevelChanged();
    }

    public void OnLevelChanged()
    {
        UpdateAmbiance(app.GetPlayerLevel());
    }

    /// <summary>
    /// A skin gives one ambiance per level in turn; the random pool draws a new one when the level
    /// changes (or when the current one is not in the pool).
    /// </summary>
    public void UpdateAmbiance(int level)
    {
        if (skin != null && skin.ambiancesList.Count > 0)
        {
            // Levels cycle through the list: level 7 with 3 ambiances picks index 1.
            chosen = skin.ambiancesList[level % skin.ambiancesList.Count];
        }
        else if (randomPool != null && randomPool.Count > 0)
        {
            // Reusing chosen on the same level keeps a replayed level's look. If chosen is not in
            // the pool, for example just after switching from a skin, a fresh draw is made.
            if (level != drawnLevel || !randomPool.Contains(chosen))
                chosen = randomPool[random.Next(randomPool.Count)];
            drawnLevel = level;
        }

        // While an ambiance is being tried, chosen is updated but not shown.
        if (tried == null)
            Apply(chosen);
    }

    /// <summary>
    /// Shows def until TryAmbiance(null) brings back the chosen ambiance.
    /// </summary>
    public void TryAmbiance(AmbianceDef def)
    {
        tried = def;
        Apply(def != null ? def : chosen);
    }

    private void Apply(AmbianceDef a)
    {
        // Null comes in when neither source has given an ambiance yet; the scene is left as it is.
        if (a == null)
            return;

        bool useGradient = a.targetsColorGradient != null && a.targetsColorGradient.colorKeys.Length > 0;
        for (int i = 0; i < targetMats.Length; ++i)
        {
            // Band i sits at gradient position i/(n−1), so 5 bands read 0, 0.25, 0.5, 0.75 and 1.
            // This matches GetTargetMat's spread, so band 0 is ground height.
            float t = targetMats.Length > 1 ? (float)i / (targetMats.Length - 1) : 0f;
            targetMats[i].color = useGradient ? a.targetsColorGradient.Evaluate(t) : a.targetsColor;
        }

        glassTargetsMat.color = a.glassTargetsColor;
        groundMat.color = a.groundColor;
        wallMat.color = a.wallColor;
        horizonMat.color = a.horizonColor;
        cam.backgroundColor = a.horizonColor;

        dirLight.color = a.dirLightColor;
        RenderSettings.ambientLight = a.ambiantColor;

        skyMat.SetColor("_Color1", a.skyColor1);
        skyMat.SetColor("_Color2", a.skyColor2);
        skyMat.SetColor("_Color3", a.skyColor3);

        foreach (var sc in a.specialColors)
        {
            // A special colour whose id has no matching entry is skipped.
            var special = specialMaterials.Find(m => m.id == sc.id);
            if (special != null)
            {
                special.material.color = sc.color;
                special.material.mainTexture = sc.texture;
            }
        }

        // Destroy is deferred, so the children can be walked while they are removed.
        foreach (Transform t in prefabsCont)
            Destroy(t.gameObject);
        // The previous ambiance's prefabs go before the new ones are added under prefabsCont.
        foreach (var prefab in a.prefabs)
            Instantiate(prefab, prefabsCont);
    }
}
