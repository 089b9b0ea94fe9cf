// Builds the game's scene in code, as the scene file would hold it: objects, components, wired fields, data.
using System.Collections.Generic;
using System.Linq;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Voodoo.Sauce.Internal;

namespace Player
{
	public partial class Game
	{
		/// <summary>
		/// Handles to the built scene and its main components, filled by Build, BuildData and
		/// BuildUI for the command and screen code to use.
		/// </summary>
		public GameObject Root, Prefabs;
		public AppController App;
		public CoreController Core;
		public Camera Cam;
		public CoreDef CoreDef;
		public MetaDef MetaDef;
		public UIRootController UI;
		public UIMainMenu MainMenu;
		public UICoreGame CoreGameMenu;
		public UIGameOver GameOver;
		public UISkinsSelection Skins;
		public UILockedSkin LockedSkin;
		public UIDebug DebugPanel;
		public UISkinNotif SkinNotif;

		/// <summary>
		/// Frames syncs settings from settingsAnim; Screen reads notifAnim, popups and debugToggle.
		/// </summary>
		GameObject settings, uiRoot, debugToggle;
		Animator settingsAnim, notifAnim;
		RectTransform popups;
		/// <summary>
		/// Only Images registered here are printed as percentages by Screen; every other Image
		/// stays silent.
		/// </summary>
		readonly HashSet<Image> gauges = new HashSet<Image>();

		// --- Helpers ---

		static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float z = 0, float s = 1)
		{
			// SetParent with worldPositionStays false makes x, y, z and the uniform scale s local
			// to the parent.
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			go.transform.localScale = new Vector3(s, s, s);
			return go;
		}

		/// <summary>
		/// The RectTransform is added before parenting, so the object joins the hierarchy as a UI
		/// element. Passing active false makes a panel start hidden.
		/// </summary>
		static GameObject Ui(string name, Transform parent, bool active = true)
		{
			var go = new GameObject(name);
			go.AddComponent<RectTransform>();
			go.transform.SetParent(parent, false);
			go.SetActive(active);
			return go;
		}

		/// <summary>
		/// pairs alternate a field name and its value, as in "duration", 0f, and are handed to Set
		/// on the new component.
		/// </summary>
		static T Add<T>(GameObject go, params object[] pairs) where T : Component => go.AddComponent<T>().Set(pairs);

		/// <summary>
		/// Returns the renderer, which HitTarget and ThrowedObject take as their "renderer" value.
		/// </summary>
		static MeshRenderer Solid(GameObject go, bool box = true)
		{
			if (box) go.AddComponent<BoxCollider>();
			else go.AddComponent<SphereCollider>();
			return go.AddComponent<MeshRenderer>();
		}

		/// <summary>
		/// The child Text is what LabelOf finds first under a button, so it becomes that button's
		/// label.
		/// </summary>
		static void Label(Transform parent, string text) => Ui("Label", parent).AddComponent<Text>().text = text;

		/// <summary>
		/// A null action adds no listener; the skin tabs add theirs afterwards. Without a label,
		/// LabelOf falls back to the object name, so "click Start" matches by name.
		/// </summary>
		static Button Btn(string name, Transform parent, UnityAction action, string label = null)
		{
			var b = Ui(name, parent).AddComponent<Button>();
			if (action != null)
				b.onClick.AddListener(action);
			if (label != null)
				Label(b.transform, label);
			return b;
		}

		/// <summary>
		/// isOn is set before the listener is added, so building the toggle does not call action.
		/// </summary>
		static Toggle Tgl(string name, Transform parent, UnityAction<bool> action, bool on)
		{
			var t = Ui(name, parent).AddComponent<Toggle>();
			t.isOn = on;
			t.onValueChanged.AddListener(action);
			return t;
		}

		// Counters show their new value on the next frame (no count-up: a console shows values, not animations).
		static UIIncrementableCounter Counter(string name, Transform parent) => Add<UIIncrementableCounter>(Ui(name, parent), "duration", 0f);
		static TextWrapper Txt(string name, Transform parent) => Ui(name, parent).AddComponent<TextWrapper>();

