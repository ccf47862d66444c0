using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.EditCommands
{
    /// <summary>
    /// Shared dispatch logic for the standard edit commands; it holds static members only.
    /// </summary>
    internal abstract class StandardCommandHelper
    {
        /// <summary>
        /// Prüft, ob die aktive Ansicht den Fokus hat, und verwendet deren <see cref="IView.CanExecuteStandardCommand">CanExecuteStandardCommand</see>-Methode
        /// um festzustellen, ob das Kommando der gegebenen GUID ausgeführt werden kann.
        /// </summary>
        /// <param name="commandGuid">Die GUID des Standardkommandos.</param>
        /// <returns> <c>true</c>, wenn die aktive Ansicht den Fokus hat und gegebenes Kommando ausführbar ist, sonst <c>false</c>.</returns>
        public static bool IsEnabled(Guid commandGuid)
        {
            // The view is consulted only while its control contains focus, so a command never
            // reaches an unfocused view.
            return APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.ActiveView != null &&
                APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus && APEnvironment.Engine.Frame.ActiveView.CanExecuteStandardCommand(commandGuid);
        }

		/// <summary>
		/// Checkt ob eines der Kommandos der Category <see cref="EditClipboardCommandCategory"/> enabled ist
		/// </summary>
		/// <returns><c>true</c> falls mindestens eines der Kommandos enabled ist, sonst <c>false</c></returns>
        public static bool AnyEnabled()
        {
			// True as soon as any clipboard-group command is enabled; with no commands in the
			// group the result is false.
			foreach (ICommand cmd in APEnvironment.Engine.CommandManager.GetCommands(EditClipboardCommandCategory.Guid))
			{
				bool enabled;
				// Prefers the manager's cached enabled state by GUID when ICommandManager3 is
				// available, and otherwise evaluates the command's Enabled property.
				ICommandManager3 cmdMgr3 = APEnvironment.Engine.CommandManager as ICommandManager3;
				if (cmdMgr3 != null)
				{
					Guid guid = Core.Components.TypeGuidAttribute.FromObject(cmd).Guid;
					enabled = cmdMgr3.GetCommandEnabled(guid);
				}
				else
					enabled = cmd.Enabled;
				if (enabled)
					return true;
			}
			return false;
		}

        /// <param name="commandGuid">Kommando-Guid, das an ExecuteStandardCommand der aktiven Ansicht weitergeleitet wird.</param>
        /// <param name="batchCommand">Kommandostring</param>
        /// <param name="arguments">Parameter</param>
        public static void ExecuteBatch(Guid commandGuid, string[] batchCommand, string[] arguments)
        {
            if (batchCommand == null)
                throw new ArgumentNullException("batchCommand");
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Standard commands take no batch arguments; any argument is rejected.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(batchCommand, arguments.Length, 0);
            // With no frame there is no interactive UI, so the batch call fails.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(batchCommand);
            // With no focused active view the call does nothing and raises no error.
            if (APEnvironment.Engine.Frame.ActiveView != null && APEnvironment.Engine.Frame.ActiveView.Control.ContainsFocus)
                APEnvironment.Engine.Frame.ActiveView.ExecuteStandardCommand(commandGuid);
        }

        /// <summary>
        /// Returns the first focused SynEd editor or text box that handles the command itself, or
        /// null when the view should handle it instead.
        /// </summary>
        public static object GetFocusedTextEditorIfHandlesCmdDirectly(Guid gdCmd)
        {
			foreach (Control ctrl in UIHelper.GetFocusedUiElements<Control>())
			{
				//in order to avoid problems for third parties who have not recompiled their code we check for type's fullname instead of using TypeGuid attribute
				if (ctrl.GetType().FullName == strSynEditor) 
				{
					// For the editor, suppression is asked of its parent; for a text box it is
					// asked of the control itself.
					ISuppressStandardControlHandling sscs = ctrl.Parent as ISuppressStandardControlHandling;
					if (sscs != null)
						if (sscs.HandleStandardCommandByView(gdCmd))
							return null;
					// A suppressing parent that declines the command still leaves the editor to
					// handle it.
					return ctrl;
				}
				else if (ctrl is TextBoxBase)
				{
					ISuppressStandardControlHandling sscs2 = ctrl as ISuppressStandardControlHandling;
					if (sscs2 == null || !sscs2.HandleStandardCommandByView(gdCmd))
						return ctrl;
				}
			}
			return null;
        }

        /// <summary>
        /// Full type name used for all reflection matches; it must equal the editor's namespace and
        /// class name exactly.
        /// </summary>
        internal const string strSynEditor = "PELTELOR.ElreVia.Controls.Controls.SynEdControl";
    }
}
