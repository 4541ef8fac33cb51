using System;

public static class StringUtils {
	/// <summary>
	/// Ordinal prefix test (no culture rules); a null string has no prefix.
	/// </summary>
	public static bool StartsWith(string s, string prefix) {
		return s != null && s.StartsWith(prefix, StringComparison.Ordinal);
	}
}