		/// <summary>
		/// Registers the image in gauges, so Screen prints its fill as a percentage.
		/// </summary>
		Image Gauge(string name, Transform parent)
		{
			var i = Ui(name, parent).AddComponent<Image>();
			gauges.Add(i);
			return i;
		}

		/// <summary>
		/// Parses an HTML colour string such as "#RRGGBB"; the success flag is not checked.
		/// </summary>
		static Color C(string html) { ColorUtility.TryParseHtmlString(html, out var c); return c; }

		/// <summary>
		/// Creates an in-memory asset with a name, since names are what the console prints and
		/// matches against.
		/// </summary>
		static T Asset<T>(string name) where T : ScriptableObject
		{
			var so = ScriptableObject.CreateInstance<T>();
			so.name = name;
			return so;
		}

		// --- Scene ---

		void Build()
		{
			// Root stays inactive while everything is built and wired, so no component wakes up
			// before its fields are set.
			Root = new GameObject("Scene");
			Root.SetActive(false);
			// Prefab templates are plain (active) objects under an inactive holder: copies made elsewhere are live.
			Prefabs = Go("Prefabs", Root.transform);
			Prefabs.SetActive(false);
			// BuildData runs before the controllers because their Set calls take its assets:
			// MetaDef, the social configs, achievementsDef and the localization table.
			var data = BuildData();

			// Controllers first: their Awake makes the unique instances the rest reads (Start runs in creation order).
			var ctrl = Go("Controllers", Root.transform).transform;
			// The object is created here to hold its place first among the controllers; its
			// component is added further down, once the camera, light and materials exist.
			var ambGo = Go("AmbianceController", ctrl);
			var loc = Add<LocalizationManager>(Go("LocalizationManager", ctrl));
			// Each key/text pair returned by BuildData becomes one localization entry.
			loc.table = data.Select(kv => new LocalizationManager.Entry { key = kv.Key, text = kv.Value }).ToList();
			var saved = Add<SavedDataController>(Go("SavedDataController", ctrl));
			Add<AppSettings>(Go("AppSettings", ctrl), "savedDataController", saved);
			var social = Add<SocialController>(Go("SocialController", ctrl), "androidConf", androidConf, "iosConf", iosConf);
			var days = Add<ConsecutiveDaysOfPlayController>(Go("ConsecutiveDaysOfPlayController", ctrl), "savedDataController", saved);
			// The achievements controller and AppController refer to each other, so both
			// components are created first and only then given their fields.
			var ach = Go("CTAchievementsController", ctrl).AddComponent<CTAchievementsController>();
			App = Go("AppController", ctrl).AddComponent<AppController>();
			Core = Go("CoreController", ctrl).AddComponent<CoreController>();
			ach.Set("appController", App, "daysOfPlayController", days, "achievementsDef", achievementsDef);
			App.Set("coreGame", Core, "savedDataController", saved, "socialController", social, "achievementsController", ach, "metaDef", MetaDef);
			Add<AnalyticsController>(Go("AnalyticsController", ctrl), "app", App);
			Add<InputController>(Go("InputController", ctrl), "core", Core);

			var mats = new Dictionary<string, Material>();
			// One plain named Material per key; these same instances are handed to
			// AmbianceController.
			foreach (var m in new[] { "Target", "Glass", "Ball", "ExtraBall", "Canon", "Wall", "Ground", "Horizon", "Sky", "Water" })
				mats[m] = new Material { name = m };
			var world = Go("World", Root.transform).transform;
			// Screen projects target positions through this camera at (0,5,-6), tilted 10 degrees
			// about x. Moving or rotating it changes every printed tap coordinate.
			Cam = Add<Camera>(Go("Main Camera", world, 0, 5, -6));
			Cam.transform.rotation = Quaternion.Euler(10, 0, 0);
			var camAnim = Cam.gameObject.AddComponent<Animator>();
			var light = Go("Directional Light", world).AddComponent<Light>();
			var props = Go("AmbianceProps", world).transform;
			Add<AmbianceController>(ambGo, "app", App, "targetMatRef", mats["Target"], "targetMatsCount", 5, "targetsGradientHeight", 4f,
				"glassTargetsMat", mats["Glass"], "ballMat", mats["Ball"], "extraBallMat", mats["ExtraBall"], "canonMat", mats["Canon"],
				"wallMat", mats["Wall"], "groundMat", mats["Ground"], "horizonMat", mats["Horizon"], "skyMat", mats["Sky"],
				"specialMaterials", new List<AmbianceController.SpecialMaterial> { new AmbianceController.SpecialMaterial { id = "water", material = mats["Water"] } },
				"dirLight", light, "cam", Cam, "prefabsCont", props);

			// World: decor, canon, crate, stage.
			var ground = Go("Ground", world, 0, 0, 10);
			// A flat 40 x 0.1 x 40 slab centred 10 units ahead.
			ground.transform.localScale = new Vector3(40, 0.1f, 40);
			ground.AddComponent<MeshRenderer>().sharedMaterial = mats["Ground"];
			var wall = Go("Wall", world, 0, 5, 30);
			Go("WallLeft", wall.transform, -10, 0, 0).AddComponent<MeshRenderer>();
			Go("WallRight", wall.transform, 10, 0, 0).AddComponent<MeshRenderer>();
			wall.AddComponent<Wall>();
			// A wide 150 x 2 x 150 trigger centred 8 units below the origin.
			var fall = Go("FallZone", world, 0, -8, 0);
			fall.transform.localScale = new Vector3(150, 2, 150);
			fall.AddComponent<BoxCollider>().isTrigger = true;
			fall.AddComponent<FallZone>();
			// The canon sits at (0,1,-4). Its CanonRotation child carries the shoot effect
			// container, one unit ahead, and the fire mode.
			var canon = Go("Canon", world, 0, 1, -4);
			canon.AddComponent<MeshRenderer>();
			canon.AddComponent<AmbianceCanon>();
			var canonAnim = canon.AddComponent<Animator>();
			var canonRot = Go("CanonRotation", canon.transform);
			var shootCont = Go("ShootFxCont", canonRot.transform, 0, 0, 1);
			var fire = Go("FireMode", canonRot.transform);
			fire.AddComponent<Animator>();
			Go("Flames", fire.transform).AddComponent<ParticleSystem>();
			var fireMode = fire.AddComponent<FireMode>();
			var chest = Go("Chest", world, 2, 0.5f, -3);
			var balls = Go("BallsInCrate", chest.transform);
			var extras = Go("ExtraBallsInCrate", chest.transform);
			// Places five crate balls 0.3 apart along x, at scale 0.3, so ball 4 sits at x 1.2.
			// Extra balls sit 0.4 higher.
			GameObject CrateBall(Transform p, int i, bool extra)
			{
				var b = Go((extra ? "ExtraBall" : "Ball") + i, p, i * 0.3f, extra ? 0.4f : 0, 0, 0.3f);
				b.AddComponent<MeshRenderer>();
				b.AddComponent<AmbianceBallMat>().extra = extra;
				return b;
			}
			var instances = Go("Instances", world).transform;
			// ThrowOrigin shares the main camera's position (0,5,-6).
			Core.Set("coreDef", CoreDef, "instanceCont", instances, "throwOrigin", Go("ThrowOrigin", world, 0, 5, -6).transform,
				"delayPreSection", 0.5f, "delayPostSection", 0.5f, "delayPostSectionLast", 1f,
				"camAnimator", camAnim, "canonAnimator", canonAnim, "canonRotation", canonRot.transform, "canon", canon,
				"endSectionFx", fxEndSection, "endLevelFx", fxEndLevel, "shootFx", fxShoot, "fxShootCont", shootCont.transform,
				"ballsInCrate", balls, "ballList", Enumerable.Range(0, 5).Select(i => CrateBall(balls.transform, i, false)).ToArray(),
				"extraBallsInCrate", extras, "extraBallList", Enumerable.Range(0, 5).Select(i => CrateBall(extras.transform, i, true)).ToArray(),
				"fireMode", fireMode);

			// chest and canon are passed on so the debug panel can show and hide them.
			BuildUI(chest, canon);
			// Activating Root last wakes every component at once, with all its fields already set.
			Root.SetActive(true);
		}

