// Stand-in for UnityEngine.Object: names, deep-clone Instantiate, end-of-frame Destroy and Unity's null rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Object gives Unity's null rule, deep-clone Instantiate and scheduled Destroy. DontSave and
	/// HideAndDontSave here hold 4 and 13, whereas Unity gives them 52 and 61 and defines further
	/// flags.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		private string m_Name;
		internal bool m_Destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		/// <summary>
		/// Unique IDs are not guaranteed here, unlike Unity's, because RuntimeHelpers.GetHashCode
		/// can give two live objects the same value.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		#region Unity's null rule
		private static bool IsNull(Object aObject)
		{
			return ReferenceEquals(aObject, null) || aObject.m_Destroyed;
		}

		public static implicit operator bool(Object aObject) { return !IsNull(aObject); }

		public static bool operator ==(Object aLeft, Object aRight)
		{
			bool lLeftNull = IsNull(aLeft);
			bool lRightNull = IsNull(aRight);
			if (lLeftNull || lRightNull)
			{
				return lLeftNull && lRightNull;
			}
			return ReferenceEquals(aLeft, aRight);
		}

		public static bool operator !=(Object aLeft, Object aRight) { return !(aLeft == aRight); }

		public override bool Equals(object aOther)
		{
			if (aOther == null) return IsNull(this);
			return ReferenceEquals(this, aOther);
		}

		public override int GetHashCode() { return GetInstanceID(); }
		#endregion

		#region Instantiate
		public static Object Instantiate(Object aOriginal)
		{
			return Clone(aOriginal, null, null);
		}

		public static Object Instantiate(Object aOriginal, Vector3 aPosition, Quaternion aRotation)
		{
			return Clone(aOriginal, aPosition, aRotation);
		}

		public static T Instantiate<T>(T aOriginal) where T : Object
		{
			return (T)Clone(aOriginal, null, null);
		}

		private static Object Clone(Object aOriginal, Vector3? aPosition, Quaternion? aRotation)
		{
			if (IsNull(aOriginal))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject lSourceGo = aOriginal as GameObject ?? (aOriginal as Component)?.gameObject;
			if (lSourceGo == null)
			{
				Object lCopy = (Object)CloneValue(aOriginal, new Dictionary<object, object>(), true);
				lCopy.name = aOriginal.name + "(Clone)";
				return lCopy;
			}
			Dictionary<object, object> lMap = new Dictionary<object, object>();
			GameObject lClone = GameObject.CloneHierarchy(lSourceGo, null, lMap);
			lClone.name = lSourceGo.name + "(Clone)";
			foreach (KeyValuePair<object, object> lPair in new List<KeyValuePair<object, object>>(lMap))
			{
				if (lPair.Key is Component lSourceComponent && !(lSourceComponent is Transform))
				{
					CopyFields(lSourceComponent, lPair.Value, lMap, typeof(Component));
				}
			}
			if (aPosition.HasValue) lClone.transform.position = aPosition.Value;
			if (aRotation.HasValue) lClone.transform.rotation = aRotation.Value;
			lClone.Activate();
			return aOriginal is GameObject ? (Object)lClone : (Object)lMap[aOriginal];
		}

		internal static bool IsSerialized(FieldInfo aField)
		{
			if (aField.IsStatic || aField.IsInitOnly || aField.IsNotSerialized) return false;
			return aField.IsPublic || aField.GetCustomAttribute<SerializeField>() != null;
		}

		/// <summary>Copies the serialized fields, and all the state of the engine's own components.</summary>
		internal static void CopyFields(object aSource, object aTarget, Dictionary<object, object> aMap, Type aStopAt)
		{
			for (Type lType = aSource.GetType(); lType != null && lType != aStopAt && lType != typeof(object); lType = lType.BaseType)
			{
				bool lIsEngineState = lType.Assembly == typeof(Object).Assembly && lType != typeof(Behaviour);
				foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(lField) || (lIsEngineState && !lField.IsInitOnly))
					{
						lField.SetValue(aTarget, CloneValue(lField.GetValue(aSource), aMap, false));
					}
				}
			}
		}

		private static object CloneValue(object aValue, Dictionary<object, object> aMap, bool aCloneAsset)
		{
			if (aValue == null || aValue is string || aValue.GetType().IsPrimitive || aValue.GetType().IsEnum || aValue is Delegate) return aValue;
			object lMapped;
			if (aMap.TryGetValue(aValue, out lMapped)) return lMapped;
			if (aValue is Object && !aCloneAsset) return aValue;
			Type lType = aValue.GetType();
			if (aValue is Array lArray)
			{
				Array lCopy = Array.CreateInstance(lType.GetElementType(), lArray.Length);
				for (int i = 0; i < lArray.Length; i++) lCopy.SetValue(CloneValue(lArray.GetValue(i), aMap, false), i);
				return lCopy;
			}
			if (aValue is IList lList && lType.IsGenericType)
			{
				IList lCopy = (IList)Activator.CreateInstance(lType);
				foreach (object lItem in lList) lCopy.Add(CloneValue(lItem, aMap, false));
				return lCopy;
			}
			if (lType.IsValueType || lType.IsSerializable || aValue is Object)
			{
				object lCopy = lType.IsValueType ? aValue : Activator.CreateInstance(lType, true);
				aMap[aValue] = lCopy;
				CopyFields(aValue, lCopy, aMap, typeof(Object));
				return lCopy;
			}
			return aValue;
		}
		#endregion

		#region Destroy
		public static void Destroy(Object aObject)
		{
			Destroy(aObject, 0f);
		}

		public static void Destroy(Object aObject, float aDelay)
		{
			if (IsNull(aObject)) return;
			Engine.ScheduleDestroy(aObject, aDelay);
		}

		public static void DestroyImmediate(Object aObject)
		{
			if (IsNull(aObject)) return;
			aObject.DestroyNow();
		}

		internal virtual void DestroyNow()
		{
			m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object aObject)
		{
			GameObject lGo = aObject as GameObject ?? (aObject as Component)?.gameObject;
			if (lGo != null)
			{
				lGo.transform.root.gameObject.m_KeepOnLoad = true;
			}
		}
		#endregion

		#region Find
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> lFound = new List<T>();
			foreach (GameObject lGo in Engine.AllObjects())
			{
				if (lGo.activeInHierarchy) lFound.AddRange(lGo.GetComponents<T>());
			}
			return lFound.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject lGo in Engine.AllObjects())
			{
				if (!lGo.activeInHierarchy) continue;
				T lFound = lGo.GetComponent<T>();
				if (lFound != null) return lFound;
			}
			return null;
		}
		#endregion
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The type passed in is dropped here, whereas Unity's RequireComponent stores it and makes
	/// AddComponent add that component.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type aType) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string aMenu) { } }
	/// <summary>
	/// The minimum and maximum are dropped here, whereas Unity's RangeAttribute keeps them in
	/// public min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute { public RangeAttribute(float aMin, float aMax) { } }
}
