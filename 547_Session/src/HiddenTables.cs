// The obfuscator's lookups of this assembly's hidden strings and constants. Their tables are not in
// the first commit, and hidden strings stay hidden: nothing here rebuilds or decodes them, so each
// lookup reports that its table is missing.
internal static class StringTable
{
	internal static string GetString(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}

internal static class NumberConstants
{
	internal static int GetInt32(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}

	internal static double GetDouble(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}
}
