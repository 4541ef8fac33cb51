// Stand-in for UnityEngine.JsonUtility (engine): the engine serializer's field rules, handing on to Newtonsoft.Json.
// Rules: the object's public and [SerializeField] instance fields (not static, const or readonly, not [NonSerialized]),
// base classes included, no properties. A field is written when its type is a primitive, string, enum, an engine
// struct (Vector3, Color, Rect...: all its fields), a non-generic [Serializable] class or struct, an engine object, or a
// one-level array / List<T> of those; dictionaries, DateTime and other system types are skipped. Null strings,
// arrays, lists and [Serializable] classes are written as "", [] and a new instance, as the engine does. An engine
// object (Sprite, TextAsset, ScriptableObject, prefab...) is written as its Resources path and read back through
// Resources.Load. Enums are numbers. Fields missing from the JSON keep their value; serializable data left null is
// then made, as the engine's serializer never leaves it null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		static readonly JsonSerializer s_Serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new EngineContractResolver() });

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			var writer = new StringWriter();
			using (var json = new JsonTextWriter(writer) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
				s_Serializer.Serialize(json, obj);
			return writer.ToString();
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			T result;
			using (var reader = new JsonTextReader(new StringReader(json)))
				result = s_Serializer.Deserialize<T>(reader);
			if (result != null && !typeof(T).IsValueType)
				Serializer.Fill(result);
			return result;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json))
				return;
			using (var reader = new JsonTextReader(new StringReader(json)))
				s_Serializer.Populate(reader, objectToOverwrite);
			Serializer.Fill(objectToOverwrite);
		}

		static bool IsEngineStruct(Type t) { return t.IsValueType && t.Namespace == "UnityEngine" && t.Assembly == typeof(JsonUtility).Assembly; }

		// Whether the engine serializer writes a field of this type.
		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t) || IsEngineStruct(t))
				return true;
			var element = ElementType(t);
			if (element != null)
				return ElementType(element) == null && IsSerializable(element);
			if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly)
				return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// The element type of a T[] or List<T>, else null.
		static Type ElementType(Type t)
		{
			if (t.IsArray)
				return t.GetArrayRank() == 1 ? t.GetElementType() : null;
			return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type t)
		{
			var all = IsEngineStruct(t);
			var chain = new List<Type>();
			for (var b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
				chain.Insert(0, b);
			foreach (var type in chain)
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsDefined(typeof(CompilerGeneratedAttribute), false))
						continue;
					if ((all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
						yield return f;
				}
		}

		static object DefaultFor(Type t)
		{
			if (t == typeof(string))
				return "";
			var element = ElementType(t);
			if (t.IsArray)
				return Array.CreateInstance(element, 0);
			if (element != null || (t.IsClass && !typeof(Object).IsAssignableFrom(t) && !Nests(t, t, new HashSet<Type>())))
				return New(t);
			return null;
		}

		// Whether a serialized class holds itself somewhere below (then a null stays null instead of nesting forever).
		static bool Nests(Type t, Type target, HashSet<Type> seen)
		{
			foreach (var f in SerializedFields(t))
			{
				var ft = f.FieldType;
				if (ElementType(ft) != null || ft == typeof(string) || !ft.IsClass || typeof(Object).IsAssignableFrom(ft))
					continue;
				if (ft == target || (seen.Add(ft) && Nests(ft, target, seen)))
					return true;
			}
			return false;
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true)
				: RuntimeHelpers.GetUninitializedObject(t);
		}

		sealed class EngineContractResolver : DefaultContractResolver
		{
			public EngineContractResolver() { IgnoreSerializableInterface = true; IgnoreSerializableAttribute = true; }

			protected override JsonContract CreateContract(Type objectType)
			{
				if (objectType.IsPrimitive || objectType == typeof(string) || objectType.IsEnum || ElementType(objectType) != null)
					return base.CreateContract(objectType);
				// Everything else is an object made of its serialized fields, whatever interfaces it has.
				var contract = CreateObjectContract(objectType);
				if (!objectType.IsAbstract && !objectType.IsInterface)
					contract.DefaultCreator = () => New(objectType);
				return contract;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return SerializedFields(objectType).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var field = (FieldInfo)member;
				var property = base.CreateProperty(member, memberSerialization);
				property.PropertyName = field.Name;
				property.Readable = property.Writable = true;
				property.ValueProvider = new FieldValue(field);
				// Replace, not reuse: a null nested class is read into a new instance that is then set on the field.
				if (ElementType(field.FieldType) != null || (field.FieldType.IsClass && field.FieldType != typeof(string) && !typeof(Object).IsAssignableFrom(field.FieldType)))
					property.ObjectCreationHandling = ObjectCreationHandling.Replace;
				if (typeof(Object).IsAssignableFrom(field.FieldType))
					property.Converter = AssetPathConverter.Instance;
				else if (ElementType(field.FieldType) is Type e && typeof(Object).IsAssignableFrom(e))
					property.ItemConverter = AssetPathConverter.Instance;
				return property;
			}
		}

		// Reads and writes the field directly; a null that the engine never writes is written as its default.
		sealed class FieldValue : IValueProvider
		{
			readonly FieldInfo m_Field;

			public FieldValue(FieldInfo field) { m_Field = field; }

			public object GetValue(object target) { return m_Field.GetValue(target) ?? DefaultFor(m_Field.FieldType); }

			public void SetValue(object target, object value) { m_Field.SetValue(target, value); }
		}

		// An engine object field holds the asset's Resources path.
		sealed class AssetPathConverter : JsonConverter
		{
			public static readonly AssetPathConverter Instance = new AssetPathConverter();

			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				var asset = value as Object;
				if (asset == null)
					writer.WriteValue("");
				else
					writer.WriteValue(Resources.PathOf(asset) ?? asset.name);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var path = reader.Value as string;
				return string.IsNullOrEmpty(path) ? null : Resources.LoadAsset(path, objectType);
			}
		}
	}
}
