/*
 * Mapping entry that also stores a block-paste flag and its text; this class only holds them.
 */
namespace PELTELOR.ElreVia.Safety.LogicalIO
{
	public class SafetyLogicalIOMappingEntryForCopyPaste : SafetyLogicalIOMappingEntry
	{
		private bool _blockPaste;
		public bool WasBlockPaste
		{
			get { return _blockPaste; }
			set { _blockPaste = value; }
		}

		private string _blockPasteText;
		public string BlockPasteText
		{
			get { return _blockPasteText; }
			set { _blockPasteText = value; }
		}
	}
}
