/*
 * Defines the project-wide variant of the replace command. It has the same help topics and base
 * class as ReplaceCommand, but uses its own strings and icon. It requires a primary project rather
 * than an editor view in front, and passes the project switch as its batch argument.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.FindReplace
{
	#region ReplaceProjectCommand

	[TypeGuid("{0D375192-1CD8-4207-8F2A-3640F4F2D031}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_replace.htm")]
	[AssociatedOnlineHelpTopic(@"core.FindReplace.FindReplace.chm::/Replace.htm")]
	public class ReplaceProjectCommand : AbstractReplaceCommand
	{
		/// <summary>
		/// "Project"
		/// </summary>
		public override string[] CreateBatchArguments()
		{
            // Builds a new array on each call, so a caller that changes it does not affect later
            // results.
            return new string[] { Common.CmdSwitch_Project };
		}

		public override string ToolTipText
		{
			get { return this.Description; }
		}

		public override string Description
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceProject_Description"); }
		}

		public override string Name
		{
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ReplaceProject_Name"); }
		}

		public override bool Enabled
		{
            // Requires an open primary project; no editor view has to be in front. Frame is
            // checked before Projects is read.
            get { return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Projects.PrimaryProject != null; }
		}

		public override Icon SmallIcon
		{
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.FindReplace.Resources.ReplaceProjectSmall.ico"); }
		}
		
		#region BatchCommmand

		private static readonly string[] BATCH_COMMAND = new string[] { "edit", "replace", "project" };

		public override string[] BatchCommand { get { return BATCH_COMMAND; } }

		#endregion
	}

	#endregion
}
