using System;

namespace BelmeZa
{
	public static class EnumExtension
	{
		/// <summary>
		/// How many flags aValue holds: the bits set in its value.
		/// </summary>
		public static int FlagsCount(this Enum aValue)
		{
			long lBits = Convert.ToInt64(aValue);
			int lCount = 0;
			for (; lBits != 0; lBits &= lBits - 1)
			{
				lCount++;
			}
			return lCount;
		}
	}
}
