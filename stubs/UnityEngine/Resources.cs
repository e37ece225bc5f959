// Stand-in for the Unity engine (UnityEngine): Resources.Load over a folder of JSON data assets and placeholder sound files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets shipped in the host's resources folder. A ScriptableObject is read from
	/// "&lt;path&gt;.json" (its serialized fields by name); an AudioClip stands for any file
	/// "&lt;path&gt;.*". An asset is loaded once and the same object returned afterwards.
	/// </summary>
	public static class Resources
	{
		private static readonly Dictionary<(string, Type), Object> s_loaded = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// The asset at the path (relative to the resources folder, without extension), or null.
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(EngineHost.Host.ResourcesPath, path);
			Object asset;
			if (s_loaded.TryGetValue((file, systemTypeInstance), out asset) && asset != null)
				return asset;
			asset = null;
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
			{
				if (File.Exists(file + ".json"))
				{
					using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(file + ".json")))
						asset = (Object)Read(document.RootElement, systemTypeInstance, null);
				}
			}
			else if (systemTypeInstance == typeof(AudioClip))
			{
				string folder = Path.GetDirectoryName(file);
				if (Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length > 0)
					asset = new AudioClip();
			}
			if (asset == null)
				return null;
			asset.name = Path.GetFileName(path);
			s_loaded[(file, systemTypeInstance)] = asset;
			return asset;
		}

		/// <summary>
		/// Forgets the loaded assets (engine host reset).
		/// </summary>
		internal static void Clear()
		{
			s_loaded.Clear();
		}

		#region JSON

		/// <summary>
		/// A value of the given type from JSON: numbers, bools, strings, enums (name or number),
		/// arrays, lists and objects of serialized fields. Other engine objects are not read (kept).
		/// </summary>
		private static object Read(JsonElement json, Type type, object current)
		{
			if (json.ValueKind == JsonValueKind.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string))
				return json.GetString();
			if (type == typeof(bool))
				return json.GetBoolean();
			if (type.IsEnum)
				return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt64());
			if (type == typeof(float))
				return json.GetSingle();
			if (type == typeof(double))
				return json.GetDouble();
			if (type.IsPrimitive)
				return Convert.ChangeType(json.GetDecimal(), type);
			if (type.IsArray)
			{
				Type element = type.GetElementType();
				Array array = Array.CreateInstance(element, json.GetArrayLength());
				int i = 0;
				foreach (JsonElement item in json.EnumerateArray())
					array.SetValue(Read(item, element, null), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement item in json.EnumerateArray())
					list.Add(Read(item, type.GetGenericArguments()[0], null));
				return list;
			}
			if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
				return current;
			object target = Activator.CreateInstance(type, true);
			foreach (FieldInfo field in SerializedFields(type))
			{
				JsonElement value;
				if (json.TryGetProperty(field.Name, out value))
					field.SetValue(target, Read(value, field.FieldType, field.GetValue(target)));
			}
			ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
			if (receiver != null)
				receiver.OnAfterDeserialize();
			return target;
		}

		/// <summary>
		/// Public and [SerializeField] instance fields of the type and its bases, except
		/// [NonSerialized] and readonly ones.
		/// </summary>
		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false)
						&& (field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
						yield return field;
				}
			}
		}

		#endregion
	}
}
