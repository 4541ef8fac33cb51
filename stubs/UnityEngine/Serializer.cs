// Stand-in for the engine's serializer (engine internals): which fields are serialized, filling null serializable
// data when an object is created, and the field copy Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serializer
	{
		/// <summary>
		/// Nested data classes stop at 7 levels here, where the engine's limit is 10. Fill leaves
		/// deeper fields null, and CloneValue gives null for them.
		/// </summary>
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

		// Public or [SerializeField] instance fields (not static, readonly, const or [NonSerialized]) of a serializable type, base classes included.
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (s_Fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (!IsSerializable(f.FieldType)) continue;
					list.Add(f);
				}
			fields = list.ToArray();
			s_Fields[type] = fields;
			return fields;
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
			return IsElement(t);
		}

		static bool IsElement(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.IsSerializable && !IsFramework(t);
			return IsDataClass(t);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static bool IsFramework(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal); }

		// A [Serializable] non-generic class that is not an engine object, string, array, collection or delegate.
		internal static bool IsDataClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !t.IsArray && !t.IsGenericType && t != typeof(string)
				&& !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsSerializable && !IsFramework(t);
		}

		internal static object Create(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return RuntimeHelpers.GetUninitializedObject(t);
		}

		// Null serializable data gets a new instance, recursively; null lists and arrays become empty.
		internal static void Fill(object target)
		{
			Fill(target, 0, new HashSet<object>(ReferenceEqualityComparer.Instance));
		}

		static void Fill(object target, int depth, HashSet<object> visited)
		{
			if (!visited.Add(target)) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (ft.IsArray)
				{
					if (value == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (IsList(ft))
				{
					if (value == null) f.SetValue(target, Activator.CreateInstance(ft));
				}
				else if (IsDataClass(ft) && depth < MaxDepth)
				{
					if (value == null)
					{
						try { value = Create(ft); }
						catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); continue; }
						f.SetValue(target, value);
					}
					Fill(value, depth + 1, visited);
				}
			}
		}

		// Copies serialized fields from src into dst: engine objects found in map become their copies, data is deep-copied.
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
				f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, depth));
		}

		static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
			if (type.IsPrimitive || type.IsEnum || value is string) return value;
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				Array src = (Array)value;
				Array arr = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++) arr.SetValue(CloneValue(src.GetValue(i), et, map, depth), i);
				return arr;
			}
			if (IsList(type))
			{
				Type et = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CloneValue(item, et, map, depth));
				return list;
			}
			// A struct is copied as a whole, so a list, array, data class or engine object inside
			// it stays shared with the source and is not remapped. The engine copies a struct's
			// serialized fields one by one.
			if (type.IsValueType) return value;
			if (depth >= MaxDepth) return null;
			object data = Create(type);
			CopyFields(value, data, map, depth + 1);
			return data;
		}
	}
}
