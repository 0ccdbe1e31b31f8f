// Stand-in for UnityEngine.Resources: registered assets first, then the game's data files under Resources/ (a prefab, with components, "GameObject" settings and "children", or a ScriptableObject, whose serialized fields take the file's values; "./a/b" names an object inside the prefab), then a prefab named after the path's last segment. A null serialized Object field of such an asset gets a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Resources
	{
		internal static bool s_BuildingAsset;
		private static GameObject s_Root;
		private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		/// <summary>Stand-in entry: puts an asset under a path, as the asset database would hold it.</summary>
		public static void Register(string aPath, Object aAsset) { s_Registered[aPath] = aAsset; }

		/// <summary>Stand-in entry: makes a GameObject that is an asset (a prefab), not a scene object.</summary>
		public static GameObject NewPrefab(string aName, params Type[] aComponents)
		{
			bool lWas = s_BuildingAsset;
			s_BuildingAsset = true;
			try { return new GameObject(aName, aComponents); }
			finally { s_BuildingAsset = lWas; }
		}

		internal static void Reset()
		{
			s_Registered.Clear();
			s_Cache.Clear();
		}

		public static Object Load(string aPath) { return Load(aPath, typeof(Object)); }
		public static T Load<T>(string aPath) where T : Object { return Load(aPath, typeof(T)) as T; }

		public static Object Load(string aPath, Type aType)
		{
			Object lAsset;
			if (!s_Registered.TryGetValue(aPath, out lAsset) && !s_Cache.TryGetValue(aPath, out lAsset))
			{
				string lFile = Path.Combine(AppContext.BaseDirectory, "Resources", aPath + ".json");
				// Unity's Resources.Load returns null when nothing sits at the path; here a path
				// with no registered asset and no data file still goes to BuildByName, so a
				// missing asset often comes back as a built object instead of null.
				lAsset = File.Exists(lFile) ? BuildFromData(aPath, File.ReadAllText(lFile)) : BuildByName(aPath, aType);
				if (lAsset != null) s_Cache[aPath] = lAsset;
			}
			return lAsset != null && aType.IsInstanceOfType(lAsset) ? lAsset : null;
		}


		private static string LastSegment(string aPath)
		{
			int lSlash = aPath.LastIndexOf('/');
			return lSlash < 0 ? aPath : aPath.Substring(lSlash + 1);
		}

		#region Types by name
		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		internal static Type FindType(string aName)
		{
			Type lFound;
			if (s_Types.TryGetValue(aName, out lFound)) return lFound;
			foreach (Assembly lAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] lTypes;
				try { lTypes = lAssembly.GetTypes(); } catch (ReflectionTypeLoadException e) { lTypes = e.Types; }
				foreach (Type lType in lTypes)
				{
					if (lType != null && !lType.IsAbstract && (lType.Name == aName || lType.FullName == aName) && typeof(Object).IsAssignableFrom(lType)) lFound = lType;
				}
			}
			s_Types[aName] = lFound;
			return lFound;
		}
		#endregion

		#region Building assets
		private static Object BuildByName(string aPath, Type aType)
		{
			string lName = LastSegment(aPath);
			Type lType = FindType(lName);
			if (lType != null && typeof(ScriptableObject).IsAssignableFrom(lType))
			{
				ScriptableObject lObject = ScriptableObject.CreateInstance(lType);
				AddPlaceholders(lObject, null);
				return lObject;
			}
			if (lType != null && typeof(MonoBehaviour).IsAssignableFrom(lType)) return BuildPrefab(lName, new[] { lType });
			// Where Unity would give null, an unknown name requested as Object or GameObject gets
			// an empty prefab here, and other Object types get a blank instance when they have a
			// parameterless constructor.
			if (aType == typeof(Object) || aType == typeof(GameObject)) return BuildPrefab(lName, new Type[0]);
			return Blank(aType, lName);
		}

		private static Object BuildFromData(string aPath, string aJson)
		{
			using (JsonDocument lDocument = JsonDocument.Parse(aJson))
			{
				foreach (JsonProperty lProperty in lDocument.RootElement.EnumerateObject())
				{
					Type lType = FindType(lProperty.Name);
					if (lType != null && typeof(ScriptableObject).IsAssignableFrom(lType))
					{
						ScriptableObject lObject = ScriptableObject.CreateInstance(lType);
						lObject.name = LastSegment(aPath);
						Fill(lObject, lProperty.Value);
						AddPlaceholders(lObject, null);
						return lObject;
					}
				}
				GameObject lPrefab = BuildNode(aPath, LastSegment(aPath), lDocument.RootElement);
				s_Root = lPrefab;
				FillNode(lPrefab, lDocument.RootElement);
				s_Root = null;
				return lPrefab;
			}
		}

		/// <summary>Builds one object of a prefab's data: its components (keys naming classes), "GameObject" (tag,
		/// layer, active) and "children" (name to node).</summary>
		private static GameObject BuildNode(string aPath, string aName, JsonElement aNode)
		{
			List<Type> lTypes = new List<Type>();
			foreach (JsonProperty lProperty in aNode.EnumerateObject())
			{
				if (lProperty.Name == "GameObject" || lProperty.Name == "children") continue;
				Type lType = FindType(lProperty.Name);
				if (lType == null) throw new InvalidDataException("Resources/" + aPath + ".json names an unknown class " + lProperty.Name);
				lTypes.Add(lType);
			}
			GameObject lObject = NewPrefab(aName, lTypes.ToArray());
			JsonElement lValues;
			if (aNode.TryGetProperty("GameObject", out lValues))
			{
				if (lValues.TryGetProperty("tag", out JsonElement lTag)) lObject.tag = lTag.GetString();
				if (lValues.TryGetProperty("layer", out JsonElement lLayer)) lObject.layer = lLayer.GetInt32();
				if (lValues.TryGetProperty("active", out JsonElement lActive)) lObject.SetActive(lActive.GetBoolean());
			}
			if (aNode.TryGetProperty("children", out lValues))
			{
				foreach (JsonProperty lChild in lValues.EnumerateObject()) BuildNode(aPath, lChild.Name, lChild.Value).transform.SetParent(lObject.transform, false);
			}
			return lObject;
		}

		private static void FillNode(GameObject aObject, JsonElement? aNode)
		{
			JsonElement lValues;
			foreach (Component lComponent in aObject.m_Components.ToArray())
			{
				if (aNode.HasValue && aNode.Value.TryGetProperty(lComponent.GetType().Name, out lValues)) Fill(lComponent, lValues);
				if (lComponent is MonoBehaviour) AddPlaceholders(lComponent, lComponent.transform);
			}
			if (aNode.HasValue && aNode.Value.TryGetProperty("children", out lValues))
			{
				foreach (JsonProperty lChild in lValues.EnumerateObject()) FillNode(aObject.transform.Find(lChild.Name).gameObject, lChild.Value);
			}
		}

		private static GameObject BuildPrefab(string aName, Type[] aTypes)
		{
			GameObject lPrefab = NewPrefab(aName, aTypes);
			FillNode(lPrefab, null);
			return lPrefab;
		}

		private static IEnumerable<FieldInfo> SerializedFields(object aTarget)
		{
			for (Type lType = aTarget.GetType(); lType != null && lType != typeof(MonoBehaviour) && lType != typeof(ScriptableObject) && lType != typeof(object); lType = lType.BaseType)
			{
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Object.IsSerialized(lField)) yield return lField;
				}
			}
		}

		/// <summary>Null Object fields get blank placeholders; null lists, strings and serializable classes
		/// get empty values, as Unity's serializer leaves them.</summary>
		private static void AddPlaceholders(object aTarget, Transform aParent)
		{
			foreach (FieldInfo lField in SerializedFields(aTarget))
			{
				if (lField.GetValue(aTarget) != null) continue;
				Type lType = lField.FieldType;
				object lValue = null;
				if (aParent == null && (typeof(Component).IsAssignableFrom(lType) || typeof(GameObject) == lType))
				{
					continue;
				}
				// Unity's serializer leaves an unassigned Object reference null; here, on a
				// prefab's MonoBehaviours, GameObject and Component fields get new child objects
				// named after the field, and other Object fields get blanks, so code that checks
				// such a field for null finds it set.
				if (typeof(GameObject) == lType)
				{
					GameObject lChild = NewPrefab(lField.Name);
					lChild.transform.SetParent(aParent, false);
					lValue = lChild;
				}
				else if (typeof(Component).IsAssignableFrom(lType) && !lType.IsAbstract && lType != typeof(Transform))
				{
					GameObject lChild = NewPrefab(lField.Name, lType);
					lChild.transform.SetParent(aParent, false);
					lValue = lChild.GetComponent(lType);
				}
				else if (typeof(Object).IsAssignableFrom(lType))
				{
					lValue = Blank(lType, lField.Name);
				}
				else
				{
					lValue = EmptyValue(lType);
				}
				if (lValue != null) lField.SetValue(aTarget, lValue);
			}
		}

		private static object EmptyValue(Type aType)
		{
			if (aType == typeof(string)) return "";
			if (aType.IsArray) return Array.CreateInstance(aType.GetElementType(), 0);
			if (typeof(IList).IsAssignableFrom(aType) && aType.IsGenericType) return Activator.CreateInstance(aType);
			if (aType.IsClass && aType.IsSerializable && !typeof(Delegate).IsAssignableFrom(aType) && aType.GetConstructor(Type.EmptyTypes) != null) return Activator.CreateInstance(aType);
			return null;
		}

		private static Object Blank(Type aType, string aName)
		{
			if (aType.IsAbstract || aType.GetConstructor(Type.EmptyTypes) == null || typeof(Component).IsAssignableFrom(aType)) return null;
			Object lBlank = typeof(ScriptableObject).IsAssignableFrom(aType) ? ScriptableObject.CreateInstance(aType) : (Object)Activator.CreateInstance(aType);
			lBlank.name = aName;
			return lBlank;
		}
		#endregion

		#region Values from data
		private static void Fill(object aTarget, JsonElement aValues)
		{
			foreach (JsonProperty lProperty in aValues.EnumerateObject())
			{
				FieldInfo lField = null;
				foreach (FieldInfo lCandidate in SerializedFields(aTarget))
				{
					if (lCandidate.Name == lProperty.Name) { lField = lCandidate; break; }
				}
				PropertyInfo lSetter = lField == null && !(aTarget is MonoBehaviour) ? aTarget.GetType().GetProperty(lProperty.Name) : null;
				if (lField == null && (lSetter == null || !lSetter.CanWrite)) throw new InvalidDataException(aTarget.GetType().Name + " has no serialized field " + lProperty.Name);
				if (lField != null) lField.SetValue(aTarget, Convert(lProperty.Value, lField.FieldType));
				else lSetter.SetValue(aTarget, Convert(lProperty.Value, lSetter.PropertyType));
			}
		}

		/// <summary>An object of the prefab being built, by its path from the prefab's root ("./a/b").</summary>
		private static Object InPrefab(string aPath, Type aType)
		{
			Transform lFound = s_Root.transform.Find(aPath);
			if (lFound == null) throw new InvalidDataException(s_Root.name + " has no child " + aPath);
			return aType == typeof(GameObject) ? (Object)lFound.gameObject : lFound.GetComponent(aType);
		}

		private static object Convert(JsonElement aValue, Type aType)
		{
			if (aValue.ValueKind == JsonValueKind.Null) return null;
			if (aType == typeof(string))
			{
				JsonElement lFile;
				if (aValue.ValueKind == JsonValueKind.Object && aValue.TryGetProperty("file", out lFile))
				{
					return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, lFile.GetString()));
				}
				return aValue.GetString();
			}
			if (aType.IsEnum) return aValue.ValueKind == JsonValueKind.String ? Enum.Parse(aType, aValue.GetString()) : Enum.ToObject(aType, aValue.GetInt32());
			if (aType.IsPrimitive) return System.Convert.ChangeType(aValue.ValueKind == JsonValueKind.True || aValue.ValueKind == JsonValueKind.False ? (object)aValue.GetBoolean() : aValue.GetDouble(), aType);
			if (typeof(Object).IsAssignableFrom(aType)) return aValue.GetString().StartsWith("./") ? InPrefab(aValue.GetString().Substring(2), aType) : Load(aValue.GetString(), aType);
			if (aType.IsArray)
			{
				Array lArray = Array.CreateInstance(aType.GetElementType(), aValue.GetArrayLength());
				int i = 0;
				foreach (JsonElement lItem in aValue.EnumerateArray()) lArray.SetValue(Convert(lItem, aType.GetElementType()), i++);
				return lArray;
			}
			if (typeof(IList).IsAssignableFrom(aType) && aType.IsGenericType)
			{
				IList lList = (IList)Activator.CreateInstance(aType);
				foreach (JsonElement lItem in aValue.EnumerateArray()) lList.Add(Convert(lItem, aType.GetGenericArguments()[0]));
				return lList;
			}
			object lObject = Activator.CreateInstance(aType, true);
			Fill(lObject, aValue);
			return lObject;
		}
		#endregion
	}
}
