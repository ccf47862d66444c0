/*
 * Describes a standard UI command for the symbol configuration object: its category, its localized
 * name and description, and fixed UI properties. It is always enabled and visible, supplies no
 * icons and offers no batch command. ExecuteBatch, AddedToUI and RemovedFromUI have empty bodies.
 */
using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
	/// <summary>
	/// Command for the symbol configuration object
	/// Reference: Online Help for
	/// <list type="bullet">
	/// <item>elrevia.chm::/_fenvavel_symbolconfiguration.htm</item>
    /// <item>core.symbolconfigobject.symbolconfiguration.chm::/core_symbolconfigobject_symbolconfiguration_home.htm</item>
	/// </list>
	/// </summary>
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_symbolconfiguration.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.symbolconfigobject.symbolconfiguration.chm::/core_symbolconfigobject_symbolconfiguration_home.htm")]
    [TypeGuidAttribute("{E3E55EEB-4706-4834-A075-4BC2188C7313}")]
    public class UpdateSymbolsCommand : IStandardCommand
{
        /// <summary>
        /// Fixed category guid that groups this command with other commands sharing the same
        /// category.
        /// </summary>
        private static readonly Guid ONLINE_COMMAND_CATEGORY_GUID = new Guid("{8DDBE3C7-2966-4ba9-A27B-7DB46265241D}");

        /// <summary>
        /// Get command category.
        /// </summary>
        public Guid Category
        {
            get
            {
                return ONLINE_COMMAND_CATEGORY_GUID;
            }
        }

        public string Name
        {
            get
            {
                return Strings.SymbolConfig_Command_Update_Name;
            }
        }

        public string Description
        {
            get
            {
                return Strings.SymbolConfig_Command_Update_Description;
            }
        }

        public string ToolTipText
        {
            get
            {
                // The tooltip repeats the localized command name.
                return Name;
            }
        }

        public Icon SmallIcon
        {
            get
            {
                // No icon is supplied; LargeIcon returns this same value.
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return SmallIcon;
            }
        }

        public bool Enabled
        {
            get
            {
                // Enabled in every state and visible in every context, including context menus.
                return true;
            }
        }

        public bool IsVisible(bool bContextMenu)
        {
            return true;
        }

        public string[] BatchCommand
        {
            get
            {
                // Returns no batch command name, and CreateBatchArguments returns an empty array.
                return null;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
        
        }

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        public void AddedToUI()
        {
            
        }

        public void RemovedFromUI()
        {
            
        }
    }
}
