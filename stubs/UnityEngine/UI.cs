// Stand-in for Unity's UI toolkit (UnityEngine.UI): plain components that hold their state.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		static Material defaultMat;
		[SerializeField] Color m_Color = Color.white;
		public Color color { get => m_Color; set => m_Color = value; }
		public virtual Material materialForRendering => defaultMat ? defaultMat : defaultMat = new Material { name = "Default UI Material" };
		protected virtual void Awake() { }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	/// <summary>
	/// Selectable has no members here, unlike Unity's, which carries interactable, navigation and
	/// transition settings.
	/// </summary>
	public class Selectable : MonoBehaviour { }

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick => m_OnClick;
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool isOn
		{
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		public string text { get => m_Text; set => m_Text = value ?? ""; }
		public SubmitEvent onEndEdit => m_OnEndEdit;
	}
}
