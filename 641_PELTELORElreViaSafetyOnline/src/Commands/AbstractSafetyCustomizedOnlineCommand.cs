// Written from its callers (the customized online commands in Commands/, in no part): the base of the safety
// versions of the platform's online commands. The host hands each call of the original command to the
// customization; what the derived commands do not override goes to the original command unchanged.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.SafetyOnline.Commands
{
    /// <summary>
    /// Base of the customized online commands of a safety application: the derived class names the original
    /// command (OriginalCommandGuid) and does its work in ExecuteBatchSpecific; the enabled state, batch
    /// command and batch arguments are the original command's unless the derived class overrides them.
    /// </summary>
    public abstract class AbstractSafetyCustomizedOnlineCommand : ICustomizedStandardCommand, ICustomizedCommand
    {
        /// <summary>Guid of the platform command that this command customizes.</summary>
        public abstract Guid OriginalCommandGuid { get; }

        /// <summary>Runs the command; called by ExecuteBatch with the original command.</summary>
        protected abstract void ExecuteBatchSpecific(string[] arguments, ICommand originalCommand);

        /// <summary>The enabled state; called by GetEnabled with the original command.</summary>
        protected virtual bool GetEnabledSpecific(ICommand originalCommand)
        {
            return originalCommand.Enabled;
        }

        public virtual string[] CreateBatchArguments(bool bInvokedByContextMenu, IStandardCommand originalCommand)
        {
            if (originalCommand is IStandardCommand2)
                return ((IStandardCommand2)originalCommand).CreateBatchArguments(bInvokedByContextMenu);
            return originalCommand.CreateBatchArguments();
        }

        public virtual string[] GetBatchCommand(ICommand originalCommand)
        {
            return originalCommand.BatchCommand;
        }

        public void ExecuteBatch(string[] arguments, ICommand originalCommand)
        {
            ExecuteBatchSpecific(arguments, originalCommand);
        }

        public bool GetEnabled(ICommand originalCommand)
        {
            return GetEnabledSpecific(originalCommand);
        }

        public virtual void AddedToUI(ICommand originalCommand)
        {
            originalCommand.AddedToUI();
        }

        public virtual void RemovedFromUI(ICommand originalCommand)
        {
            originalCommand.RemovedFromUI();
        }

        public virtual Guid GetCategory(ICommand originalCommand)
        {
            return originalCommand.Category;
        }

        public virtual string GetName(ICommand originalCommand)
        {
            return originalCommand.Name;
        }

        public virtual string GetDescription(ICommand originalCommand)
        {
            return originalCommand.Description;
        }

        public virtual string GetToolTipText(ICommand originalCommand)
        {
            return originalCommand.ToolTipText;
        }

        public virtual Icon GetSmallIcon(ICommand originalCommand)
        {
            return originalCommand.SmallIcon;
        }

        public virtual Icon GetLargeIcon(ICommand originalCommand)
        {
            return originalCommand.LargeIcon;
        }

        public virtual bool IsVisible(bool bContextMenu, ICommand originalCommand)
        {
            return originalCommand.IsVisible(bContextMenu);
        }
    }
}
