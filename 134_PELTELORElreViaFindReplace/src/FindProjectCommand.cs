/*
 * Defines the project variant of the find command, shown as "edit find project" in batch mode. It
 * reuses the base ExecuteBatch, which closes any replace view and opens the find view. Its single
 * "Project" argument makes that view open with project scope.
 */
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{BB8CC53C-9F28-46EA-A8DF-0DB140C2B325}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/find_command.htm")]
	public class FindProjectCommand : AbstractFindCommand
	{
		/// <summary>
		/// The third path element keeps this batch command distinct from the plain "edit find"
		/// command.
		/// </summary>
		private static readonly string[] BATCH_COMMAND =
			new string[] { "edit", "find", "project" };
		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		public override string[] CreateBatchArguments()
		{
			// The base ExecuteBatch compares this argument exactly with "Project" and then passes
			// bProject as true to UpdateSettings.
			return new string[] { "Project" };
		}

		#region ICommand Members

		public override bool Enabled
		{
			get
			{
				// No editor view has to be in front: a frame and a primary project are enough.
				return (APEnvironment.Engine.Frame != null
					&& APEnvironment.Engine.Projects.PrimaryProject != null);
			}
		}
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindProject_Name");
			}
		}
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindProject_Description");
			}
		}
		public override string ToolTipText
		{
			get { return Description; }
		}
		public override System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(),
					"PELTELOR.ElreVia.FindReplace.Resources.FindProjectSmall.ico");
			}
		}
		#endregion
	}
}
