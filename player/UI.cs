// Builds the game's UI in code: menus, popups, skin panels, debug panel, each button wired as the scene would.
using System.Collections.Generic;
using OHM.UnityToolkit.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public partial class Game
	{
		/// <summary>
		/// The text Label is added first and the counters follow in order, so LevelCleared's
		/// children are Label, Score and Level. The child indices used below rely on this.
		/// </summary>
		GameObject Popup(string name, string text, params string[] counters)
		{
			var go = Ui(name, Prefabs.transform);
			if (text != null)
				Label(go.transform, text);
			foreach (var c in counters)
				Counter(c, go.transform);
			return go;
		}

		/// <summary>
		/// Screen reads the animator's Unlocked and Current bools. The "New" notice starts hidden
		/// and is shown by its activeSelf.
		/// </summary>
		T Slot<T>(string name) where T : UISkinSlotBase
		{
			var go = Ui(name, Prefabs.transform);
			go.AddComponent<Button>();
			var anim = go.AddComponent<Animator>();
			var thumb = Ui("Thumb", go.transform).AddComponent<Image>();
			var notif = Ui("New", go.transform, false);
			return Add<T>(go, "thumbnails", new[] { thumb }, "animator", anim, "gauge", (RectTransform)Ui("Progress", go.transform).transform, "notif", notif);
		}

		/// <summary>
		/// Both marks start hidden; Screen reads their activeSelf to draw x, &gt; or o.
		/// </summary>
		UISectionSlot Pip(string name)
		{
			var go = Ui(name, Prefabs.transform);
			return Add<UISectionSlot>(go, "doneMark", Ui("Done", go.transform, false), "currentMark", Ui("Current", go.transform, false));
		}

		void BuildUI(GameObject chest, GameObject canon)
		{
			// Screen walks only the direct children of Menus as panels. SkinNotif and the debug
			// items under UI are printed separately.
			uiRoot = Ui("UI", Root.transform);
			var menus = Ui("Menus", uiRoot.transform);
			UI = menus.AddComponent<UIRootController>();
			menus.AddComponent<UIMenusController>();
			var m = menus.transform;

			// Main menu.
			var mm = Ui("MainMenu", m).transform;
			// The MainMenu component is added before its buttons, so its methods can be bound as
			// their listeners.
			MainMenu = mm.gameObject.AddComponent<UIMainMenu>();
			var version = Txt("Version", mm);
			var level = Counter("Level", mm);
			var best = Counter("BestScore", mm);
			Btn("Start", mm, MainMenu.StartGame);
			Btn("Skins", mm, MainMenu.OpenSkins);
			var skinsGauge = Gauge("SkinsUnlocked", mm);
			var skinsNotif = Ui("NewSkins", mm);
			Label(skinsNotif.transform, "new skins!");
			var board = Btn("Leaderboard", mm, MainMenu.ShowLeaderboard);
			var noAds = Btn("NoAds", mm, App.PurchasePremium);
			Btn("Settings", mm, MainMenu.ToggleMenu);
			// SettingsMenu is created active, but Frames sets its active state from the animator's
			// "visible" bool after every batch of frames.
			settings = Ui("SettingsMenu", mm);
			settingsAnim = settings.AddComponent<Animator>();
			var vibration = Tgl("Vibration", settings.transform, MainMenu.ToggleVibrate, true);
			var restore = Btn("Restore", settings.transform, App.RestorePurchases);

			// In-game HUD and its popups.
			var cg = Ui("CoreGame", m, false).transform;
			// CoreGame starts hidden.
			CoreGameMenu = cg.gameObject.AddComponent<UICoreGame>();
			var progression = Ui("Progression", cg).transform;
			var sections = Ui("Sections", progression);
			var playerLevel = Counter("Level", progression);
			var nextLevel = Counter("NextLevel", progression);
			var score = Counter("Score", cg);
			var ballsPanel = Ui("BallsPanel", cg).transform;
			var ballsAnim = ballsPanel.gameObject.AddComponent<Animator>();
			var maxBalls = Counter("MaxBalls", ballsPanel);
			var balls = Counter("Balls", ballsPanel);
			var extraBalls = Counter("ExtraBalls", ballsPanel);
			var unlimited = Ui("Unlimited", ballsPanel);
			Label(unlimited.transform, "unlimited balls");
			var outOfBalls = Ui("OutOfBalls", ballsPanel);
			Label(outOfBalls.transform, "OUT OF BALLS");
			var bossHp = Ui("BossHP", cg);
			// The boss HP image is registered directly because it is not made through Gauge;
			// UIIncrementableGauge wraps the same image.
			gauges.Add(bossHp.AddComponent<Image>());
			var bossGauge = Add<UIIncrementableGauge>(bossHp, "image", bossHp.GetComponent<Image>());
			var timer = Txt("Timer", cg);
			var lastBallTimer = Txt("LastBallTimer", cg);
			var mask = Ui("EndGameMask", cg);
			var maskImage = mask.AddComponent<InvertedMaskImage>();
			// Kept in a field because Walk compares transforms to this one to print its children
			// as timed popups. It is also the HUD's spawnContainer.
			popups = (RectTransform)Ui("Popups", cg).transform;
			var cleared = Popup("LevelCleared", "LEVEL CLEARED!", "Score", "Level");
			// Child 1 is the Score counter and child 2 the Level counter, per Popup's build order.
			var clearedUi = Add<UILevelCleared>(cleared, "scoreCounter", cleared.transform.GetChild(1).GetComponent<UIIncrementableCounter>(),
				"newLevelCounter", cleared.transform.GetChild(2).GetComponent<UIIncrementableCounter>(), "duration", 2f);
			var nice = Popup("Nice", null);
			Txt("Message", nice.transform);
			Counter("Bonus", nice.transform);
			var scorePopup = Popup("ScorePopup", null, "Points");
			scorePopup.AddComponent<Animator>();
			// niceMessages and the other keys refer to entries in BuildData's localization table.
			CoreGameMenu.Set("maxBallCount", maxBalls, "ballCount", balls, "extraBallCount", extraBalls, "unlimitedBalls", unlimited, "score", score,
				"ballCountAnimator", ballsAnim, "playerLevel", playerLevel, "playerLevelNext", nextLevel, "bossHP", bossGauge,
				"spawnContainer", popups, "sectionCont", (RectTransform)sections.transform,
				"sectionSlotPrefab", Pip("SectionPip"), "bossSectionSlotPrefab", Pip("BossPip"), "bonusSectionSlotPrefab", Pip("BonusPip"),
				"levelClearedPrefab", clearedUi, "outOfBallsLbl", outOfBalls,
				"bossPrefab", Popup("BossPopup", "BOSS FIGHT!").transform, "bonusStagePrefab", Popup("BonusPopup", "BONUS STAGE!").transform,
				"niceMessages", new[] { "nice_1", "nice_1", "nice_2", "nice_3", "nice_4" }, "nicePrefab", nice.transform,
				"levelStartPrefab", Popup("LevelStart", "LEVEL", "Level").transform, "scorePrefab", scorePopup.transform, "poppingScoreDelta", 1.5f,
				"sectionTimer", timer, "endGameTimer", lastBallTimer, "endGameMask", (RectTransform)mask.transform, "endGameMaskFullSize", 1000f,
				"maskImage", maskImage, "maskEndColor", new Color(0, 0, 0, 0.8f), "maskStartColor", new Color(0, 0, 0, 0));

			// Game over.
			var go = Ui("GameOver", m, false).transform;
			// Game over starts hidden, and Retry is bound to GameOver.Quit.
			GameOver = go.gameObject.AddComponent<UIGameOver>();
			Label(go, "GAME OVER");
			var goScore = Counter("Score", go);
			var goLevel = Counter("Level", go);
			var goBest = Ui("NewBest", go, false);
			// The continue offer groups the Continue button with its time gauge and its ball and
			// seconds counters. The whole group is passed as continueBtn.
			var offer = Ui("ContinueOffer", go).transform;
			Btn("Continue", offer, GameOver.Continue);
			var retry = Btn("Retry", go, GameOver.Quit);
			GameOver.Set("scoreCounter", goScore, "levelCounter", goLevel, "best", goBest, "continueBtn", offer.gameObject,
				"continueGauge", Gauge("ContinueTime", offer), "continueBallCount", Counter("ExtraBalls", offer), "continueTimer", Counter("Seconds", offer),
				"retryButton", retry.gameObject, "rewardReasonTxt", "continue");

			// Skins: two tabs, two panels, a locked-skin popup.
			var sk = Ui("Skins", m, false).transform;
			// Skins and LockedSkin are siblings under Menus, both hidden at first.
			Skins = sk.gameObject.AddComponent<UISkinsSelection>();
			var locked = Ui("LockedSkin", m, false).transform;
			LockedSkin = locked.gameObject.AddComponent<UILockedSkin>();
			// Inside BuildUI this local Panel hides the Screen method of the same name. It builds
			// a tab button with no listener yet, the tab's notice, and the panel with its slot
			// template and container. Passing random adds a random slot and one empty slot.
			void Panel<TPanel, TSlot>(string tab, string panelName, bool random) where TPanel : UISkinsSubPanelBase where TSlot : UISkinSlotBase
			{
				var tabButton = Btn(tab, sk, null);
				var notif = Ui(tab + "New", sk);
				Label(notif.transform, "new " + tab.ToLower() + "!");
				var panel = Ui(panelName, sk);
				Add<TPanel>(panel, "slotPrefab", Slot<TSlot>(tab + "Slot"), "cont", Ui("Slots", panel.transform).transform, "lockedSkinPopup", LockedSkin,
					"buttonNotif", notif, "buttonAnim", tabButton.gameObject.AddComponent<Animator>(), "countText", Txt("Unlocked", panel.transform),
					"countLocKey", "skins_count", "addRandomSlot", random, "addEmptySlots", random ? 1 : 0);
				// The tab's listener is added last and looks up the panel component each time the
				// tab is clicked.
				tabButton.onClick.AddListener(() => Skins.OpenPanel(panel.GetComponent<TPanel>()));
			}
			Panel<UICanonSkinsPanel, UICanonSkinSlot>("Canons", "CanonSkins", false);
			Panel<UIAmbiancesSkinsPanel, UIAmbiancesSkinSlot>("Ambiances", "AmbianceSkins", true);
			Btn("Close", sk, Skins.Hide);
			var descs = new List<UILockedSkin.DescriptionByAchievementType>();
			// Maps each achievement type to the lock_ key that describes it on the locked-skin
			// popup.
			foreach (var (type, key) in new[] { (CTAchievementType.BEST_LEVEL, "lock_best_level"), (CTAchievementType.TOTAL_GAME_COUNT, "lock_games"),
				(CTAchievementType.BEST_SCORE, "lock_best_score"), (CTAchievementType.TOTAL_BALLS_LAUNCHED, "lock_balls"),
				(CTAchievementType.SECOND_CHANCES_USED, "lock_continue"), (CTAchievementType.TOTAL_EXTRA_BALLS_LAUNCHED, "lock_extra"),
				(CTAchievementType.CONSECUTIVE_DAYS_OF_PLAY, "lock_days") })
				descs.Add(new UILockedSkin.DescriptionByAchievementType { type = type, locKey = key });
			LockedSkin.Set("thumb", Ui("Thumb", locked).AddComponent<Image>(), "caption", Txt("Unlock", locked), "ratio", Txt("Progress", locked), "descByType", descs);
			Btn("Close", locked, LockedSkin.Hide);

			// The root and main menu are wired last, once every object they reference exists.
			UI.Set("appController", App, "mainMenu", MainMenu, "coreGame", CoreGameMenu, "gameOver", GameOver);
			MainMenu.Set("version", version, "level", level, "bestScore", best, "noAds", noAds.gameObject, "restorePurchase", restore.gameObject,
				"vibrationToggle", vibration, "settingsMenuAnim", settingsAnim, "leaderboardButton", board.gameObject, "skinsSelection", Skins,
				"skinButtonGauge", skinsGauge, "skinButtonNotif", skinsNotif);

			// Unlock notification.
			var sn = Ui("SkinNotif", uiRoot.transform);
			notifAnim = sn.AddComponent<Animator>();
			SkinNotif = Add<UISkinNotif>(sn, "app", App, "canonTitle", Ui("Canon", sn.transform), "ambianceTitle", Ui("Ambiance", sn.transform),
				"thumb", Ui("Thumb", sn.transform).AddComponent<Image>(), "animator", notifAnim);

			// Debug: the toggle button, the finger marker and the panel (closed).
			var dt = debugToggle = Ui("DebugToggle", uiRoot.transform);
			var toggle = dt.AddComponent<UIDebugToggle>();
			var finger = Ui("FingerTracking", uiRoot.transform);
			Add<DebugFingerTracking>(finger, "rect", (RectTransform)Ui("Finger", finger.transform, false).transform);
			var dp = Ui("DebugPanel", uiRoot.transform, false).transform;
			DebugPanel = dp.gameObject.AddComponent<UIDebug>();
			// The Debug button and the panel's Close button both call TogglePanel.
			toggle.Set("debugPanel", dp.gameObject, "toggleButton", Btn("Debug", dt.transform, toggle.TogglePanel).gameObject);
			var infos = Txt("Infos", dp);
			// These buttons have no label child, so "click" matches them by name, e.g. "click
			// ResetLevel".
			foreach (var (name, action) in new (string, UnityEngine.Events.UnityAction)[] { ("Rich", App.Rich), ("Poor", App.Poor), ("TestRewarded", App.TestRewarded),
				("UnlockAll", App.UnlockAllAchievements), ("NextLevel", App.DebugNextLevel), ("ResetData", App.ResetData), ("DisablePremium", App.DisablePremium),
				("Restart", App.Restart), ("ResetLevel", Core.Restart), ("FireBall", Core.TestNextExploding), ("Close", toggle.TogglePanel) })
				Btn(name, dp, action);
			// Each toggle's initial state is set before its listener is added, so building one
			// calls nothing.
			foreach (var (name, action, on) in new (string, UnityEngine.Events.UnityAction<bool>, bool)[] { ("ShowUI", DebugPanel.ToggleUi, true),
				("ShowProgression", DebugPanel.ToggleUiProgression, true), ("ShowCanon", DebugPanel.ToggleCanon, true), ("ShowChest", DebugPanel.ToggleChest, true),
				("ShowPopups", DebugPanel.ToggleuiPopping, true), ("ShowBallCount", DebugPanel.ToggleuiBallCount, true),
				("FingerTracking", DebugPanel.ToggleFingerTracking, true), ("ShowDebugButton", DebugPanel.ToggleToggleVisible, true),
				("InfiniteBalls", DebugPanel.ToggleCheatInfinite, false), ("HideBackground", DebugPanel.ToggleHideBg, false) })
				Tgl(name, dp, action, on);
			var ambiances = Ui("Ambiances", dp).transform;
			var sectionsList = Ui("Sections", dp).transform;
			var cohorts = Ui("Cohorts", dp).transform;
			var sectionInput = Ui("SectionName", dp).AddComponent<InputField>();
			var testSection = Btn("TestSection", dp, DebugPanel.TestSection);
			var bgHex = Ui("BgColor", dp).AddComponent<InputField>();
			// The default ambiance, section and cohort buttons carry labels equal to their names.
			DebugPanel.Set("app", App, "canon", canon, "chest", chest, "uiObject", menus, "uiProgressionBar", progression.gameObject,
				"uiPopping", popups.gameObject, "uiBallCount", ballsPanel.gameObject, "fingerTrackingObject", finger, "debugToggle", toggle,
				"camera", Cam, "ambianceButtonDefault", Btn("AutoAmbiance", ambiances, null, "AutoAmbiance"), "ambiancesList", ambiances,
				"sectionButtonDefault", Btn("ResetSection", sectionsList, Core.ResetSection, "ResetSection"), "sectionsList", sectionsList,
				"sectionInput", sectionInput, "testSectionButton", testSection.gameObject, "bgHex", bgHex, "bgColorImg", Ui("BgPreview", dp).AddComponent<Image>(),
				"infos", infos, "allAmbiances", ambiancesDef, "abList", cohorts, "abCohortDefault", Btn("NoCohort", cohorts, null, "NoCohort"));
		}
	}
}
