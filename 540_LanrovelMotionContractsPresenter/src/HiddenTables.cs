// The obfuscator's lookups of this assembly's hidden strings and packed resources. Their tables are not in
// the first commit, and hidden strings stay hidden: nothing here rebuilds or decodes them, so each
// lookup reports that its table is missing.
internal static class StringDecoder
{
	internal static string GetDecodedString(int id)
	{
		throw new System.InvalidOperationException("Hidden string table missing: " + id);
	}
}

internal static class StreamCodec
{
	internal static void Decompress(System.IO.Stream input, System.IO.Stream output)
	{
		throw new System.InvalidOperationException("Hidden resource table missing");
	}
}

internal static class xxystehysyibiopqt
{
	internal static string lnn
	{
		get { throw new System.InvalidOperationException("Hidden string table missing: lnn"); }
	}

	internal static string ozo
	{
		get { throw new System.InvalidOperationException("Hidden string table missing: ozo"); }
	}
}
