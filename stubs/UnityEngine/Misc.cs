// Stand-in for the Unity engine (UnityEngine) animation and rendering components: they only hold their state.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly HashSet<string> triggers = new HashSet<string>();
		public void SetTrigger(string name) => triggers.Add(name);
		public void ResetTrigger(string name) => triggers.Remove(name);
		/// <summary>
		/// Any parameter name is stored here, whereas Unity's Animator only changes parameters
		/// defined in its controller.
		/// </summary>
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => triggers.Contains(name) || bools.TryGetValue(name, out var b) && b;
		public void SetInteger(string name, int value) => ints[name] = value;
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] Material m_Material;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
		public Material sharedMaterial { get => m_Material; set => m_Material = value; }
	}

	public class MeshRenderer : Renderer { }

	public class Texture : Object { }
	public class Sprite : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Texture mainTexture;
		/// <summary>
		/// This stub allows a material with no shader; Unity's Material must be built from a shader
		/// or another material.
		/// </summary>
		public Material() { color = Color.white; }
		public Material(Material source) : this()
		{
			if (ReferenceEquals(source, null)) throw new System.ArgumentNullException(nameof(source));
			foreach (var kv in source.props) props[kv.Key] = kv.Value;
			mainTexture = source.mainTexture;
			name = source.name;
		}
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(string name, Color value) => props[name] = value;
		public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : default;
		public void SetInt(string name, int value) => props[name] = value;
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
