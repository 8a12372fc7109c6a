// Stand-in for the Unity engine's serializer: which fields Unity serializes, Instantiate's copy of
// a hierarchy, and the JSON files that stand in for assets, prefabs and scenes (Resources and
// scene loading).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
	internal static class Serialization
	{
		private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		private static Dictionary<string, Type> types;

		/// <summary>The fields Unity serializes: public or [SerializeField], of a type Unity can store.</summary>
		internal static List<FieldInfo> Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var fields))
				return fields;
			fields = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// A readonly field passes here as well, unlike Unity, which never serializes
					// readonly fields.
					bool marked = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
					if (marked && IsSerializable(f.FieldType))
						fields.Add(f);
				}
			}
			fieldCache[type] = fields;
			return fields;
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
				return true;
			// Nested containers pass here, so an array or List of arrays or lists is accepted.
			// Unity serializes neither jagged arrays nor nested lists.
			if (t.IsArray)
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType)
				return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			return t != typeof(object) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsPlainClass(Type t)
		{
			return t.IsClass && t != typeof(string) && !t.IsArray && !t.IsGenericType && !typeof(Object).IsAssignableFrom(t);
		}

		/// <summary>Serialized fields are never null after loading, as in Unity.</summary>
		internal static void FillDefaults(object obj)
		{
			foreach (var f in Fields(obj.GetType()))
			{
				var t = f.FieldType;
				var value = f.GetValue(obj);
				if (value != null)
				{
					if (IsPlainClass(t))
						FillDefaults(value);
					continue;
				}
				if (t == typeof(string))
					f.SetValue(obj, "");
				else if (t.IsArray)
					f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType)
					f.SetValue(obj, Activator.CreateInstance(t));
				else if (IsPlainClass(t))
					f.SetValue(obj, NewSerializable(t));
			}
		}

		private static object NewSerializable(Type t)
		{
			var obj = Activator.CreateInstance(t, true);
			FillDefaults(obj);
			return obj;
		}

		#region Instantiate

		internal static Object Clone(Object original, Transform parent)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			Engine.building++;
			try
			{
				root = CloneTree(source, map);
			}
			finally
			{
				Engine.building--;
			}
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component)
					CopyFields(pair.Key, pair.Value, map);
			if (parent != null)
				root.transform.SetParent(parent, false);
			foreach (var go in root.transform.Subtree())
			{
				go.isAsset = false;
				Engine.Register(go);
			}
			if (root.activeInHierarchy)
				Engine.Awaken(root);
			return map[original];
		}

		private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { activeSelf = source.activeSelf };
			map[source] = go;
			foreach (var c in source.components)
			{
				Component copy;
				if (c is Transform)
				{
					copy = c is RectTransform ? go.transform.ReplaceWithRect() : go.transform;
				}
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.owner = go;
					go.components.Add(copy);
				}
				map[c] = copy;
			}
			foreach (var child in source.transform.children)
				CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map));
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = value.GetType();
			if (value is Array array)
			{
				var copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			if (IsPlainClass(t))
			{
				var copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}

		#endregion

		#region JSON files

		private class Reference
		{
			public string path;
			public Type type;
			public Action<object> set;
		}

		private class FileLoader
		{
			private readonly List<GameObject> roots = new List<GameObject>();
			private readonly List<Reference> references = new List<Reference>();

			public List<GameObject> BuildRoots(JArray array)
			{
				Engine.building++;
				try
				{
					foreach (JObject o in array)
						roots.Add(BuildObject(o, null));
				}
				finally
				{
					Engine.building--;
				}
				return roots;
			}

			public Object BuildAsset(JObject json, Action<Object> register)
			{
				var asset = (Object)Activator.CreateInstance(FindType((string)json["type"]), true);
				asset.name = (string)json["name"] ?? "";
				register(asset);
				FillDefaults(asset);
				SetFields(asset, json);
				return asset;
			}

			private GameObject BuildObject(JObject json, Transform parent)
			{
				var go = new GameObject((string)json["name"] ?? "GameObject");
				go.transform.Attach(parent);
				foreach (JObject c in json["components"] ?? new JArray())
				{
					var type = FindType((string)c["type"]);
					var component = type == typeof(Transform) ? go.transform : go.AddComponent(type);
					SetFields(component, c);
				}
				if (json["localPosition"] != null)
					go.transform.localPosition = (Vector3)Convert(json["localPosition"], typeof(Vector3), null);
				if (json["localScale"] != null)
					go.transform.localScale = (Vector3)Convert(json["localScale"], typeof(Vector3), null);
				if (json["active"] != null)
					go.activeSelf = (bool)json["active"];
				foreach (JObject child in json["children"] ?? new JArray())
					BuildObject(child, go.transform);
				return go;
			}

			private void SetFields(object target, JObject json, bool clashing = false)
			{
				var fields = Fields(target.GetType());
				foreach (var property in json.Properties())
				{
					if (!clashing && (property.Name == "type" || (property.Name == "name" && target is Object)))
						continue;
					// A field whose name clashes with a key of the format is written under "fields".
					if (!clashing && property.Name == "fields")
					{
						SetFields(target, (JObject)property.Value, true);
						continue;
					}
					var field = fields.FirstOrDefault(f => f.Name == property.Name);
					// A key that no serialized field takes throws here, while Unity silently drops
					// such data.
					if (field == null)
						throw new InvalidDataException(target.GetType().Name + " has no serialized field '" + property.Name + "'");
					field.SetValue(target, Convert(property.Value, field.FieldType, v => field.SetValue(target, v)));
				}
			}

			private object Convert(JToken token, Type t, Action<object> set)
			{
				if (token.Type == JTokenType.Null)
					return null;
				if (typeof(Object).IsAssignableFrom(t))
				{
					references.Add(new Reference { path = (string)token, type = t, set = set });
					return null;
				}
				if (t.IsEnum)
					return token.Type == JTokenType.String ? Enum.Parse(t, (string)token) : Enum.ToObject(t, (int)token);
				if (t.IsPrimitive || t == typeof(string))
					return token.ToObject(t);
				if (t == typeof(Vector3) || t == typeof(Vector2) || t == typeof(Vector2Int))
				{
					float x = (float?)token["x"] ?? 0, y = (float?)token["y"] ?? 0, z = (float?)token["z"] ?? 0;
					if (t == typeof(Vector2Int))
						return new Vector2Int((int)x, (int)y);
					return t == typeof(Vector2) ? (object)new Vector2(x, y) : new Vector3(x, y, z);
				}
				if (t == typeof(Color))
					return new Color((float?)token["r"] ?? 0, (float?)token["g"] ?? 0, (float?)token["b"] ?? 0, (float?)token["a"] ?? 1);
				if (t.IsArray)
				{
					var items = (JArray)token;
					var array = Array.CreateInstance(t.GetElementType(), items.Count);
					for (int i = 0; i < items.Count; i++)
					{
						int index = i;
						array.SetValue(Convert(items[i], t.GetElementType(), v => array.SetValue(v, index)), i);
					}
					return array;
				}
				if (t.IsGenericType)
				{
					var items = (JArray)token;
					var list = (IList)Activator.CreateInstance(t);
					var itemType = t.GetGenericArguments()[0];
					for (int i = 0; i < items.Count; i++)
					{
						int index = i;
						list.Add(Convert(items[i], itemType, v => list[index] = v));
					}
					return list;
				}
				var obj = NewSerializable(t);
				// A UnityEvent such as a Button's onClick may be written as its list of persistent calls.
				SetFields(obj, token is JArray && typeof(UnityEngine.Events.UnityEvent).IsAssignableFrom(t) ? new JObject { ["calls"] = token } : (JObject)token);
				return obj;
			}

			public void ResolveReferences()
			{
				foreach (var r in references)
				{
					var found = FindInFile(r.path, r.type) ?? Resources.Load(r.path, r.type);
					// A Sprite or AudioClip that neither the file nor Resources supplies gets a
					// placeholder here, and any other type throws below. Unity instead leaves such
					// a reference missing, which compares equal to null.
					if (found == null && (r.type == typeof(Sprite) || r.type == typeof(AudioClip)))
						found = Resources.Placeholder(r.path, r.type);
					if (found == null)
						throw new InvalidDataException("Cannot resolve reference '" + r.path + "' to a " + r.type.Name);
					r.set(found);
				}
			}

			private Object FindInFile(string path, Type type)
			{
				var names = path.Split('/');
				var node = roots.FirstOrDefault(r => r.name == names[0]);
				for (int i = 1; node != null && i < names.Length; i++)
					node = node.transform.children.Select(c => c.gameObject).FirstOrDefault(c => c.name == names[i]);
				if (node == null)
					return null;
				if (type == typeof(GameObject) || type == typeof(Object))
					return node;
				var component = node.GetComponent(type);
				if (component == null)
					throw new InvalidDataException("'" + path + "' has no " + type.Name);
				return component;
			}
		}

		internal static Type FindType(string name)
		{
			if (types == null)
			{
				types = new Dictionary<string, Type>();
				foreach (var t in typeof(Serialization).Assembly.GetTypes())
					if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract)
						types[t.Name] = t;
			}
			if (!types.TryGetValue(name, out var type))
				throw new InvalidDataException("Unknown type '" + name + "'");
			return type;
		}

		internal static List<GameObject> LoadScene(string json)
		{
			var loader = new FileLoader();
			var roots = loader.BuildRoots(JArray.Parse(json));
			foreach (var root in roots)
				foreach (var go in root.transform.Subtree())
					go.isAsset = false;
			loader.ResolveReferences();
			return roots;
		}

		/// <summary>An asset file holds one object with a "type"; a prefab file holds a GameObject tree.</summary>
		internal static Object LoadFile(string json, Action<Object> register)
		{
			var loader = new FileLoader();
			var data = JObject.Parse(json);
			Object result;
			if (data["type"] != null)
			{
				result = loader.BuildAsset(data, register);
			}
			else
			{
				result = loader.BuildRoots(new JArray(data))[0];
				register(result);
			}
			loader.ResolveReferences();
			return result;
		}

		#endregion
	}
}