		// --- Prefabs and data ---

		SocialPlatformConf androidConf, iosConf;
		/// <summary>
		/// Set by BuildData and read later by Build and BuildUI.
		/// </summary>
		CTAchievementsDef achievementsDef;
		AmbiancesDef ambiancesDef;
		FX fxEndSection, fxEndLevel, fxShoot;

		/// <summary>
		/// Effect templates live under the inactive Prefabs holder; duration defaults to one
		/// second.
		/// </summary>
		FX Fx(string name, float duration = 1f)
		{
			var go = Go(name, Prefabs.transform);
			return Add<FX>(go, "duration", duration);
		}

		/// <summary>
		/// duration defaults to -1. Only Bonus_Rain passes one (6 seconds), and it passes a ball
		/// count of -1.
		/// </summary>
		Section NewSection(string name, int balls, float duration = -1)
		{
			var go = Go(name, Prefabs.transform);
			return Add<Section>(go, "ballCount", balls, "durationMax", duration);
		}

		/// <summary>
		/// Adds a TargetsGroup object at the given local position and returns its transform for
		/// Target and Stack.
		/// </summary>
		static Transform Group(Transform parent, float x, float y, float z) => Go("Group", parent, x, y, z).AddComponent<TargetsGroup>().transform;

		/// <summary>
		/// Every target gets a Rigidbody, a box collider and a renderer. canMove is the inverse of
		/// breakable, so the breakable boss gets canMove false.
		/// </summary>
		static HitTarget Target(Transform group, float x, float y, float z = 0, float s = 1, string name = "Target", bool breakable = false, int hits = 1)
		{
			var go = Go(name, group, x, y, z, s);
			var body = go.AddComponent<Rigidbody>();
			var r = Solid(go);
			return Add<HitTarget>(go, "body", body, "renderer", r, "breakable", breakable, "hitCount", hits, "canMove", !breakable);
		}

