/*
 * Registers the unique, optional command-line option whose value is the export file name. The
 * export command reads it through GetOption.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
	[TypeGuid("{E7AD4860-3786-4C74-8DFA-C32F8514395D}")]
	public class IecXchangeExportCommandLineOption : ICommandLineOptionDescription
	{
		/// <summary>
		/// The export command looks up this name through CommandLineManager.GetOption.
		/// </summary>
		internal const string CMDLINE_NAME = "iec6113110export";

		public bool Unique { get { return true; } }
		public string CmdName { get { return CMDLINE_NAME; } }
		public string CmdDescription { get { return Resources.IecXchangeExportOutputOption_Description; } }
		public bool Mandatory { get { return false; } }
		public string AliasFor { get { return string.Empty; } }
		public string DefaultValue { get { return string.Empty; } }
		/// <summary>
		/// Any value is accepted here. An empty value is rejected later in ExecuteBatch.
		/// </summary>
		public void Check(string value)
		{ }
	}
}
