/*
 * Declares the commands for editing a style's entry tree (adding a child or sibling, moving an
 * entry up or down, sorting) plus validation, together with their shared group. Five of the six
 * derive from StdCommand and define only name, tooltip, icon, shortcut, group and ordinal. The
 * validation command implements ICommand itself: it is enabled only while a style is loaded and
 * reports the result of StyleControlAndModel.Validate through the message service. Every command
 * returns StyleCommandGroup.Singleton as its group.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualTools;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.VisualToolsUtilities.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.VisualStylesEditor.Properties;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.VisualStylesEditor.Commands
{
    [TypeGuid("{8745DA4E-1F85-49A4-925A-286458F7ACD1}")]
    public class StyleAddChildCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.StyleCreateChildEntry_Name; }
        }

        public string Tooltip
        {
            get { return Resources.StyleCreateChildEntry_Tooltip; }
        }

        /// <summary>
        /// The icon is fetched through IconHelper on every read of the property, not cached.
        /// </summary>
        public Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("CreateNewChildEntry.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return new CommandShortcut(Shortcut.CtrlB); }
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 100; }
        }
    }

    [TypeGuid("{5630E871-17B0-4F5B-8798-C20E949C2585}")]
    public class StyleAddSiblingCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.StyleCreateSiblingEntry_Name; }
        }

        public string Tooltip
        {
            get { return Resources.StyleCreateSiblingEntry_Tooltip; }
        }

        public Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("CreateNewSiblingEntry.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return new CommandShortcut(Shortcut.CtrlI); }
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 200; }
        }
    }

    /// <summary>
    /// Move down uses 30100 and move up 30200, well apart from the create commands at 100 and 200.
    /// </summary>
    [TypeGuid("{9F79831F-24E1-4C5C-8D4C-A404B3606F3C}")]
    public class StyleMoveDownCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.StyleMoveDown_Name; }
        }

        public string Tooltip
        {
            get { return Resources.StyleMoveDown_Tooltip; }
        }

        public Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("MoveDown.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return new CommandShortcut(Shortcut.AltDownArrow); }
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 30100; }
        }
    }

    [TypeGuid("{536BECF2-EA64-40BD-9826-5DD7D68200D2}")]
    public class StyleMoveUpCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.StyleMoveUp_Name; }
        }

        public string Tooltip
        {
            get { return Resources.StyleMoveUp_Tooltip; }
        }

        public Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("MoveUp.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return new CommandShortcut(Shortcut.AltUpArrow); }
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 30200; }
        }
    }

    /// <summary>
    /// The only entry-tree command here without a shortcut; ordinal 60000 falls between the move
    /// commands and validation.
    /// </summary>
    [TypeGuid("{417A33AA-6326-4269-AE2C-C0ECFC8E4076}")]
    public class StyleSortOrderCommand : StdCommand, ICommand
    {
        public string Name
        {
            get { return Resources.StyleSortOrder_Name; }
        }

        public string Tooltip
        {
            get { return Resources.StyleSortOrder_Tooltip; }
        }

        public Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("SortOrder.ico"); }
        }

        public ICommandShortcut OptionalShortcut
        {
            get { return null; }
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 60000; }
        }
    }

    [TypeGuid("{13B36B4B-8E7F-4FE9-9A0C-78934A9B8DB9}")]
    public class StyleValidateCommand : ICommand
    {
        /// <summary>
        /// Validate returns null for a valid style and error text otherwise; each outcome goes to
        /// its own message kind with its own dialog id. The cast assumes a StyleControlAndModel is
        /// loaded, which Enabled guards only by requiring a non-null ControlAndModel.
        /// </summary>
        public void Execute(MainFormBase form)
        {
            string validationErrors = (form.ControlAndModel as StyleControlAndModel).Validate();
            if (validationErrors == null)
                SystemInstances.MessageService.Information(Resources.Validation_Ok, "VisualStylesEditor_StyleValidation_Ok");
            else
                SystemInstances.MessageService.Error(validationErrors, "VisualStylesEditor_StyleValidation_Error");
        }

        public string Name
        {
            get { return PELTELOR.VisualStylesEditor.Properties.Resources.StyleValidate_Name; }
        }

        public string Tooltip
        {
            get { return PELTELOR.VisualStylesEditor.Properties.Resources.StyleValidate_Tooltip; }
        }

        public System.Drawing.Icon OptionalIcon
        {
            get { return IconHelper.GetIcon("Validate.ico"); }
        }

        /// <summary>
        /// Ctrl+Shift+V; like the other shortcuts, it is built anew on each read.
        /// </summary>
        public ICommandShortcut OptionalShortcut
        {
            get { return new CommandShortcut(Shortcut.CtrlShiftV); }
        }

        /// <summary>
        /// Disabled when no style is open; a null form throws rather than returning false.
        /// </summary>
        public bool Enabled(MainFormBase form)
        {
            if (form == null)
                throw new ArgumentNullException("form");
            return form.ControlAndModel != null;
        }

        public ICommandGroup Group
        {
            get { return StyleCommandGroup.Singleton; }
        }

        public int Ordinal
        {
            get { return 90000; }
        }
    }

    /// <summary>
    /// Shared group for the entry commands; its ordinal 3000 is below the localization group's
    /// 4000.
    /// </summary>
    public class StyleCommandGroup : ICommandGroup
    {
        public static readonly ICommandGroup Singleton = new StyleCommandGroup();

        public string Name
        {
            get { return Resources.Styles; }
        }

        public int Ordinal
        {
            get { return 3000; }
        }
    }
}
