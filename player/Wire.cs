// Sets serialized fields by name, as the engine's scene loader does (private ones included).
using System;
using System.Reflection;

namespace Player
{
	public static class Wire
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static FieldInfo Field(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Flags);
				if (f != null)
					return f;
			}
			throw new MissingFieldException(type.Name, name);
		}

		/// <summary>Sets each (name, value) pair on obj and returns obj.</summary>
		public static T Set<T>(this T obj, params object[] pairs)
		{
			for (int i = 0; i < pairs.Length; i += 2)
			{
				var f = Field(obj.GetType(), (string)pairs[i]);
				var v = pairs[i + 1];
				f.SetValue(obj, v != null && f.FieldType.IsPrimitive && v.GetType() != f.FieldType ? Convert.ChangeType(v, f.FieldType) : v);
			}
			return obj;
		}

		public static object Get(object obj, string name) => Field(obj.GetType(), name).GetValue(obj);
	}
}