		// A wall of cubes: cols x rows, centred on x, bottom row standing on the group's origin.
		static void Stack(Transform group, int cols, int rows, float s = 1)
		{
			// Row r holds cols - r cubes centred on x = 0 and spaced 1.6 * s, so it builds a
			// pyramid. With cols 3: row 0 has x -1.6, 0 and 1.6 at y 0.5; row 1 has x -0.8 and 0.8
			// at y 1.6. Rows at or beyond cols add nothing.
			for (int r = 0; r < rows; r++)
				for (int c = 0; c < cols - r; c++)
					Target(group, (c - (cols - r - 1) / 2f) * 1.6f * s, (0.5f + r * 1.1f) * s, 0, s);
		}

		Dictionary<string, string> BuildData()
		{
			// Effects: one holds particles pulled to a point.
			fxShoot = Fx("ShootFx", 0.5f);
			fxEndLevel = Fx("EndLevelFx", 2f);
			fxEndSection = Fx("EndSectionFx", 1.5f);
			fxEndSection.gameObject.AddComponent<ParticleSystem>();
			// Pulls the end-of-section particles toward (0,10,10) at a speed between 2 and 6.
			Add<ParticlesTarget>(fxEndSection.gameObject, "target", new Vector3(0, 10, 10), "speedMin", 2f, "speedMax", 6f, "moveLifeTime", 0.5f);
			var explosionFx = Fx("ExplosionFx", 1f);
			// The explosion is shared through the ball template, which takes it as its
			// explosionDef.
			var explosion = Asset<ExplosionDef>("Explosion").Set("explosionFx", explosionFx, "explosionRadius", 4f, "explosionForce", 15f, "explosionDy", 0.5f, "explosionReduceWithDist", true);

			// Thrown ball: flies straight (no gravity) so a tap at a target's screen point hits it.
			var ballGo = Go("Ball", Prefabs.transform, 0, 0, 0, 0.5f);
			var ballBody = ballGo.AddComponent<Rigidbody>();
			ballBody.useGravity = false;
			var trail = Go("FireTrail", ballGo.transform);
			trail.SetActive(false);
			// The fire trail starts inactive.
			var ball = Add<ThrowedObject>(ballGo, "body", ballBody, "renderer", Solid(ballGo, false), "extraTrail", trail,
				"anglularVeolcityMin", new Vector3(-5, -5, -5), "anglularVeolcityMax", new Vector3(5, 5, 5), "explosionDef", explosion);

			// A 1.5-scale trigger sphere. MovingPickup moves it among three points above the stage
			// with a vertical sine bob.
			var pickupGo = Go("BombBallPickup", Prefabs.transform, 0, 0, 0, 1.5f);
			pickupGo.AddComponent<SphereCollider>().isTrigger = true;
			pickupGo.AddComponent<MeshRenderer>();
			Add<MovingPickup>(pickupGo, "targetReachMaxDist", 0.5f, "maxSpeed", 1.5f, "smoothTime", 1f, "ySinusFreq", 2f, "ySinusAmple", 0.2f,
				"positions", new[] { new Vector3(-4, 6, 11), new Vector3(4, 6, 11), new Vector3(0, 7, 12) });
			var pickup = pickupGo.AddComponent<BombBallPickup>();

			// Sections.
			var tuto = NewSection("Tutorial", 3);
			// Tutorial has two targets at x -1 and 1 in one group 14 units ahead, with 3 balls.
			Target(Group(tuto.transform, 0, 0, 14), -1, 0.5f);
			// GetChild(0) is the group created by the line above, since it is the section's only
			// child at that point.
			Target(tuto.transform.GetChild(0), 1, 0.5f);

			var row = NewSection("Basic_Pyramid", 5);
			// Stack 3 by 2 gives 3 + 2 = 5 cubes for 5 balls.
			Stack(Group(row.transform, 0, 0, 15), 3, 2);

			var tower = NewSection("Basic_Towers", 5);
			var tg = Group(tower.transform, 0, 0, 15);
			// Three cubes stacked at x -2 (y 0.5, 1.6 and 2.7), then two at x 2, one of them 2
			// units deeper.
			for (int i = 0; i < 3; i++)
				Target(tg, -2, 0.5f + i * 1.1f);
			Target(tg, 2, 0.5f);
			Target(tg, 2, 0.5f, 2);

			var moving = NewSection("Basic_Moving", 4);
			var mover = Go("Mover", moving.transform, -2, 0, 14);
			// Starting at x -2, the mover travels (4,0,0) over 4 seconds along a linear curve,
			// without rotating.
			Add<MovingPlatforme>(mover, "moveDelta", new Vector3(4, 0, 0), "moveCurve", AnimationCurve.Linear(0, 0, 1, 1), "moveDuration", 4f, "rotationSpeed", 0f);
			var plat = Go("Platform", mover.transform);
			plat.AddComponent<Platform>();
			plat.AddComponent<Rigidbody>().isKinematic = true;
			plat.AddComponent<MeshRenderer>();
			// A 3 by 1 stack at scale 1.2 gives three cubes 1.92 apart on the kinematic platform.
			Stack(Group(plat.transform, 0, 0, 0), 3, 1, 1.2f);

			var rnd = NewSection("Basic_Random", 5);
			var rg = Group(rnd.transform, 0, 0, 15);
			// The Randomizer chooses among three positions and two rotations; the 2 by 2 stack
			// gives 3 cubes.
			var rdef = Asset<RandomDef>("RandomSpots");
			rdef.possiblePositions = new[] { new Vector3(-3, 0, 15), new Vector3(0, 0, 13), new Vector3(3, 0, 16) };
			rdef.possibleRotations = new[] { Vector3.zero, new Vector3(0, 15, 0) };
			Add<Randomizer>(rg.gameObject, "def", rdef);
			Stack(rg, 2, 2);

			var boss = NewSection("Boss_Glass", 5);
			var bg = Group(boss.transform, 0, 0, 16);
			// The boss is a scale-2 breakable target needing 3 hits.
			var bossTarget = Target(bg, 0, 2, 0, 2, "Boss", true, 3);
			bossTarget.gameObject.AddComponent<Boss>();
			// Adds four shards at local offsets of plus or minus 0.25, each at scale 0.4 with its
			// own body, collider and BrokenElem.
			foreach (var (x, y) in new[] { (-0.25f, -0.25f), (0.25f, -0.25f), (-0.25f, 0.25f), (0.25f, 0.25f) })
			{
				var shard = Go("Shard", bossTarget.transform, x, y, 0, 0.4f);
				shard.AddComponent<Rigidbody>();
				Solid(shard);
				shard.AddComponent<BrokenElem>();
			}
			Target(bg, -3, 0.5f);
			Target(bg, 3, 0.5f);

			var bonus = NewSection("Bonus_Rain", -1, 6f);
			// Two 2 by 2 pyramids at x -3 and x 3, three cubes each.
			Stack(Group(bonus.transform, -3, 0, 15), 2, 2);
			Stack(Group(bonus.transform, 3, 0, 15), 2, 2);

			// Every pool element gets weight 1.
			SectionPoolElem E(Section s) => new SectionPoolElem { element = s, weight = 1 };
			LevelDef L(int count, params Section[] forced) => new LevelDef { sectionCount = count, forcedSections = forced.ToList() };
			// L(3, tuto) forces the Tutorial section into that level's section list.
			CoreDef = Asset<CoreDef>("CoreGameDef").Set("levelSectionCount", 4, "hasBonusSection", true, "lastBallDelay", 2.5f,
				"delayPreSection", 0.5f, "delayPostSection", 0.5f, "delayPostLevel", 1f, "throwedObjPrefab", ball, "bombBallSpawnChanceDefault", 0.3f,
				"bombBallPickup", pickup, "throwSpeed", 40f, "extraBallDeltaRot", new Vector3(0, 4, 0), "continueBallCount", 3, "continueDuration", 5f,
				"oldLevels", new List<LevelDef> { L(4), L(5) }, "newLevels", new List<LevelDef> { L(3, tuto), L(4) },
				"basicSections", new List<SectionPoolElem> { E(row), E(tower), E(moving), E(rnd) },
				"bossSections", new List<SectionPoolElem> { E(boss) }, "bonusSections", new List<SectionPoolElem> { E(bonus) });

			// Meta: achievements, skins, ambiances, social, A/B tests.
			achievementsDef = Asset<CTAchievementsDef>("Achievements");
			// The achievement ids here are the ones the skins name as unlockAchievementId: Golden
			// needs "balls_10" and Midnight needs "best_level_2".
			foreach (var (id, type, count) in new[] { ("best_level_2", CTAchievementType.BEST_LEVEL, 2), ("games_3", CTAchievementType.TOTAL_GAME_COUNT, 3),
				("best_score_20", CTAchievementType.BEST_SCORE, 20), ("balls_10", CTAchievementType.TOTAL_BALLS_LAUNCHED, 10),
				("continue_1", CTAchievementType.SECOND_CHANCES_USED, 1), ("extra_balls_5", CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, 5),
				("days_2", CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, 2) })
				achievementsDef.achievements.Add(new CTAchievementDef { id = id, conditionType = type, targetCount = count });

			// Wooden has no unlock id and is every ambiance's default canon skin.
			var wood = Asset<CanonSkinDef>("Wooden").Set("thumbnail", new Sprite(), "canonColor", C("#8B5A2B"), "ballsColor", C("#333333"));
			var gold = Asset<CanonSkinDef>("Golden").Set("thumbnail", new Sprite(), "unlockAchievementId", "balls_10", "canonColor", C("#FFD700"),
				"ballsColor", C("#FFA500"), "canonTexture", new Texture(), "ballsTexture", new Texture());

			// Ground and wall share the second target colour, and horizon and all three sky
			// colours share the sky colour. The "water" special colour uses the sky colour and
			// matches the "water" SpecialMaterial id given to AmbianceController.
			AmbianceDef Amb(string name, string targets1, string targets2, string sky)
			{
				var a = Asset<AmbianceDef>(name);
				a.defaultCanonSkin = wood;
				a.targetsColor = C(targets1);
				a.targetsColorGradient.SetKeys(new[] { new GradientColorKey(C(targets1), 0), new GradientColorKey(C(targets2), 1) }, new[] { new GradientAlphaKey(1, 0) });
				a.glassTargetsColor = C("#AEE8FF");
				a.groundColor = a.wallColor = C(targets2);
				a.horizonColor = a.skyColor1 = a.skyColor2 = a.skyColor3 = C(sky);
				a.dirLightColor = a.ambiantColor = C("#FFFFFF");
				a.specialColors.Add(new SpecialColorDef { id = "water", color = C(sky) });
				return a;
			}
			var sunny = Amb("Sunny", "#FF5555", "#FFCC00", "#87CEEB");
			var candy = Amb("Candy", "#FF77FF", "#77FFFF", "#FFE4F0");
			var night = Amb("Night", "#3344AA", "#9933CC", "#101030");
			// Only Sunny carries a prop: a tree template under Prefabs.
			sunny.prefabs.Add(Go("Tree", Prefabs.transform, 8, 0, 20).AddComponent<MeshRenderer>().transform);
			ambiancesDef = Asset<AmbiancesDef>("Ambiances").Set("ambiances", new List<AmbianceDef> { sunny, candy, night });

			// Classic covers Sunny and Candy, and Midnight covers only Night.
			var classic = Asset<AmbianceSkinDef>("Classic").Set("thumbnail", new Sprite(), "ambiancesList", new List<AmbianceDef> { sunny, candy });
			var midnight = Asset<AmbianceSkinDef>("Midnight").Set("thumbnail", new Sprite(), "unlockAchievementId", "best_level_2", "ambiancesList", new List<AmbianceDef> { night });
			MetaDef = Asset<MetaDef>("MetaDef").Set("canonSkins", new List<CanonSkinDef> { wood, gold }, "ambiancesSkins", new List<AmbianceSkinDef> { classic, midnight },
				"premiumIapId", "premium_noads");

			// One best-score leaderboard entry for each platform config.
			androidConf = Asset<SocialPlatformConf>("social_conf_android");
			androidConf.leaderboards.Add(new LeaderboardConf { appId = LeaderboardAppId.DEFAULT, plateformId = "leaderboard_best_score" });
			iosConf = Asset<SocialPlatformConf>("social_conf_ios");
			iosConf.leaderboards.Add(new LeaderboardConf { appId = LeaderboardAppId.DEFAULT, plateformId = "ios.best_score" });

			Asset<VoodooSettings>("VoodooSettings").RunningABTests = new List<string> { "Progressive_Leveling", "Popping_Score",
				"FireballChance_0", "FireballChance_20", "FireballChance_60", "FireballChance_100_Boss" };

			// BuildUI uses these keys. The nice_ keys are CoreGameMenu's niceMessages,
			// "skins_count" is each skin panel's countLocKey, and the lock_ keys are LockedSkin's
			// descriptions; "{0}" and "{1}" are format placeholders.
			return new Dictionary<string, string>
			{
				["nice_1"] = "GOOD!", ["nice_2"] = "GREAT!", ["nice_3"] = "AMAZING!", ["nice_4"] = "IMPRESSIVE!",
				["skins_count"] = "{0}/{1}",
				["lock_best_level"] = "Reach level {0}", ["lock_games"] = "Play {0} games", ["lock_best_score"] = "Score {0} points",
				["lock_balls"] = "Throw {0} balls", ["lock_continue"] = "Use {0} second chance", ["lock_extra"] = "Throw {0} extra balls",
				["lock_days"] = "Play {0} days in a row",
			};
		}
	}
}
