using System;
using System.Diagnostics;
using System.Windows.Forms;

using PELTELOR.ElreVia.VisualToolsUtilities.Properties;
using PInvoke = PELTELOR.ElreVia.PInvoke;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{
    /// <summary>
    /// Base for services to be shown as menu/toolbar stdCommands
    /// </summary>
    public abstract class StdCommandBase
    {
        #region implementation of ICommand

        /// <summary>
        /// With no document open the command is disabled; otherwise the document decides by the
        /// command's Guid.
        /// </summary>
        public virtual bool Enabled(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            if (form.ControlAndModel == null)
                return false;
            return form.ControlAndModel.CanExecuteStandardCommand(CommandTypeGuid);
        }

        public virtual void Execute(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");

            // Callers must check Enabled first, since Execute does not handle a missing document.
            Debug.Assert(form.ControlAndModel != null, "form.ControlAndModel != null");
            form.ControlAndModel.ExecuteStandardCommand(CommandTypeGuid);
        }

        #endregion

        /// <summary>
        /// Derived classes override this to give the Guid sent to the open document.
        /// </summary>
        protected virtual Guid CommandTypeGuid { get; }
    }

    /// <summary>
    /// Base class for standard commands with built in AutomationPlatform behavior, where the AutomationPlatform command equivalent is executed on the control and in the main form. 
    /// </summary>
    /// <remarks>For example: StdCommand EditUndo: if the main form's control provides an edit control then the change is undoed by the AutomationPlatform. 
    /// Else the standard behavior of the AutomationPlatform edit control is executed. 
    /// So on the one hand if the Compiler log has the focus it is undoed as all AutomationPlatform edit controls, and on the other hand if the tree view has the focus, it is executed in the <see cref="ControlAndModelBase"/>.</remarks>
    public abstract class AutomationPlatformStdCommandEquivalent : StdCommandBase
    {
        protected abstract Guid EquivalentStdCommandGuid { get; }

        protected override Guid CommandTypeGuid { get { return EquivalentStdCommandGuid; } }
    }

    /// <summary>
    /// base for commands implemented directly by the AutomationPlatform form framework, which will be perform if...
    /// ...the form delegates it with <see cref="ControlAndModelBase"/>.ExecuteStandardCommand() or
    /// ...the .NET has the focus and it provides an edit control for special edit commands.
    /// For example: StdCommand EditUndo: if the main form's control provides an edit control the change is undoed by the AutomationPlatform. 
    /// </summary>
    /// <remarks>For example: StdCommand EditUndo: if the main form's control provides an edit control then the change is undoed by the AutomationPlatform. 
    /// Else and the standard behavior of the AutomationPlatform edit control is executed. 
    /// </remarks>
    public abstract class StdCommandWithStdControlSpecialHandling : AutomationPlatformStdCommandEquivalent
    {
        /// <summary>
        /// Window message sent to a focused text box or combo box in place of running the document
        /// command.
        /// </summary>
        protected abstract PInvoke.Msgs SpecialControlMsg { get; }
        protected abstract bool EnabledOnSpecialControl(Control special);

        #region implementation of ICommand

        /// <summary>
        /// A focused text field takes over the command, so the document is asked only when no such
        /// field has focus.
        /// </summary>
        public override bool Enabled(MainFormBase form)
        {
            Control special = GetSpecialControlIfFocused(form);
            if (special != null)
                return EnabledOnSpecialControl(special);
            else
                return base.Enabled(form);
        }

        public override void Execute(MainFormBase form)
        {
            Control special = GetSpecialControlIfFocused(form);
            if (special != null)
                ExecuteOnSpecialControl(special);
            else
                base.Execute(form);
        }

        #endregion

        #region implementation helper


        /// <summary>
        /// Sends the message synchronously to the control's window, which carries out the edit
        /// itself.
        /// </summary>
        private void ExecuteOnSpecialControl(Control special)
        {
            Debug.Assert(special != null, "special != null");
            PInvoke.User32.SendMessage(special.Handle, (int)SpecialControlMsg, 0, 0);
        }

        private Control GetSpecialControlIfFocused(MainFormBase form)
        {
            // The form can turn this off, in which case commands always go to the document.
            if (!form.CommandControlSpecialHandling)
                return null;

            IntPtr hWndFocus = PInvoke.User32.GetFocus();
            // Walks up the parents because focus can be on an inner child window, such as the edit
            // part of a combo box.
            for (Control comp = (hWndFocus != IntPtr.Zero ? Control.FromChildHandle(hWndFocus) : null); comp != null; comp = comp.Parent)
            {
                if (comp is TextBoxBase)
                    return comp;
                if (comp is ComboBox)
                    return comp;

            }
            return null;
        }

        #endregion
    }
}
