/*
 * Registers the unique, optional command-line option whose value is the import file name. The
 * import command reads it in CommandLineOptionActive.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.IecXchange
{
	[TypeGuid("{4F9B62F9-6C11-4BFC-8A08-82459F1802A0}")]
	public class IecXchangeImportCommandLineOption : ICommandLineOptionDescription
	{
		/// <summary>
		/// CommandLineOptionActive looks up this name through CommandLineManager.GetOption.
		/// </summary>
		internal const string CMDLINE_NAME = "iec6113110import";

		public bool Unique { get { return true; } }
		public string CmdName { get { return CMDLINE_NAME; } }
		public string CmdDescription { get { return Resources.IecXchangeImportOption_Description; } }
		public bool Mandatory { get { return false; } }
		public string AliasFor { get { return string.Empty; } }
		public string DefaultValue { get { return string.Empty; } }
		/// <summary>
		/// Any value is accepted here. An empty value simply makes the import command use the file
		/// dialog.
		/// </summary>
		public void Check(string value)
		{
		}
	}
}
