/*
 * Base class for command replacements. Every ICustomizedStandardCommand member except ExecuteBatch
 * and OriginalCommandGuid forwards unchanged to the original command, so a subclass only chooses
 * which command it replaces and what its batch run does. As a result the UI shows the original
 * command's name, icons, enabled state and visibility.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    abstract class DefaultCommandAdapter : ICustomizedStandardCommand
    {
        /// <summary>
        /// Identifies the standard command that the subclass customizes.
        /// </summary>
        public abstract System.Guid OriginalCommandGuid { get; }

        /// <summary>
        /// Subclasses decide whether and when to call originalCommand.ExecuteBatch.
        /// </summary>
        public abstract void ExecuteBatch(string[] arguments, ICommand originalCommand);

        /// <summary>
        /// Adding to and removing from the UI are left to the original command.
        /// </summary>
        public void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        /// <summary>
        /// bInvokedByContextMenu is ignored; the arguments come from the original command's
        /// parameterless CreateBatchArguments.
        /// </summary>
        public string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            return originalCommand.CreateBatchArguments();
        }

        public string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public bool GetEnabled(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }

        public void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }
    }
}
