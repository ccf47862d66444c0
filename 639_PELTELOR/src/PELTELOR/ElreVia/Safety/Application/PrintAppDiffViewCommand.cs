using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;

using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
	/// <summary>
	/// Prints the active Safety DiffViewer
	/// </summary>
	[TypeGuid("{C4687D73-CFD2-4E38-BD5F-33130E8C0AED}")]
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_compare_print.htm")]
	public partial class PrintAppDiffViewCommand : AbstractSafetyAppAndTaskCommand
	{
		/// <summary>
		/// initializes a new instance of <code>PrintAppDiffViewCommand</code>
		/// </summary>
		public PrintAppDiffViewCommand()
		{
		}

		/// <summary>
		/// Returns whether this command is enabled.
		/// </summary>
		public override bool Enabled
		{
			// Enabled only while a safety compare view is in front, so the command cannot run with
			// nothing to print.
			get { return GetAppDiffViewerInFront() != null; }
		}

		/// <summary>
		/// Returns this command's name.
		/// </summary>
		public override string Name
		{
			get { return StringsSafety.PrintDiffViewCommandName; }
		}

		/// <summary>
		/// Returns this command's description.
		/// </summary>
		public override string Description
		{
			get { return StringsSafety.PrintDiffViewCommandDescription; }
		}

		/// <summary>
		/// Returns the batch command's parameters.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>Execute this command in batch mode.</summary>
		/// <param name="arguments">The command's arguments.</param>
		/// <exception cref="ArgumentNullException">No print engine is available.</exception>
		public override void ExecuteBatch(string[] arguments)
		{
			SafetyAppDiffViewer viewer = GetAppDiffViewerInFront();

			if (viewer != null)
			{
				// Base batch handling runs only when a viewer exists; with no viewer in front the
				// call does nothing at all.
				base.ExecuteBatch(arguments);

				IPrintEngine printEngine = APEnvironment.CreatePrintEngine();

				if (printEngine == null)
				{
					// A missing print engine is reported as an exception rather than skipped, so a
					// batch run does not end quietly without output.
					throw new ArgumentNullException("PrintEngine");
				}

				// The cast assumes every SafetyAppDiffViewer implements IPrintableObject; if it
				// does not, this throws InvalidCastException.
				printEngine.Print((IPrintableObject)viewer);
			}
		}

		/// <summary>
		/// Batch arguments "app printdiffview" select this command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] {
				"app",
				"printdiffview",
			};
	}
}
