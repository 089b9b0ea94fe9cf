// Replacement for the toolkit library OHM.UnityToolkit (achievements: definitions, saved states, controller): small, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace OHM.UnityToolkit.Achievements
{
	public static class AchievementTypes
	{
		public const int NONE = 0;
		/// <summary>Flag of counters that add up (IncrementType).</summary>
		public const int TOTAL_COUNT = 1;
	}

	[Serializable]
	public class AchievementDef<TType>
	{
		public string id;
		public TType conditionType;
		public int targetCount;
	}

	public class AchievementsDef<TDef, TType> : ScriptableObject where TDef : AchievementDef<TType>
	{
		public List<TDef> achievements = new List<TDef>();
	}

	[Serializable]
	public class AchievementsData
	{
		[Serializable]
		public class State
		{
			public string id;
			public int progress;
			public bool done;
		}

		public List<State> states = new List<State>();
	}

	public abstract class AchievementsControllerBase<TDefs, TDef, TType> : MonoBehaviour
		where TDefs : AchievementsDef<TDef, TType>
		where TDef : AchievementDef<TType>
	{
		[SerializeField] protected TDefs achievementsDef;

		public UnityEvent<TDef> onAchievementDone = new UnityEvent<TDef>();

		protected abstract AchievementsData GetAchievementsData();
		protected abstract void SaveAchievementsData();
		protected abstract void ListenToEvents();

		protected void Start() => ListenToEvents();

		public TDef GetAchievementDef(string id) => achievementsDef.achievements.Find(a => a.id == id);

		public AchievementsData.State GetState(TDef def, bool createIfMissing)
		{
			var states = GetAchievementsData().states;
			var state = states.Find(s => s.id == def.id);
			if (state == null && createIfMissing)
			{
				state = new AchievementsData.State { id = def.id };
				states.Add(state);
			}
			return state;
		}

		public bool IsDone(TDef def, AchievementsData.State state) => state != null && state.done;

		public void UnlockAll()
		{
			var newlyDone = new List<TDef>();
			foreach (var def in achievementsDef.achievements)
			{
				var state = GetState(def, true);
				state.progress = Math.Max(state.progress, def.targetCount);
				if (!state.done)
				{
					state.done = true;
					newlyDone.Add(def);
				}
			}
			SaveAchievementsData();
			foreach (var def in newlyDone)
				onAchievementDone.Invoke(def);
		}

		protected void SetType(TType type, int value) => UpdateType(type, p => value);

		protected void IncrementType(TType type, int inc)
		{
			if ((Convert.ToInt32(type) & AchievementTypes.TOTAL_COUNT) == 0)
			{
				Debug.LogError("IncrementType on " + type + ", which is not a TOTAL_COUNT type");
				return;
			}
			UpdateType(type, p => p + inc);
		}

		/// <summary>Applies the new progress to every achievement of that exact type; done stays done.</summary>
		private void UpdateType(TType type, Func<int, int> newProgress)
		{
			bool changed = false;
			var newlyDone = new List<TDef>();
			foreach (var def in achievementsDef.achievements)
			{
				if (!EqualityComparer<TType>.Default.Equals(def.conditionType, type))
					continue;
				var state = GetState(def, true);
				int progress = newProgress(state.progress);
				if (progress != state.progress)
				{
					state.progress = progress;
					changed = true;
				}
				if (!state.done && state.progress >= def.targetCount)
				{
					state.done = true;
					changed = true;
					newlyDone.Add(def);
				}
			}
			if (!changed)
				return;
			SaveAchievementsData();
			foreach (var def in newlyDone)
				onAchievementDone.Invoke(def);
		}
	}
}
