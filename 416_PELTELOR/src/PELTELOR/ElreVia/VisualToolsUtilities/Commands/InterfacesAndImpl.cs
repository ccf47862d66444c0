/*
 * Defines the File and Edit menu commands and the two groups they belong to. Each command reports
 * a name, tooltip and optional icon from resources, an optional shortcut, a shared group instance
 * and an ordinal. All Edit commands except redo inherit focus-dependent behaviour. When the form
 * allows special handling and a text box or combo box has focus, they judge enablement from that
 * control and run by sending it a window message. Otherwise they ask the form's ControlAndModel to
 * check and run the standard command named by their GUID. The File commands are always enabled,
 * always disabled or gated on the form's ControlAndModel, and their Execute methods do nothing
 * here, so subclasses must override them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

namespace PELTELOR.ElreVia.VisualToolsUtilities.Commands
{

    /// <summary>
    /// Holds one WinForms Shortcut value that is fixed at construction and can only be read
    /// afterwards.
    /// </summary>
    public class CommandShortcut : ICommandShortcut
    {
        private Shortcut _shortcut;

        public CommandShortcut(Shortcut shortcut)
        {
            _shortcut = shortcut;
        }

        #region implementation of ICommandShortcut

        public Shortcut Shortcut { get { return _shortcut; } }

        #endregion

        
    }

    /// <summary>
    /// Group shared by all File commands in this file through its Singleton field; its display name
    /// comes from the resources.
    /// </summary>
    public class FileCommandGroup : ICommandGroup
    {
        #region implementation of ICommandGroup

        public string Name { get { return Resources.File; } }
        public int Ordinal { get { return 1000; } }

        #endregion

        /// <summary>
        /// Single shared instance; every File command below returns this same object from Group
        /// instead of creating its own.
        /// </summary>
        public readonly static ICommandGroup Singleton = new FileCommandGroup();
    }

    /// <summary>
    /// Undo with a focused text box is enabled only while the box reports CanUndo, and it runs by
    /// sending WM_UNDO. A focused combo box also takes this path, but the TextBoxBase cast gives
    /// null, so undo is disabled there.
    /// </summary>
    public class EditUndoCommand : StdCommandWithStdControlSpecialHandling, ICommand
    {
        #region implementation of ICommand

        public string Name { get { return Resources.EditUndo_Name; } }
        public string Tooltip { get { return Resources.EditUndo_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditUndo; } }
        /// <summary>
        /// A new CommandShortcut is built on every read of this property, as in all the other
        /// commands here.
        /// </summary>
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlZ); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal { get { return 100; } }

        #endregion

        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid
        {
            // Identifies the standard command passed to ControlAndModel.CanExecuteStandardCommand
            // and ExecuteStandardCommand when no text box or combo box has focus.
            get { return new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"); }
        }

        protected override PInvoke.Msgs SpecialControlMsg
        {
            get { return PInvoke.Msgs.WM_UNDO; }
        }

        protected override bool EnabledOnSpecialControl(Control special)
        {
            TextBoxBase txt = special as TextBoxBase;
            return txt != null && txt.CanUndo;
        }
        #endregion
    }

    /// <summary>
    /// Redo derives only from AutomationPlatformStdCommandEquivalent, unlike the other Edit
    /// commands, so it never inspects the focused control. Enablement and execution always go
    /// through ControlAndModel with this GUID, and redo is disabled when the form has no
    /// ControlAndModel.
    /// </summary>
    public class EditRedoCommand : AutomationPlatformStdCommandEquivalent, ICommand
    {
        #region implementation of ICommand
        public string Name { get { return Resources.EditRedo_Name; } }
        public string Tooltip { get { return Resources.EditRedo_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditRedo; } }
        public ICommandShortcut OptionalShortcut {  get { return new CommandShortcut(Shortcut.CtrlY); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal{get{return 200;}}

      	#endregion
      
        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid{get{return new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");}}

        #endregion
    }

    /// <summary>
    /// Cut sends WM_CUT to a focused text box or combo box, and otherwise delegates to the
    /// ControlAndModel standard command.
    /// </summary>
    public class EditCutCommand : StdCommandWithStdControlSpecialHandling, ICommand
    {
        #region implementation of ICommand

        public string Name { get { return Resources.EditCut_Name; } }
        public string Tooltip { get { return Resources.EditCut_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditCut; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlX); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal { get { return 30100; } }

        #endregion

        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid
        {
            get { return new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}"); }
        }
        protected override PInvoke.Msgs SpecialControlMsg { get { return PInvoke.Msgs.WM_CUT; } }
        /// <summary>
        /// Enabled on a focused text box only when text is selected: SelectionLength 0 gives false
        /// and 4 gives true. A focused combo box gives false because the cast to TextBoxBase yields
        /// null.
        /// </summary>
        protected override bool EnabledOnSpecialControl(Control special)
        {
            TextBoxBase txt = special as TextBoxBase;
            return txt != null && txt.SelectionLength > 0;
        }
        #endregion
    }

    /// <summary>
    /// Copy follows the same selection rule as cut and sends WM_COPY to the focused control.
    /// </summary>
    public class EditCopyCommand : StdCommandWithStdControlSpecialHandling, ICommand
    {
        #region implementation of ICommand

        public string Name { get { return Resources.EditCopy_Name; } }
        public string Tooltip { get { return Resources.EditCopy_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditCopy; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlC); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal { get { return 30200; } }

        #endregion

        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid
        {
            get { return new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}"); }
        }
        protected override PInvoke.Msgs SpecialControlMsg { get { return PInvoke.Msgs.WM_COPY; } }
        protected override bool EnabledOnSpecialControl(Control special)
        {
            TextBoxBase txt = special as TextBoxBase;
            return txt != null && txt.SelectionLength > 0;
        }
        #endregion
    }

    public class EditPasteCommand : StdCommandWithStdControlSpecialHandling, ICommand
    {
        #region implementation of ICommand

        public string Name { get { return Resources.EditPaste_Name; } }
        public string Tooltip { get { return Resources.EditPaste_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditPaste; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlV); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal { get { return 30300; } }

        #endregion

        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid
        {
            get { return new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}"); }
        }
        protected override PInvoke.Msgs SpecialControlMsg { get { return PInvoke.Msgs.WM_PASTE; } }
        /// <summary>
        /// Any focused TextBoxBase enables paste, with or without a selection; a focused combo box
        /// leaves paste disabled.
        /// </summary>
        protected override bool EnabledOnSpecialControl(Control special)
        {
            return special is TextBoxBase;
        }
        #endregion
    }

    public class EditDeleteCommand : StdCommandWithStdControlSpecialHandling, ICommand
    {
        #region implementation of ICommand

        public string Name { get { return Resources.EditDelete_Name; } }
        public string Tooltip { get { return Resources.EditDelete_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.EditDelete; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.Del); } }
        public ICommandGroup Group { get { return EditCommandGroup.Singleton; } }
        public int Ordinal { get { return 30400; } }

        #endregion

        #region implementation of abstract methods

        protected override Guid EquivalentStdCommandGuid
        {
            get { return new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}"); }
        }
        /// <summary>
        /// Delete sends WM_CLEAR to the focused control and, like cut and copy, needs a non-empty
        /// text box selection to be enabled.
        /// </summary>
        protected override PInvoke.Msgs SpecialControlMsg { get { return PInvoke.Msgs.WM_CLEAR; } }
        protected override bool EnabledOnSpecialControl(Control special)
        {
            TextBoxBase txt = special as TextBoxBase;
            return txt != null && txt.SelectionLength > 0; 
        }
        #endregion
    }

    /// <summary>
    /// Group shared by all Edit commands in this file through its Singleton field.
    /// </summary>
    public class EditCommandGroup : ICommandGroup
    {
        #region implementation of ICommandGroup

        public string Name { get { return Resources.Edit; } }
        public int Ordinal { get { return 2000; } }

        #endregion

        public readonly static ICommandGroup Singleton = new EditCommandGroup();
    }

    /// <summary>
    /// New-file command that is always enabled and can also be reached through the batch option
    /// named below.
    /// </summary>
    public class FileNewCommand : ICommandBatchCallable
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileNew_Name; } }
        public virtual string Tooltip { get { return Resources.FileNew_Tooltip; } }
        public bool Enabled(MainFormBase form) { return true; }
        public Icon OptionalIcon { get { return Resources.FileNew; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlN); } }
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 100; } }

        #endregion

        #region implementation of ICommand

        /// <summary>
        /// The interactive call forwards to the two-argument overload with a new plain object as
        /// args. That base overload does nothing, so a subclass must override one of the two for
        /// the command to act.
        /// </summary>
        public virtual void Execute(MainFormBase form) 
        { 
            Execute(form, new object());
        }

        #endregion

        #region implementation of ICommandWithArgs

        /// <summary>
        /// Name of the batch option tied to this command, returned unchanged.
        /// </summary>
        public string NecessaryBatchOption {get{ return "newwithbase";}}

        /// <summary>
        /// Base file new command needs no args
        /// </summary>
        /// <returns>new object[0]</returns>
        public object GetArgsForInteractiveCall(MainFormBase form) {return new object[0];}

        public virtual void Execute(MainFormBase form, object args) { }

        #endregion
    }

    public class FileOpenCommand : ICommand
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileOpen_Name; } }
        public virtual string Tooltip { get { return Resources.FileOpen_Tooltip; } }
        public bool Enabled(MainFormBase form) { return true; }
        public Icon OptionalIcon { get { return Resources.FileOpen; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlO); } }
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 200; } }

        #endregion

        #region implementation of ICommand

        public virtual void Execute(MainFormBase form) { }

        #endregion
    }

    public class FileCloseCommand : ICommand
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileClose_Name; } }
        public virtual string Tooltip { get { return Resources.FileClose_Tooltip; } }
        /// <summary>
        /// Throws ArgumentNullException for a null form. Otherwise the command is enabled whenever
        /// a ControlAndModel is loaded, read-only or not.
        /// </summary>
        public bool Enabled(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            return form.ControlAndModel != null;
        }
        public Icon OptionalIcon { get { return null; } }
        public ICommandShortcut OptionalShortcut { get { return null; } }
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 300; } }

        #endregion

        #region implementation of ICommand

        public virtual void Execute(MainFormBase form) { }

        #endregion
    }

    public class FileSaveCommand : ICommand
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileSave_Name; } }
        public virtual string Tooltip { get { return Resources.FileSave_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.FileSave; } }
        public ICommandShortcut OptionalShortcut { get { return new CommandShortcut(Shortcut.CtrlS); } }
        /// <summary>
        /// Needs a loaded ControlAndModel that is not Readonly. For example, a read-only model
        /// disables Save while Save As stays enabled.
        /// </summary>
        public bool Enabled(MainFormBase form) 
        {
			if (form == null)
				throw new ArgumentNullException("form");
			return form.ControlAndModel != null && !form.ControlAndModel.Readonly; 
		}
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 30100; } }

        #endregion

        #region implementation of ICommand

        public virtual void Execute(MainFormBase form) { }

        #endregion
    }

    public class FileSaveAsCommand : ICommand
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileSaveAs_Name; } }
        public virtual string Tooltip { get { return Resources.FileSaveAs_Tooltip; } }
        public Icon OptionalIcon { get { return null; } }
        public ICommandShortcut OptionalShortcut { get { return null; } }
        public bool Enabled(MainFormBase form) 
        {
			if (form == null)
				throw new ArgumentNullException("form");
			return form.ControlAndModel != null; 
		}
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 30200; } }

        #endregion

        #region implementation of ICommand

        public virtual void Execute(MainFormBase form) { }

        #endregion
    }

    public class FileSaveAndInstallCommand : ICommand
    {
        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileSaveAndInstall_Name; } }
        public virtual string Tooltip { get { return Resources.FileSaveAndInstall_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.FileSaveAndInstall; } }
        public ICommandShortcut OptionalShortcut { get { return null; } }
        /// <summary>
        /// Uses the same rule as Save: a loaded model that is not read-only.
        /// </summary>
        public bool Enabled(MainFormBase form) 
        {
			if (form == null)
				throw new ArgumentNullException("form");
			return form.ControlAndModel != null && !form.ControlAndModel.Readonly; 
		}
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 30300; } }

        #endregion

        #region implementation of ICommand

        public virtual void Execute(MainFormBase form) { }

        #endregion
    }

    /// <summary>
    /// Recent-files list command. By default it has no sub-commands (null) and is disabled;
    /// subclasses override the virtual members to supply entries and to act in Execute(form, args).
    /// </summary>
    public class FilePickListCommand : IListCommand
    {
        #region implementation of IListCommand

        public virtual IEnumerable<string> SubCommands { get { return null; } }

        public virtual void Execute(MainFormBase form, object args) { }

        #endregion

        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.RecentFiles_Name; } }
        public virtual string Tooltip { get { return Resources.RecentFiles_Tooltip; } }
        public Icon OptionalIcon { get { return null; } }
        public ICommandShortcut OptionalShortcut { get { return null; } }
        public virtual bool Enabled(MainFormBase form) { return false; }
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 60000; } }

        #endregion
    }

    /// <summary>
    /// Batch-callable command that is always enabled; its interactive args are null and its
    /// execution is left to subclasses.
    /// </summary>
    public class FileOpenAsCopyCommand : ICommandBatchCallable
    {
        #region implementation of ICommandWithArgs

        public virtual void Execute(MainFormBase form, object args) { }
		
		#endregion

        #region implementation of ICommandBase

        public virtual string Name { get { return Resources.FileOpenAsCopy_Name; } }
        public virtual string Tooltip { get { return Resources.FileOpenAsCopy_Tooltip; } }
        public Icon OptionalIcon { get { return Resources.FileOpenAsCopy; } }
        public ICommandShortcut OptionalShortcut { get { return null; } }
        public bool Enabled(MainFormBase form) { return true; }
        public ICommandGroup Group { get { return FileCommandGroup.Singleton; } }
        public int Ordinal { get { return 250; } }

        #endregion

        #region implementation of ICommandWithArgs

        public string NecessaryBatchOption {get{ return "openwithcopy";}}

        ///<summary>No args are needed</summary>
        public virtual object GetArgsForInteractiveCall(MainFormBase form) {return null;}
        #endregion
    }
}
