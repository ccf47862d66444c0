namespace ELREVIA.AssemblyAnalyzer
{
	/// <summary>
	/// An immutable pair of an entry kind and its text, fixed at construction.
	/// </summary>
	internal struct LogEntry
	{
		internal readonly LogEntryType Type;
		internal readonly string Text;

		internal LogEntry(LogEntryType type, string text)
		{
			Type = type;
			Text = text;
		}
	}
}
