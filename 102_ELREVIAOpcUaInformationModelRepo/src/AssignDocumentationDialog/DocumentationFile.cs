/*
 * Wraps a PDF FileInfo together with the model it is assigned to. Equality and hashing depend only
 * on FileInfo, so the assigned model does not affect comparisons. ToString shows the file, plus
 * the model's display name once one is assigned.
 */
using System.IO;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	public class DocumentationFile
	{
		#region Constructor
		internal DocumentationFile(FileInfo fileInfo)
		{
			this.FileInfo = fileInfo;
		}
		#endregion

		#region Properties
		internal FileInfo FileInfo { get; private set; }
		internal IOpcUaInformationModelIdentification InformationModel { get; set; }
		#endregion

		#region ToString/Equals/GetHashCode
		public override string ToString()
		{
			string strFile = FileInfo.ToString();
			if (InformationModel != null)
			{
				string strIm = DisplayNameHelper.BuildDisplayName(InformationModel, false);
				return string.Format(Strings.DocumentationAssignedTo, strFile, strIm);
			}
			return strFile;
		}
		/// <summary>
		/// Returns false for null or for other types. Two wrappers are equal when their FileInfo
		/// objects are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			DocumentationFile comp = obj as DocumentationFile;
			if (comp == null)
				return false;
			return comp.FileInfo.Equals(this.FileInfo);
		}
		public override int GetHashCode()
		{
			return FileInfo.GetHashCode();
		}
		#endregion
	}
}
