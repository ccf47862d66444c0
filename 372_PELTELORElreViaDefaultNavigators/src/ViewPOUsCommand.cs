using System;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.NavigatorControl;
using System.Resources;
using System.Drawing;

using PELTELOR.ElreVia.DefaultNavigators;

using PELTELOR.ElreVia.Core.References;

namespace PELTELOR.ElreVia.DefaultNavigators
{
	/// <summary>
	/// Command to show the POUs navigator...
	/// </summary>
	/// <remarks>
	/// The command that is registered under the GUID 'GUID_CATEGORY_VIEWCOMMANDCATEGORY'
	/// and is shown in the menu under 'View'-'POUs'.
	/// </remarks>
    [TypeGuid("{92D4EBF6-B699-42ee-AC5E-3C533024EB69}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_pous.htm")]
	[AssociatedOnlineHelpTopic("core.defaultNavigators.View.chm::/POUs_View.htm")]
	public class ViewPOUsCommand : AbstractViewCommand
	{
		#region [protected] Properties
		/// <summary>
		/// Icon to show in 'large icon mode'
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public override System.Drawing.Icon LargeIcon
		{
			get
			{
                // The resource name must match the full embedded resource name. It is resolved
                // from the assembly of the runtime type.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.POUsLarge.ico");
			}
		}

		/// <summary>
		/// Localized descriptive text of the command.
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public override string Description
		{
			get
			{
                // The text is read from the Strings resources on every access, so it follows the
                // current resource lookup.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUs_Description");
			}
		}

		/// <summary>
		/// Localized name of the command
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public override string Name
		{
			get
			{
                // Name also serves as the tooltip text, through AbstractViewCommand.ToolTipText.
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "POUs_Name");
			}
		}

		/// <summary>
		/// Icon to show in 'small icon mode'
		/// </summary>
		/// <exception cref="ResourceException">
		/// A resource read error occurs.
		/// </exception>
		public override System.Drawing.Icon SmallIcon
		{
			get
			{
                // The resource name must match the embedded icon's full name exactly, including
                // its namespace and folder path.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DefaultNavigators.Resources.POUsSmall.ico");
            }
		}
		#endregion

        /// <summary>Batch command.</summary>
        private static readonly string[] BATCH_COMMAND = { "view", "pous"};

        /// <summary>Batch command.</summary>
        public override string[] BatchCommand
        {
            // The words "view pous" identify this command in batch mode; it takes no further
            // arguments.
            get {return BATCH_COMMAND;}
        }

        /// <summary>The Guid of the interactive command POUsPlusCommand.</summary><remarks>Needed to implement the abstract method AbstractViewCommand.FactoryGuid.</remarks>
        private static readonly Guid GUID_POUSNAVIGATORFACTORY = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");

        /// <summary>The Guid of the interactive command POUsPlusCommand.</summary><remarks>Needed to implement the abstract method AbstractViewCommand.FactoryGuid.</remarks>
        protected override Guid FactoryGuid
        {
            get
            {
                // ExecuteBatch passes this GUID to Frame.OpenView, so it must equal the GUID under
                // which the POUs navigator factory is registered.
                return GUID_POUSNAVIGATORFACTORY;
            }
        }
	}
}
