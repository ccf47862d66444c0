// The obfuscator's lookups of this assembly's hidden strings and constants. Their tables are not in
// the first commit, and hidden strings stay hidden: nothing here rebuilds or decodes them, so each
// lookup reports that its table is missing.
internal static class StringLiterals
{
	internal static string GetString(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}

internal static class EncryptedStringTable
{
	internal static string GetString(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}

internal static class StringConstants
{
	internal static string GetString2(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}

internal static class NumericConstants
{
	internal static int GetInt(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}

	internal static float GetFloat(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}

	internal static double GetDouble(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}
}

internal static class IntLiterals
{
	internal static int GetInt(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}
}

internal static class EmbeddedAssemblyLoader
{
	internal static int GetInt(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}

	internal static float GetFloat(int id)
	{
		throw new System.InvalidOperationException("Hidden constant table missing: " + id);
	}
}
