using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using System.IO;
using PELTELOR.ElreVia;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;

namespace Lanrovel.PlcDesigner.Essential.Plugin.Commands
{
    /// <summary>
    /// Replaces only the display name of the built-in project import command; everything else,
    /// including execution, is passed to the original command.
    /// </summary>
    [TypeGuid("{FF89CBE8-C6B1-4BA8-9910-0A5FE83B6149}")]
    public class CommandProjectImportOverride : ICustomizedStandardCommand
    {
        // Command Category: File
        // Command `Project import`
        private readonly Guid GUID_PROJECT_IMPORT = new Guid("{10d76368-2418-4935-b52e-4eea72cedbe8}");

        #region ICustomizedStandardCommand Members

        /// <summary>
        /// Documented in interface ICommand
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            // Arguments come unchanged from the original, so batch calls behave as they do without
            // the override.
            string[] res = originalCommand.CreateBatchArguments();
            return res;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public Guid OriginalCommandGuid
        {
            get
            {
                return GUID_PROJECT_IMPORT;
            }
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public void AddedToUI(ICommand originalCommand)
        {
            // Forwarded so the original command keeps its own UI setup and teardown.
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public string GetName(ICommand originalCommand)
        {
            // The only member not taken from the original command; description and tooltip still
            // show the original text.
            return Properties.Resources.CommandElreviaImport;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public System.Drawing.Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public System.Drawing.Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        /// <summary>
        /// Documented in interface ICustomizedCommand
        /// </summary>
        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            // Execution is left fully to the original import command.
            originalCommand.ExecuteBatch(arguments);
        }

        #endregion
    }
}
