// Stand-in for the Unity engine's Resources, JsonUtility and PlayerPrefs. Resources reads the JSON
// files under src/Resources (copied beside the build), one object per path; JsonUtility hands on
// to Newtonsoft.Json with Unity's rules; PlayerPrefs keeps a file in the persistent data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (!cache.TryGetValue(path, out var loaded))
			{
				var file = Path.Combine(Root, path + ".json");
				if (!File.Exists(file))
					return null;
				var fileName = Path.GetFileName(path);
				loaded = Serialization.LoadFile(File.ReadAllText(file), o =>
				{
					if (!(o is GameObject))
						o.name = fileName;
					cache[path] = o;
				});
			}
			if (loaded is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return type.IsInstanceOfType(loaded) ? loaded : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return new T[0];
			return Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories)
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load<T>(Path.GetRelativePath(Root, f).Replace('\\', '/').Replace(".json", "")))
				.Where(o => o != null)
				.ToArray();
		}

		/// <summary>
		/// This does nothing and returns nothing, unlike Unity's, which unloads assets no longer
		/// referenced and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static Object Placeholder(string path, Type type)
		{
			if (!cache.TryGetValue(path, out var placeholder))
			{
				placeholder = (Object)Activator.CreateInstance(type, true);
				placeholder.name = path;
				cache[path] = placeholder;
			}
			return placeholder;
		}
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new UnityContractResolver() };

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

		public static string ToJson(object obj, bool prettyPrint = false)
		{
			return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
		}

		private class UnityContractResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return Serialization.Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType)).Cast<MemberInfo>().ToList();
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, int> values;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }

		/// <summary>
		/// Every SetInt writes the file at once, unlike Unity, which writes prefs on
		/// PlayerPrefs.Save or on quitting.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		private static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
		}
	}
}
