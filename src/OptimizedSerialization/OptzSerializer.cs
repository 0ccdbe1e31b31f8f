/*
 * The stream holds no type tag, so each Read must use the same T, in the same order, as its Write;
 * an int or a float takes four bytes and a bool takes one.
 */
using System;
using System.IO;

namespace OptimizedSerialization
{
	/// <summary>
	/// Reads and writes one value of T (int, float or bool) with a BinaryReader or BinaryWriter.
	/// </summary>
	public static class OptzSerializer<T>
	{
		public static void Read(BinaryReader aReader, ref T aValue)
		{
			object lValue;
			// The branch is picked by T, so an unsupported T throws before any byte is read, and
			// aValue is left unchanged.
			if (typeof(T) == typeof(int))
			{
				lValue = aReader.ReadInt32();
			}
			else if (typeof(T) == typeof(float))
			{
				lValue = aReader.ReadSingle();
			}
			else if (typeof(T) == typeof(bool))
			{
				lValue = aReader.ReadBoolean();
			}
			else
			{
				throw new NotSupportedException("OptzSerializer cannot read " + typeof(T).Name);
			}
			// The unboxing cast always works because lValue was read as exactly T.
			aValue = (T)lValue;
		}

		public static void Write(BinaryWriter aWriter, T aValue)
		{
			object lValue = aValue;
			// A null value matches none of these tests, so it throws.
			if (lValue is int)
			{
				aWriter.Write((int)lValue);
			}
			else if (lValue is float)
			{
				aWriter.Write((float)lValue);
			}
			else if (lValue is bool)
			{
				aWriter.Write((bool)lValue);
			}
			else
			{
				throw new NotSupportedException("OptzSerializer cannot write " + typeof(T).Name);
			}
		}
	}
}
