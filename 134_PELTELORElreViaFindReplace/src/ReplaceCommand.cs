/*
 * Defines the replace command for the active editor. It takes its name, description and tooltip
 * from localized strings and its icon from an embedded resource. It is enabled only while an
 * editor view is in front. As a batch command it is "edit replace" with no arguments.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FindReplace
{
	#region Replace

	[TypeGuid("{1B03871F-4700-48c4-904F-ADCAA4A5BC6D}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_replace.htm")]
	[AssociatedOnlineHelpTopic(@"core.FindReplace.FindReplace.chm::/Replace.htm")]
	public class ReplaceCommand : AbstractReplaceCommand
	{
		/// <summary>
		/// Passes no switch, unlike the project variant, which adds "Project".
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			return new string[0];
		}

		public override string ToolTipText
		{
			get { return this.Description; }
		}

		public override string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Description"); }
		}

		public override string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceView_Caption"); }
		}

		public override bool Enabled
		{
            // Frame is checked first, so EditorViewInFront is never read on a null frame.
            get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null; }
		}

		public override Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceSmall.ico"); }
		}
		
		#region Batch COM command

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "replace" };

		private static readonly string[] BATCH_ARGS = new string[0];

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}

	#endregion
}
