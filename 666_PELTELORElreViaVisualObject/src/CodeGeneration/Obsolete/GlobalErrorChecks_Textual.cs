/*
 * Turns the errors gathered by the base GlobalErrorChecks into text of inline error directives.
 * ErrorMessages appends a missing-profile error, one positioned error per not-installed element,
 * one per duplicate id, and finally a compiler-version error.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisualElemRepository;
	using System.Text;

	public class GlobalErrorChecks_Textual : GlobalErrorChecks
	{
		#region Constructors

		public GlobalErrorChecks_Textual(CodeGenContext cgCon) : base(cgCon, null)
		{
		}

		#endregion

		#region Public Properties

		public override bool NoErrors
		{
			// An unsupported compiler version counts as an error even when the base check finds
			// none.
			get { return base.NoErrors && CompilerVersions.GE_V35_1; }
		}

		public string ErrorMessages
		{
			get
			{
				if (NoErrors)
				{
					return string.Empty;
				}

				StringBuilder sb = new StringBuilder();

				if (_stMissingProfileError != null)
				{
					sb.Append(string.Format("{{error '{0}'}}", _stMissingProfileError));
				}

				GenerateMissingElementsError(sb);

				GenerateDuplicateIdsErrors(sb);

				if (!CompilerVersions.GE_V35_1)
				{
					sb.Append(string.Format("{{error '{0}'}}", Strings.CompilerVersion_Unsupported));
				}

				return sb.ToString();
			}
		}

		#endregion

		#region Private Methods

		private string GetPositionedError(string stError, VisualElemIndexOrID elemIndexOrID)
		{
			VisualSourcePosition vsp = VisualSourcePosition.GetCompilePositionForElement(elemIndexOrID);
			vsp.AnyGeneratedMethod = true;
			return string.Format("{0}{1}", vsp.PositionPragma, stError);
		}

		private void GenerateMissingElementsError(StringBuilder sb)
		{
			foreach (MissingElementInfo elem in _notInstalledElements)
			{
				string s = string.Format(Strings.VisuElemNotInstalled_Pattern, elem.Name);
				string error = string.Format("{{error '{0}' show_compile}}", s);
				sb.AppendLine(GetPositionedError(error, elem.IndexOrID));
			}
		}

		private void GenerateDuplicateIdsErrors(StringBuilder sb)
		{
			foreach (VisualElemIndexOrID id in _duplicateElementIds)
			{
				string s = string.Format("{{error '{0}' show_compile}}", Strings.DuplicateElementIds_Error);
				sb.AppendLine(GetPositionedError(s, id));
			}
		}

		#endregion
	}
}
