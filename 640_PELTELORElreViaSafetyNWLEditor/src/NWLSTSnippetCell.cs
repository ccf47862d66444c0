namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Summary description for NWLSTSnippetCell.
	/// </summary>
	internal class NWLSTSnippetCell : NWLTextCell
	{
	}
}
