/*
 * Turns a serializable path-and-name reference into a loaded asset through Resources.Load, caching
 * it in a field that is never serialized. ERDataAttribute stores such a reference on an enum
 * field, and ToRData reads it back by reflection, so an enum value can name an asset.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A resource reference: a folder under Resources, an asset name and its type. target loads the asset
	/// once. Two RData are equal when path and name are.
	/// </summary>
	[Serializable]
	public class RData
	{
		[SerializeField]
		private string m_Path;
		[SerializeField]
		private string m_Name;
		/// <summary>
		/// Holds the type's FullName rather than an assembly-qualified name, which is why target
		/// has to try more than one lookup.
		/// </summary>
		[SerializeField]
		private string m_Type;

		/// <summary>
		/// Not serialized, so after deserialization this starts null and target loads the asset
		/// again.
		/// </summary>
		[NonSerialized]
		private UnityEngine.Object m_Target;

		public RData()
		{
		}

		public RData(string aPath, string aName, Type aType)
		{
			m_Path = aPath;
			m_Name = aName;
			m_Type = aType == null ? null : aType.FullName;
		}

		public string path
		{
			get { return m_Path; }
		}

		public string name
		{
			get { return m_Name; }
		}

		public string FullPath
		{
			// Path "Screens" and name "HUD" give "Screens/HUD"; an empty path gives just "HUD".
			get { return string.IsNullOrEmpty(m_Path) ? m_Name : m_Path + "/" + m_Name; }
		}

		public UnityEngine.Object target
		{
			get
			{
				// Unity's == also counts a destroyed asset as null, so it is loaded again. A load
				// that found nothing is retried on every access, and an empty name never loads.
				if (m_Target == null && !IsNullOrEmpty(this))
				{
					// The FullName is tried in the UnityEngine assembly first, then as given; if
					// neither resolves, any Object at the path is loaded.
					Type lType = m_Type == null ? null : (Type.GetType(m_Type + ", UnityEngine") ?? Type.GetType(m_Type));
					m_Target = Resources.Load(FullPath, lType ?? typeof(UnityEngine.Object));
				}
				return m_Target;
			}
		}

		public static bool IsNullOrEmpty(RData aData)
		{
			return aData == null || string.IsNullOrEmpty(aData.m_Name);
		}

		public override bool Equals(object aOther)
		{
			RData lOther = aOther as RData;
			return lOther != null && lOther.m_Path == m_Path && lOther.m_Name == m_Name;
		}

		public override int GetHashCode()
		{
			// Uses the same two fields as Equals, so equal references hash alike; the type plays
			// no part.
			return (m_Path ?? "").GetHashCode() ^ (m_Name ?? "").GetHashCode();
		}

		public override string ToString()
		{
			return FullPath;
		}
	}

	/// <summary>
	/// Puts an RData on an enum value; ERDataUtil.ToRData reads it back.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ERDataAttribute : Attribute
	{
		public RData Data { get; private set; }

		public ERDataAttribute(string aPath, string aName, Type aType)
		{
			Data = new RData(aPath, aName, aType);
		}
	}

	public static class ERDataUtil
	{
		public static RData ToRData(this Enum aValue)
		{
			// GetCustomAttributes builds new attribute instances on each call, so each call
			// returns a fresh RData whose cached target is not shared.
			ERDataAttribute lAttribute = aValue.GetType().GetField(aValue.ToString()).GetCustomAttributes(typeof(ERDataAttribute), false) is ERDataAttribute[] lFound && lFound.Length > 0 ? lFound[0] : null;
			return lAttribute == null ? null : lAttribute.Data;
		}
	}
}
