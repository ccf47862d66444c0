/*
 * Defines the find command, shown as "edit find" in batch mode, whose action comes from the base
 * ExecuteBatch: it closes any replace view and opens the find view. The command passes no
 * arguments, so the view opens without project scope. Name, description and icon are read from the
 * engine's resources.
 */
using System.Text;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.FindReplace
{
	[TypeGuid("{6E684418-BFB4-4ff0-AB89-385AA724BB03}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_find.htm")]
	[AssociatedOnlineHelpTopic("core.FindReplace.FindReplace.chm::/find_command.htm")]
	public class FindCommand : AbstractFindCommand
	{
		private static readonly string[] BATCH_COMMAND =
			new string[] { "edit", "find" };
		public override string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}

		/// <summary>
		/// With no arguments, the base ExecuteBatch sets bProject to false, so the find view opens
		/// without project scope.
		/// </summary>
		public override string[] CreateBatchArguments()
		{
			return new string[] { };
		}

		#region ICommand Members

		public override bool Enabled
		{
			get
			{
				// The null-conditional operator makes this false both when there is no frame and
				// when no editor view is in front.
				return (APEnvironment.Engine.Frame?.EditorViewInFront != null);
			}
		}
		public override string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindView_Caption");
			}
		}
		public override string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),
					"FindView_Description");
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
					"PELTELOR.ElreVia.FindReplace.Resources.FindSmall.ico");
			}
		}
		#endregion
	}
}
