// Replacement for the toolkit library OHM.UnityToolkit (core: unique instance, saved data, FX, random pools, text, UI and version helpers): small, written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit
{
	/// <summary>One live instance per type, reachable through Instance once its Awake has run.</summary>
	public class UniqueInstance<T> : MonoBehaviour where T : UniqueInstance<T>
	{
		public static T Instance { get; private set; }

		// Protected so the engine finds it on derived classes that declare no Awake.
		protected void Awake()
		{
			Instance = (T)this;
			AwakeInstance();
		}

		protected virtual void AwakeInstance() { }
	}

	/// <summary>Keeps T as JSON in PlayerPrefs; loaded on first use.</summary>
	public abstract class SavedDataController<T> : MonoBehaviour where T : class, new()
	{
		private T data;

		private static string Key => "SavedData_" + typeof(T).Name;

		public T SavedData
		{
			get
			{
				if (data == null)
				{
					if (PlayerPrefs.HasKey(Key))
						data = JsonUtility.FromJson<T>(PlayerPrefs.GetString(Key));
					if (data == null)
						data = NewData();
				}
				return data;
			}
		}

		private T NewData()
		{
			var fresh = JsonUtility.FromJson<T>("{}");
			FillInitialData(fresh);
			return fresh;
		}

		public void SaveData() => PlayerPrefs.SetString(Key, JsonUtility.ToJson(SavedData));

		public void ResetData()
		{
			data = NewData();
			SaveData();
		}

		protected abstract void FillInitialData(T initialData);
	}

	/// <summary>An effect template: each play is a copy that removes itself after duration seconds.</summary>
	public class FX : MonoBehaviour
	{
		[SerializeField] private float duration = 2f;
		private float dieAt = -1f;

		public void PlayInstance(Transform at, Transform parent)
		{
			FX copy = Instantiate(this, parent);
			copy.transform.position = at.position;
			copy.dieAt = Time.time + duration;
			copy.gameObject.SetActive(true);
		}

		public static void TryPlayInstance(FX fx, Transform at, Transform parent)
		{
			if (fx != null) fx.PlayInstance(at, parent);
		}

		private void Update()
		{
			if (dieAt >= 0f && Time.time >= dieAt)
			{
				dieAt = -1f;
				Destroy(gameObject);
			}
		}
	}

	[Serializable]
	public class RandomPoolElement<T>
	{
		public T element;
		public float weight = 1;
	}

	public static class RandomPoolUtils
	{
		/// <summary>Weighted draw; an empty pool or a zero total weight gives default(T).</summary>
		public static T DrawElementFromPool<TElem, T>(System.Random random, List<TElem> pool) where TElem : RandomPoolElement<T>
		{
			float total = 0;
			foreach (var e in pool)
				total += Math.Max(0f, e.weight);
			if (total <= 0)
				return default(T);

			double r = random.NextDouble() * total;
			TElem last = null;
			foreach (var e in pool)
			{
				if (e.weight <= 0)
					continue;
				last = e;
				r -= e.weight;
				if (r < 0)
					return e.element;
			}
			return last.element;
		}
	}

	/// <summary>A label: writes through to the Text on the same object when there is one.</summary>
	public class TextWrapper : MonoBehaviour
	{
		private string value = "";

		public string text
		{
			get { var t = GetComponent<Text>(); return t != null ? t.text : value; }
			set
			{
				this.value = value;
				var t = GetComponent<Text>();
				if (t != null)
					t.text = value;
			}
		}
	}

	public static class UIUtils
	{
		public static void AlignToWorldObject(Transform world, RectTransform rect)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(world.position);
			rect.position = new Vector3(p.x, p.y, rect.position.z);
		}

		// The host sends UI presses by the button's name, never as screen touches, so no touch lands on UI.
		public static bool IsInputBlocked(Vector2 screenPos) => false;
	}

	public static class VersionUtils
	{
		public class VersionData
		{
			public string GetVersionLongName() => "v" + Application.version;
			public string GetFullDebugVersion() => Application.version + " (" + Application.platform + ")";
		}
		public static VersionData GetVersionData() => new VersionData();
	}
}
