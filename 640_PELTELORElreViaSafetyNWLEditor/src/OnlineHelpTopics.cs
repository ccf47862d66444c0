/*
 * Holds one constant string referencing a help topic inside a compiled help file.
 */
namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	public static class OnlineHelpTopics
	{
		internal static readonly string CTRL_NWL_EDITOR = "ELREVIA_Safety.chm::/sil3_fbd_editor.htm";
	}
}
