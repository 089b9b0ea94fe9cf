// A launched game on its own PlayerPrefs file, its log captured, and the few moves the tests repeat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using State = CoreController.GameState;

public sealed class TestGame
{
	public readonly string Prefs;
	public readonly List<string> Log = new List<string>();
	public readonly Game G;

	/// <summary>Launches on prefs (a fresh file by default); the fireball chance is pinned (0: no pickup) and the cohort set if given.</summary>
	public TestGame(string prefs = null, string cohort = null, float fireballChance = 0f)
	{
		if (prefs == null)
		{
			prefs = Path.Combine(Path.GetTempPath(), "cannon-" + Guid.NewGuid().ToString("N") + ".prefs");
			AppDomain.CurrentDomain.ProcessExit += (s, e) => File.Delete(prefs);
		}
		Prefs = prefs;
		EngineHost.Log = Log.Add;
		G = new Game(Prefs);
		G.CoreDef.bombBallSpawnChanceDefault = fireballChance;
		if (cohort != null)
			G.App.SetPlayerCohort(cohort);
		else
			G.App.Quit(); // warms the level up again with the pinned chance
	}

	public CoreController Core => G.Core;
	public AppController App => G.App;
	public static AmbianceController Amb => AmbianceController.Instance;
	public CanonSkinDef Skin(int i) => G.MetaDef.canonSkins[i];
	public AmbianceDef Ambiance(int skin, int i) => G.MetaDef.ambiancesSkins[skin].ambiancesList[i];
	public string Run(string command) => G.Run(command);
	public bool Logged(string text) => Log.Any(l => l.Contains(text));
	public static SavedData Saved() => JsonUtility.FromJson<SavedData>(PlayerPrefs.GetString("SavedData_SavedData"));
	public static GameObject Obj(string name) => EngineHost.AllGameObjects.First(g => g.name == name && g.activeInHierarchy);
	public static T[] Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

	public Section Prefab(string name) => G.CoreDef.basicSections.Concat(G.CoreDef.bossSections).Concat(G.CoreDef.bonusSections)
		.Select(e => e.element).Concat(G.CoreDef.newLevels[0].forcedSections).First(s => s.name == name);

	/// <summary>Level 0 of the default list becomes these sections (count, forced ones first), warmed up again as the menu does.</summary>
	public void Level0(int count, params Section[] forced)
	{
		G.CoreDef.oldLevels[0] = new LevelDef { sectionCount = count, forcedSections = forced.ToList() };
		App.Quit();
	}

	/// <summary>Runs frames until cond holds; false after maxSeconds.</summary>
	public bool Until(Func<bool> cond, float maxSeconds = 20)
	{
		for (int i = 0; i < maxSeconds * 60 && !cond(); i++)
			G.Frames(1);
		return cond();
	}

	public bool Started() => Until(() => Core.CurrentState == State.STARTED);

	public string Tap(Component c) => Tap(G.Cam.WorldToScreenPoint(c.transform.position));
	public string Tap(Vector3 p) => Run(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, p.y));
	public string TapSky() => Run("tap 540 1900");

	/// <summary>Throws every ball left into the sky.</summary>
	public void Waste()
	{
		Started();
		while (Core.RemainingBallCount > 0)
			TapSky();
	}

	public static bool Standing(HitTarget t) => t && t.Active && !t.Dead && (t.GetComponent<Rigidbody>().isKinematic || t.GetComponent<Rigidbody>().IsSleeping());

	/// <summary>Waits for the section to start, then taps one standing target at a time (waiting for it to go) until the section ends.</summary>
	public void ClearSection()
	{
		Started();
		for (int i = 0; i < 60 && Core.CurrentState == State.STARTED; i++)
		{
			var t = Live<HitTarget>().FirstOrDefault(Standing);
			if (t == null)
				G.Frames(6);
			else if (Tap(t) != null)
				Until(() => Core.CurrentState != State.STARTED || !Standing(t), 1.5f);
		}
	}
}
