/*
 * Capitalizes a string's first character by current-culture rules; null passes through unchanged.
 */
using System;

namespace BRATEDOR.Common.Globalization.Units
{
	internal static class StringExtension
	{
		public static string FirstLetterToUpper(this string str)
		{
			if (str == null)
			{
				return null;
			}
			if (str.Length > 1)
			{
				return char.ToUpper(str[0]) + str.Substring(1);
			}
			return str.ToUpper();
		}
	}
}
