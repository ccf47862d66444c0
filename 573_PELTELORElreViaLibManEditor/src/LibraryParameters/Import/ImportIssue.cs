/*
 * Describes one problem found while importing a CSV file: the file, the kind of problem and a
 * display text. MapToSeverity sorts the kinds into severities, which set the summary dialog's
 * label and the issue icons. An empty file or a missing variable is Information. A wrong column
 * count, a missing list or an unexpected type is Error. Every other kind is Text.
 */
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Import
{
	[DebuggerDisplay("{AffectedCsvFile}: {KindOf} {Description}")]
	internal class ImportIssue
	{
		internal ImportIssue(string stAffectedCsvFilePath, EImportIssue eKindOf, string stDescription)
		{
			// Keeps only the bare name and appends ".csv" whatever the real extension, e.g.
			// "dir\Lib_P.txt" becomes "Lib_P.csv"; the summary groups issues by this string.
			AffectedCsvFile = Path.GetFileNameWithoutExtension(stAffectedCsvFilePath) + ".csv";
			KindOf = eKindOf;
			Description = stDescription;
		}

		internal string AffectedCsvFile { get; private set; }

		internal EImportIssue KindOf { get; private set; }

		internal string Description { get; private set; }


		internal static Severity MapToSeverity(EImportIssue eImportIssue)
		{
			switch (eImportIssue)
			{
				case EImportIssue.EmptyFile:
				case EImportIssue.VariableNotFound:
					return Severity.Information;

				case EImportIssue.UnexpectedNumberOfColumns:
				case EImportIssue.ParameterlistNotFound:
				case EImportIssue.UnexpectedType:
					return Severity.Error;

				default:
					return Severity.Text;
			}
		}
	}
}
