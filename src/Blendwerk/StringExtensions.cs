/*
 * Capitalises only the first character of a string and leaves the rest unchanged. Null and empty
 * strings are returned as they are.
 */
using System;
using Java.Lang;
using Android.Sax;

namespace Blendwerk {
	public static class StringExtensions {
		public static string ToUpperFirst(this string str) {
			if (string.IsNullOrEmpty(str)) {
				return str;
			}
			if (str.Length == 1) {
				return str.ToUpper();
			}
			// ToUpper follows the current culture, unlike the invariant variant below.
			return str[0].ToString().ToUpper() + str.Substring(1);
		}
		public static string ToUpperFirstInvariant(this string str) {
			if (string.IsNullOrEmpty(str)) {
				return str;
			}
			if (str.Length == 1) {
				return str.ToUpperInvariant();
			}
			return str[0].ToString().ToUpperInvariant() + str.Substring(1);
		}
	}
}
