/*
 * Holds two export switches: plain-text declarations and folder structure.
 */
namespace ELREVIA.IecXchange
{
	public class ExportSettings : IIecXchangeExportSettings
	{
		#region IIecXchangeExportSettings implementation
		public bool ExportDeclarationsAsPlainText { get; set; }
		public bool ExportFolderStructure { get; set; }
		#endregion
	}
}
