// The scene's own behaviours (group entry, moving platform and pickup, randomizer, particles, finger tracking).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests
{
	/// <summary>
	/// Opens the Debug menu and starts the named section directly, skipping the level's draw.
	/// </summary>
	static TestGame Testing(string section)
	{
		var t = new TestGame();
		t.Run("click Debug");
		t.Run("click " + section);
		return t;
	}

	[Fact]
	public void GroupEntry_RisesFromBelowIntoPlace()
	{
		var t = Testing("Basic_Pyramid");
		var group = t.Core.CurrentSection.GetComponentInChildren<TargetsGroup>().transform;
		// The group begins more than 15 units below its place and reaches (0, 0, 15) within 0.3
		// seconds.
		Assert.True(group.position.y < -15);
		t.Run("wait 0.3");
		Assert.Equal(new Vector3(0, 0, 15), group.position);
	}

	[Fact]
	public void MovingPlatform_CarriesItsTargetsThereAndBack()
	{
		var t = Testing("Basic_Moving");
		t.Started();
		var plat = t.Core.CurrentSection.GetComponentInChildren<Platform>().transform;
		var target = t.Core.CurrentSection.GetComponentInChildren<HitTarget>().transform;
		float x = plat.position.x, tx = target.position.x;
		t.Run("wait 2");
		// The platform moves about 1 unit per second, so after 2 seconds both it and its target
		// have moved +2 along x.
		Assert.Equal(x + 2, plat.position.x, 0.1);
		Assert.Equal(tx + 2, target.position.x, 0.1);
		t.Run("wait 3");
		Assert.Equal(x + 3, plat.position.x, 0.1); // 4 units out in 4 s, then back
	}

	[Fact]
	public void MovingPickup_StartsOnItsPath_GlidesToAnotherPointAtMaxSpeed()
	{
		// A fireball chance of 1 guarantees that exactly one moving pickup spawns.
		var t = new TestGame(fireballChance: 1);
		t.G.Frames(1);
		var pickup = TestGame.Live<MovingPickup>().Single().transform;
		var points = pickup.GetComponent<MovingPickup>().positions;
		var start = pickup.position;
		// The pickup starts within 0.25 units of one of its first two path points.
		Assert.Contains(points.Take(2), p => Vector3.Distance(p, start) < 0.25f);
		float maxStep = 0;
		bool reached = false;
		// Up to 900 frames, which is 15 seconds at 60 frames per second, are allowed to reach a
		// point more than 1 unit from the start.
		for (int i = 0; i < 900 && !reached; i++)
		{
			var before = pickup.position;
			t.G.Frames(1);
			maxStep = Mathf.Max(maxStep, Vector3.Distance(before, pickup.position));
			reached = points.Any(p => Vector3.Distance(p, start) > 1 && Vector3.Distance(p, pickup.position) < 0.5f);
		}
		Assert.True(reached);
		Assert.True(maxStep < 2f / 60, "step " + maxStep); // maxSpeed 1.5 plus the bob
	}

	[Fact]
	public void Randomizer_PlacesItsGroupOnOneOfItsSpots()
	{
		var t = Testing("Basic_Random");
		t.Run("wait 0.5");
		var group = t.Core.CurrentSection.GetComponentInChildren<Randomizer>().transform;
		var def = Resources.Load<RandomDef>("RandomSpots");
		// The group must sit within 0.001 units and 0.1 degrees of one of the def's listed spots.
		Assert.Contains(def.possiblePositions, p => Vector3.Distance(p, group.position) < 1e-3f);
		Assert.Contains(def.possibleRotations, r => Quaternion.Angle(Quaternion.Euler(r), group.rotation) < 0.1f);
	}

	[Fact]
	public void EndSectionParticles_ArePulledToTheirTarget()
	{
		var t = new TestGame(cohort: "Progressive_Leveling");
		t.Run("click Start");
		t.ClearSection();
		var fx = TestGame.Live<ParticlesTarget>().Single();
		var system = fx.GetComponent<ParticleSystem>();
		var buf = new ParticleSystem.Particle[1000];
		t.Run("wait 0.95");
		var before = new Dictionary<uint, float>();
		// Only particles already past the first 0.05 s of their pull phase are tracked. They are
		// keyed by random seed so the same particles can be matched on the next frame.
		foreach (var p in buf.Take(system.GetParticles(buf)).Where(p => p.remainingLifetime < fx.moveLifeTime - 0.05f))
			before[p.randomSeed] = Vector3.Distance(p.position, fx.target);
		t.G.Frames(1);
		var closer = buf.Take(system.GetParticles(buf)).Where(p => before.ContainsKey(p.randomSeed))
			.Select(p => before[p.randomSeed] - Vector3.Distance(p.position, fx.target)).ToList();
		Assert.NotEmpty(closer);
		Assert.All(closer, d => Assert.True(d > (fx.speedMin - 1.1f) / 60, "closer by " + d)); // pull >= speedMin against a drift of 1/s
	}

	[Fact]
	public void FingerTracking_MarkerFollowsAHeldFinger()
	{
		var t = new TestGame();
		var finger = (RectTransform)TestGame.Obj("FingerTracking").transform.GetChild(0);
		// A press at (270, 480) puts the marker's anchor at (0.25, 0.25), which is a quarter of a
		// 1080 by 1920 screen. Releasing the press hides the marker.
		EngineHost.SetMouse(new Vector2(270, 480), true);
		t.G.Frames(1);
		Assert.True(finger.gameObject.activeSelf);
		Assert.Equal(new Vector2(0.25f, 0.25f), finger.anchorMin);
		EngineHost.SetMouse(new Vector2(270, 480), false);
		t.G.Frames(1);
		Assert.False(finger.gameObject.activeSelf);
	}
}
