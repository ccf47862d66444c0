/*
 * Concrete trace configuration command, invoked in batch as "visual traceconfig", that targets the
 * trace element currently selected in the visual editor. Visibility, the dialog and the write-back
 * all come from the base class.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	using PELTELOR.ElreVia.VisualEditor;
	using APEnvironment = PELTELOR.ElreVia.VisualEditor.APEnvironment;
	using Strings = PELTELOR.ElreVia.VisualEditor.Strings;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// The command to configure trace managers, which are not used globally.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_configure_trace.htm")]
	[TypeGuid("{C2737C84-CEAD-4248-9229-7325CBC9141E}")]
	public sealed class TraceConfigCommand : CmpTraceMgrUsingElementConfigCommand
	{
		#region IStandardCommand Members

		/// <summary>
		/// The words of the batch command path, returned unchanged by BatchCommand.
		/// </summary>
		private static readonly string[] BATCH_COMMAND = new string[] { "visual", "traceconfig" };

		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND as string[]; }
		}

		public override System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.VisualEditor.Resources.TraceSmall.ico"); }
		}

		/// <summary>
		/// Retrieve the visual element to invoke the configuration for.
		/// </summary>
		protected override IVisualElem8 GetVisualElemToConfigure(VisualEditor editor)
		{
			// A null selection hides the command through IsVisible.
			return editor.CurrentlySelectedTrace;
		}

		public override string Name
		{
			get { return Strings.TraceConfig_Name; }
		}
		#endregion
	}
}
