// The obfuscator's lookup of this assembly's hidden strings. Its table is not in the first commit,
// and hidden strings stay hidden: nothing here rebuilds or decodes them, so each lookup reports
// that its table is missing.
internal static class StringResolver
{
	internal static string GetString(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}
