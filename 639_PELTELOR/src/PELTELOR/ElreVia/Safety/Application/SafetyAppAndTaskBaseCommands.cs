using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety.Application
{
    /// <summary>
    /// Command category of the Safety App and Task commands
    /// </summary>
    [TypeGuid("{E8F8C78C-6988-4feb-8D5C-23DE462EFB47}")]
    [StorageVersionAttribute("3.4.4.70")]
    public class SafetyAppAndTaskCommandCategory : ICommandCategory
    {
        public string Text { get { return StringsSafety.AppAndTaskCategoryText; } }
        public string Description { get { return StringsSafety.AppAndTaskCategoryDescription; } }

        // Liefert die TypeGuid der Kategorie, auf die die Commands verweisen
        public static Guid Guid
        {
            // Reads the Guid from the TypeGuid attribute on this class, so the commands' Category
            // always matches the category registration. Indexing [0] throws if the attribute is
            // removed.
            get { return ((TypeGuidAttribute)typeof(SafetyAppAndTaskCommandCategory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
    }

    /// <summary>
    /// Base class of a SafetyAPP or SafetyTask commands.
    /// </summary>
    /// 
    public abstract class AbstractSafetyAppAndTaskCommand : IStandardCommand
    {
        /// <summary>
        /// The name of the command shown in the user interface.
        /// </summary>
        public abstract String Name { get; }

        /// <summary>
        /// The description of the command shown in the user interface.
        /// </summary>
        public abstract String Description { get; }

        /// <summary>
        /// Set the command active or inactiv depending on your own conditions.
        /// If it is inactive the command cannot be selected in the user interface.
        /// </summary>
        public abstract Boolean Enabled { get; }

        [SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public abstract String[] BatchCommand { get; }

        /// <summary>
        /// Overwrite if need to create batch arguments
        /// </summary>
        public virtual String[] CreateBatchArguments()
        {
            // An empty array means the command takes no batch arguments, which is what the base
            // ExecuteBatch enforces.
            return new String[0];
        }

        /// <summary>
        /// Invoked when the command is added to the user interface. 
        /// </summary>
        public virtual void AddedToUI()
        {
        }

        /// <summary>
        /// Invoked when the command is removed from the user interface. 
        /// </summary>
        public virtual void RemovedFromUI()
        {
        }

        /// <summary>
        /// Return the GUID of the command category to which this command belongs. 
        /// </summary>
        public virtual Guid Category
        {
            // Every derived command reports this shared category unless it overrides Category.
            get { return SafetyAppAndTaskCommandCategory.Guid; }
        }

        /// <summary>
        /// The Description is used as ToolTip if no special ToolTip is defined.
        /// </summary>
        public virtual String ToolTipText
        {
            // Falls back to the description, so a command without a separate tooltip still shows
            // useful hover text.
            get { return Description; }
        }

        /// <summary>
        /// Return a small icon which should be displayed on a tool bar button or in menu items.
        /// If null is returned no icon is displeayed. 
        /// </summary>
        public virtual Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Returns a large icon which should be displayed on a button 
        /// or more general in a place where more space for an icon is available.
        /// If null is returned no icon is displeayed. 
        /// </summary>
        public virtual Icon LargeIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Returns whether the command can be seen at the moment.
        /// <example>
        /// The command can for example always be seen except in a particular editor or
        /// it can be seen only in the context menu or on the menu but not in a both.
        /// </example>
        /// </summary>
        /// <param name="bContextMenu">true indicates that the command is added to a context menu, 
        /// false indicates the UI where the command is added to on the user interface 
        /// e.g. tool bar, Menu</param>
        /// <returns>true if it can be seen otherwise false</returns>
        public virtual Boolean IsVisible(Boolean bContextMenu)
        {
            // By default a command shows in menus and toolbars but not in context menus. Override
            // this for commands that belong in a context menu.
            return !bContextMenu;
        }

        /// <summary>
        /// Shared precondition check. Overrides call this first so that every command rejects
        /// arguments and non-interactive runs in the same way.
        /// </summary>
        public virtual void ExecuteBatch(String[] arguments)
        {
            // A null array is a caller error and is kept separate from an array that holds
            // arguments.
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // These commands take no arguments at all. Any argument is reported together with the
            // command path and the expected count of zero.
            if (arguments.Length != 0)
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);

            // The commands depend on an open editor and, in some cases, a modal dialog. Without a
            // frame, as in a headless batch run, they are refused.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BatchCommand);
        }
    }

    /// <summary> Base class for Safety app commands. </summary>
    public abstract class AbstractSafetyAppCommand : AbstractSafetyAppAndTaskCommand
    {
        /// <inheritdoc/>
        public override Boolean Enabled
        {
            // Enabled only while a safety application editor is the front view. Changing this
            // affects every command that derives from this class.
            get { return APEnvironment.Engine.Frame.EditorViewInFront is SafetyApplicationEditor; }
        }

        protected SafetyApplicationEditor CheckAppEditorInFront()
        {
            // Execute can still be reached when Enabled is false, for example from batch. This
            // guard turns a wrong front view into a SafetyException instead of an invalid cast.
            if (!(APEnvironment.Engine.Frame.EditorViewInFront is SafetyApplicationEditor ))
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            return (SafetyApplicationEditor)APEnvironment.Engine.Frame.EditorViewInFront;
        }
    }


    /// <summary> Base class for Safety task commands. </summary>
    public abstract class AbstractSafetyTaskCommand : AbstractSafetyAppAndTaskCommand
    {
        /// <inheritdoc/>
        public override Boolean Enabled
        {
            // Enabled only while a safety task editor is the front view.
            get { return APEnvironment.Engine.Frame.EditorViewInFront is SafetyTaskEditor; }
        }

        protected SafetyTaskEditor CheckTaskEditorInFront()
        {
            // Same guard as the app variant: a wrong front view raises a SafetyException rather
            // than failing on the cast below.
            if (!(APEnvironment.Engine.Frame.EditorViewInFront is SafetyTaskEditor))
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            return (SafetyTaskEditor)APEnvironment.Engine.Frame.EditorViewInFront;
        }
    }
}
