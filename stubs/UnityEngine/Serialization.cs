// Stand-in for the Unity engine (UnityEngine) serializer: field defaults, Instantiate's deep copy, JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.Events;

namespace UnityEngine
{
	internal static class Serial
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nesting stops at 7 levels here, while Unity's serializer allows 10.
		/// </summary>
		internal const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Fields Unity's serializer sees: public or [SerializeField], not static/readonly/[NonSerialized].
		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fs)) return fs;
			var r = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				r.InsertRange(0, t.GetFields(Flags).Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
					&& (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
			return fieldCache[type] = r.ToArray();
		}

		static bool IsCurveOrGradient(Type t) => t.FullName == "UnityEngine.AnimationCurve" || t.FullName == "UnityEngine.Gradient";
		static bool IsEvent(Type t) => typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null;
		internal static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
			&& !typeof(Object).IsAssignableFrom(t) && !typeof(UnityEventBase).IsAssignableFrom(t) && t != typeof(string);
		internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType()
			: t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

		// Like Unity, a class without a parameterless constructor is made without running one.
		internal static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// A fresh value for a null serialized field, or null when Unity would leave it null.
		static object DefaultFor(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (ElementType(t) != null || IsEvent(t) || IsCurveOrGradient(t)) return New(t);
			if (IsSerializableClass(t) && depth < MaxDepth) { var o = New(t); FillDefaults(o, depth + 1); return o; }
			return null;
		}

		internal static void FillDefaults(object obj, int depth)
		{
			foreach (var f in Fields(obj.GetType()))
			{
				var v = f.GetValue(obj);
				if (v == null) { if ((v = DefaultFor(f.FieldType, depth)) != null) f.SetValue(obj, v); }
				else if (IsSerializableClass(f.FieldType) && depth < MaxDepth) FillDefaults(v, depth + 1);
			}
		}

		// The copy of a serialized value; references into the copied hierarchy go to the copies.
		static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			// Curves and gradients are shared with the original here, whereas Unity's Instantiate
			// gives the copy its own curve and gradient.
			if (t.IsValueType || v is string || IsCurveOrGradient(t)) return v;
			if (IsEvent(t)) return New(v.GetType());
			var et = ElementType(t);
			if (et != null)
			{
				var src = (IList)v;
				if (t.IsArray)
				{
					var a = Array.CreateInstance(et, src.Count);
					for (int i = 0; i < src.Count; i++) a.SetValue(CopyValue(src[i], et, map, depth), i);
					return a;
				}
				var l = (IList)New(t);
				foreach (var e in src) l.Add(CopyValue(e, et, map, depth));
				return l;
			}
			if (IsSerializableClass(v.GetType()) && depth < MaxDepth)
			{
				var n = New(v.GetType());
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return Undefined;
		}
		static readonly object Undefined = new object();

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(src.GetType()))
			{
				var v = CopyValue(f.GetValue(src), f.FieldType, map, depth);
				if (v != Undefined) f.SetValue(dst, v);
			}
		}

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			// A material copy keeps the source's name here, without the "(Clone)" suffix Unity's
			// Instantiate adds.
			if (original is Material mat) return new Material(mat);
			var srcGo = (original as GameObject) ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			if (srcGo == null)
			{
				var copy = (Object)New(original.GetType());
				CopyFields(original, copy, map, 0);
				FillDefaults(copy, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var root = Clone(srcGo, map, true);
			foreach (var kv in map)
				if (kv.Key is Component && kv.Key is not Transform)
				{
					CopyFields(kv.Key, kv.Value, map, 0);
					FillDefaults(kv.Value, 0);
				}
			root.name = srcGo.name + "(Clone)";
			if (parent != null) root.transform.SetParent(parent, worldPositionStays);
			else { root.transform.lp = srcGo.transform.position; root.transform.lr = srcGo.transform.rotation; }
			root.active = srcGo.active;
			if (root.activeInHierarchy) Life.Activate(root);
			return map[original];
		}

		static GameObject Clone(GameObject src, Dictionary<Object, Object> map, bool isRoot)
		{
			var go = new GameObject(src.name) { active = !isRoot && src.active };
			map[src] = go;
			var st = src.transform;
			if (st is RectTransform srt)
			{
				Transform.MakeRect(go);
				var rt = (RectTransform)go.transform;
				rt.sizeDelta = srt.sizeDelta; rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax;
			}
			var t = go.transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			map[st] = t;
			foreach (var c in src.comps)
			{
				if (c is Transform) continue;
				var n = (Component)New(c.GetType());
				n.go = go;
				go.comps.Add(n);
				map[c] = n;
			}
			foreach (var ch in st.children)
			{
				var cg = Clone(ch.gameObject, map, false);
				cg.transform.parentT = t;
				t.children.Add(cg.transform);
			}
			return go;
		}
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj)
			=> obj == null ? "" : Write(obj, 0).ToJsonString(new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });

		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		/// <summary>
		/// This stub builds any type, including a MonoBehaviour or ScriptableObject, whereas
		/// Unity's FromJson rejects UnityEngine.Object types and requires FromJsonOverwrite for
		/// them.
		/// </summary>
		public static object FromJson(string json, Type type)
		{
			var obj = Serial.New(type);
			FromJsonOverwrite(json, obj);
			return obj;
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (!string.IsNullOrEmpty(json) && JsonNode.Parse(json) is JsonObject o) Read(o, objectToOverwrite, 0);
			Serial.FillDefaults(objectToOverwrite, 0);
		}


		static JsonObject Write(object obj, int depth)
		{
			var o = new JsonObject();
			foreach (var f in Serial.Fields(obj.GetType()))
			{
				var n = Value(f.GetValue(obj), f.FieldType, depth);
				if (n != Skip) o[f.Name] = n;
			}
			return o;
		}
		static readonly JsonNode Skip = JsonValue.Create(0);

		static JsonNode Value(object v, Type t, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || depth > Serial.MaxDepth) return Skip;
			if (t == typeof(string)) return JsonValue.Create((string)v ?? "");
			if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
			if (t == typeof(bool)) return JsonValue.Create((bool)v);
			if (t == typeof(float)) return JsonValue.Create((float)v);
			if (t == typeof(double)) return JsonValue.Create((double)v);
			if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
			var et = Serial.ElementType(t);
			if (et != null)
			{
				var a = new JsonArray();
				if (v != null) foreach (var e in (IList)v) { var n = Value(e, et, depth + 1); if (n != Skip) a.Add(n); }
				return a;
			}
			if (t.IsValueType || Serial.IsSerializableClass(t)) return Write(v ?? Serial.New(t), depth + 1);
			return Skip;
		}

		static void Read(JsonObject o, object obj, int depth)
		{
			foreach (var f in Serial.Fields(obj.GetType()))
				if (o.TryGetPropertyValue(f.Name, out var n) && n != null)
				{
					var v = ReadValue(n, f.FieldType, f.GetValue(obj), depth);
					if (v != null) f.SetValue(obj, v);
				}
		}

		static object ReadValue(JsonNode n, Type t, object current, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t) || depth > Serial.MaxDepth) return null;
			if (n is JsonValue jv)
			{
				if (t == typeof(string)) return jv.GetValueKind() == JsonValueKind.String ? jv.GetValue<string>() : jv.ToJsonString();
				if (t == typeof(bool)) return jv.GetValueKind() == JsonValueKind.True;
				if (jv.GetValueKind() != JsonValueKind.Number) return null;
				if (t.IsEnum) return Enum.ToObject(t, jv.GetValue<long>());
				if (t == typeof(long) || t == typeof(ulong)) return System.Convert.ChangeType(jv.GetValue<decimal>(), t);
				if (t.IsPrimitive) return System.Convert.ChangeType(jv.GetValue<double>(), t);
				return null;
			}
			var et = Serial.ElementType(t);
			if (n is JsonArray arr && et != null)
			{
				var items = arr.Select(e => e == null ? null : ReadValue(e, et, null, depth + 1)).ToList();
				if (t.IsArray)
				{
					var a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var l = (IList)Activator.CreateInstance(t);
				foreach (var i in items) l.Add(i);
				return l;
			}
			if (n is JsonObject jo && (t.IsValueType || Serial.IsSerializableClass(t)))
			{
				var obj = current ?? Serial.New(t);
				Read(jo, obj, depth + 1);
				if (!t.IsValueType) Serial.FillDefaults(obj, depth + 1);
				return obj;
			}
			return null;
		}
	}
}
