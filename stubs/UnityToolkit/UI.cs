// Replacement for the toolkit library OHM.UnityToolkit (UI: menus, counters, gauge, debug toggle): small, written from its callers.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace OHM.UnityToolkit.UI
{
	public class UIMenuBase : MonoBehaviour
	{
		public virtual void Show() => gameObject.SetActive(true);
		public virtual void Hide() => gameObject.SetActive(false);
	}

	public class UIMenusController : MonoBehaviour
	{
		/// <summary>Hides every other menu under this object, inactive ones included.</summary>
		public void HideAllExcept(UIMenuBase menu)
		{
			foreach (var m in GetComponentsInChildren<UIMenuBase>(true))
				if (m != menu)
					m.Hide();
		}
	}

	/// <summary>A number that counts towards its target over duration seconds.</summary>
	public class UIIncrementableCounter : MonoBehaviour
	{
		[SerializeField] private float duration = 0.5f;
		private int from, target;
		private float t = 1f;

		public int DisplayedValue { get; private set; }

		public void Init(int value)
		{
			from = target = value;
			t = 1f;
			Display(value);
		}

		public void SetTargetValue(int value)
		{
			if (value == target)
				return;
			from = DisplayedValue;
			target = value;
			t = 0f;
		}

		private void Update()
		{
			if (t >= 1f)
				return;
			t = duration > 0 ? Mathf.Clamp01(t + Time.deltaTime / duration) : 1f;
			Display((int)Math.Round(Mathf.Lerp(from, target, t)));
		}

		private void Display(int value)
		{
			DisplayedValue = value;
			var text = GetComponent<Text>();
			if (text != null)
				text.text = value.ToString();
		}
	}

	/// <summary>After a delay, moves the fill of its Image towards the target at speed per second.</summary>
	public class UIIncrementableGauge : MonoBehaviour
	{
		[SerializeField] private Image image;
		[SerializeField] private float speed = 2f;
		private float target = float.NaN;
		private float startTime;

		public void SetTargetValue(float value, float delay)
		{
			if (value == target)
				return;
			target = value;
			startTime = Time.time + delay;
		}

		private void Update()
		{
			if (float.IsNaN(target) || Time.time < startTime)
				return;
			if (image == null)
				image = GetComponent<Image>();
			if (image == null)
				return;
			float step = speed * Time.deltaTime;
			image.fillAmount += Mathf.Clamp(target - image.fillAmount, -step, step);
		}
	}

	/// <summary>The button that opens the debug panel; hidden while forceUnlockHideToggle is set.</summary>
	public class UIDebugToggle : MonoBehaviour
	{
		public bool forceUnlockHideToggle;
		[SerializeField] private GameObject debugPanel;
		[SerializeField] private GameObject toggleButton;

		private void Update()
		{
			if (toggleButton != null)
				toggleButton.SetActive(!forceUnlockHideToggle);
		}

		public void TogglePanel() => debugPanel.SetActive(!debugPanel.activeSelf);
	}
}
