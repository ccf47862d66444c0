/*
 * Defines the ladder editor's shortcut and insertion commands. The base class supplies defaults
 * that derived commands override: the name doubles as description and tooltip, the large icon
 * falls back to the small one, the batch command comes from CmdBatchCommand, and a command is
 * enabled while a ladder editor is in front. The insertion base ties each command to one item
 * type, which it passes to the front editor's InsertItemByCommand both to decide Enabled and to
 * perform a batch insertion. Each concrete command supplies only its item type, batch word,
 * display name and icon.
 */
using PELTELOR.ElreVia.Core.Commands;
using System;
using System.Drawing;
using _3S.ELREVIA.LadderEditor.Editing.Toolbox;

namespace _3S.ELREVIA.LadderEditor.Editing
{
    /// <summary>
    /// Every member here except Name has a default, so a derived command must provide only Name; an
    /// unset CmdBatchCommand or BatchCmdSubCategory reads as null.
    /// </summary>
    public abstract class AbstractShortCutCommand
    {

        public abstract String Name { get; }

        /// <summary>
        /// Null in the base, so BatchCommand is null for a command that does not override this.
        /// </summary>
        internal virtual String[] CmdBatchCommand { get; }


        /// <summary>
        /// Shared first element of the batch command arrays the concrete commands build.
        /// </summary>
        protected virtual String BatchCmdCategory
        {
            get{ return "ladder"; }
        }

        /// <summary>
        /// Null unless overridden; the insertion base sets it to insert.
        /// </summary>
        protected virtual String BatchCmdSubCategory { get; }


        public virtual void AddedToUI()
        {
        }
        public virtual string Description
        {
            get { return Name; }
        }
        public virtual void RemovedFromUI()
        {
        }

        /// <summary>
        /// Every command falls into the ladder command category unless it overrides this.
        /// </summary>
        public virtual Guid Category
        {
            get { return LadderCommandCategory.TypeGuid; }
        }

        public virtual Icon SmallIcon
        {
            get { return null; }
        }

        /// <summary>
        /// Falls back to SmallIcon, so a command that overrides only the small icon shows it at
        /// both sizes; with neither overridden both are null.
        /// </summary>
        public virtual Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public virtual String ToolTipText
        {
            get { return Name; }
        }

        /// <summary>
        /// Exposes the internal CmdBatchCommand publicly; for the concrete commands it yields a
        /// fresh array on each read.
        /// </summary>
        public virtual String[] BatchCommand
        {
            get { return CmdBatchCommand; }
        }

        /// <summary>
        /// Enabled whenever some ladder editor is in front, without checking which editor has
        /// focus.
        /// </summary>
        public virtual bool Enabled
        {
            get { return Common.LadderEditorInFront != null; }
        }

        public virtual bool IsVisible( bool bContextMenu )
        {
            // In a context menu the command shows only when a ladder editor has focus and Enabled
            // holds; elsewhere visibility depends only on whether a ladder object is being edited,
            // not on Enabled.
            return bContextMenu
                ? Common.FocusedLDEditor != null && Enabled
                : Common.IsEditingLDObject
            ;
        }

    }

    /// <summary>
    /// Insertion commands differ only in RelevantType and their presentation; this base decides
    /// availability and performs the batch insertion through the front editor.
    /// </summary>
    public abstract class AbstractInsertionCommand : AbstractShortCutCommand
    {

        /// <summary>
        /// Each concrete command overrides this with the item type it inserts.
        /// </summary>
        internal virtual ItemType RelevantType { get; }

        /// <summary>
        /// Second element of the batch command, so e.g. InsertCoilCommand yields ladder, insert,
        /// coil.
        /// </summary>
        protected override String BatchCmdSubCategory
        {
            get { return "insert"; }
        }


        public override bool Enabled
        {
            get
            {
                var editor = Common.LadderEditorInFront;
                // Enabled only when an editor is in front and its InsertItemByCommand, called with
                // the last argument true, returns true; ExecuteBatch makes the same call with
                // false and ignores the result.
                return editor != null && editor.InsertItemByCommand( RelevantType, null, true );
            }
        }

        /// <summary>
        /// A batch call must pass an empty array: null throws ArgumentNullException, and a single
        /// argument throws BatchTooManyArgumentsException reporting 1 given and 0 expected. With no
        /// editor in front the call does nothing and reports no error.
        /// </summary>
        public virtual void ExecuteBatch( String[] arguments )
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            var editor = Common.LadderEditorInFront;
            if (editor != null) editor.InsertItemByCommand( RelevantType, null, false );
        }

    }


    #region Insertion commands


    /// <summary>
    /// This command inserts a contact into the opened ladder diagram, using the Insert Item.
    /// </summary>

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{CE9B8BD1-189C-42FA-9CCF-7157036EA2E2}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_contact.htm" )]
    public class InsertContactCommand : AbstractInsertionCommand, IStandardCommand
    {

        /// <summary>
        /// Builds a new three-element path on each read from the shared category, the insert
        /// subcategory and this command's own word.
        /// </summary>
        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "contact" }; }
        }


        internal override ItemType RelevantType => ItemType.Contact;

        /// <summary>
        /// Returns an empty array, matching the zero arguments ExecuteBatch accepts.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        /// <summary>
        /// Fills the shared insert-item name template with the localized contact name.
        /// </summary>
        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemContact_Name ); }
        }

        /// <summary>
        /// Only the small icon is set; LargeIcon inherits it through the base fallback.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return Resource.LDContactSmall; }
        }

    }

    /// <summary>
    /// This command inserts a coil into the opened ladder diagram, using the Insert Item.
    /// </summary>

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{49F35960-E385-4606-8697-5E5CAC11778F}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_coil.htm" )]
    public class InsertCoilCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "coil" }; }
        }


        /// <summary>
        /// Selects the item type the base class passes to the editor for both the enabled check and
        /// the insertion.
        /// </summary>
        internal override ItemType RelevantType => ItemType.Coil;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemCoil_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.LDCoilSmall; }
        }

    }

    /// <summary>
    /// This command inserts a network into the opened ladder diagram, using the Insert Item.
    /// </summary>

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{65E894B7-F128-4736-93CB-D9C24E5712AB}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_network.htm" )]
    public class InsertNetworkCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "network" }; }
        }


        /// <summary>
        /// Network insertion goes through the same editor call as element insertion; only the item
        /// type differs.
        /// </summary>
        internal override ItemType RelevantType => ItemType.Network;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemNetwork_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.LDInsertNetworkSmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{AB199A90-BA8F-4AA9-BC70-77D4CB8388CB}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_block.htm" )]
    public class InsertBlockCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "block" }; }
        }


        internal override ItemType RelevantType => ItemType.Block;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemBlock_Name ); }
        }

        /// <summary>
        /// Shows the empty-block picture, while the name formats the generic block toolbox name.
        /// </summary>
        public override Icon SmallIcon
        {
            get { return Resource.LDBlockEmptySmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{C7A37C40-F284-4FC8-9323-8CF4B99B0EE9}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_jump.htm" )]
    public class InsertJumpCommand : AbstractInsertionCommand, IStandardCommand
    {

        /// <summary>
        /// The jump, return and variable commands follow the same shape; each CreateBatchArguments
        /// stays empty because ExecuteBatch rejects any argument.
        /// </summary>
        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "jump" }; }
        }


        internal override ItemType RelevantType => ItemType.Jump;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemJump_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.LDJumpSmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{5F269AB4-43A8-4BC6-BF8C-729ABBF19A18}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_return.htm" )]
    public class InsertReturnCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "return" }; }
        }


        internal override ItemType RelevantType => ItemType.Return;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemReturn_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.LDReturnSmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{F1ED1127-D15C-4BC8-8E9E-0B3312837116}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_invariable.htm" )]
    public class InsertInVariableCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "invariable" }; }
        }


        /// <summary>
        /// Input and output variables are separate item types, each with its own batch word and
        /// icon.
        /// </summary>
        internal override ItemType RelevantType => ItemType.InVariable;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemInVariable_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.InputSmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{016A0FD2-EB81-4071-ACD6-AC1165847345}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_outvariable.htm" )]
    public class InsertOutVariableCommand : AbstractInsertionCommand, IStandardCommand
    {

        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "outvariable" }; }
        }


        internal override ItemType RelevantType => ItemType.OutVariable;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemOutVariable_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.OutputSmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{A853BD84-48F5-4E14-BF9E-8A9CDA277BBD}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_insert_structuredtextblock.htm" )]
    public class InsertStructuredTextBlockCommand : AbstractInsertionCommand, IStandardCommand
    {

        /// <summary>
        /// The batch word is the full lowercase type name, while the display name uses the shorter
        /// structured text block resource.
        /// </summary>
        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "structuredtextblock" }; }
        }


        internal override ItemType RelevantType => ItemType.StructuredTextBlock;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        public override String Name
        {
            get { return String.Format( Resource.CommandName_Insert_Item_1, Resource.ToolBoxItemSTBlock_Name ); }
        }

        public override Icon SmallIcon
        {
            get { return Resource.LDSTBlockEmptySmall; }
        }

    }

    [PELTELOR.ElreVia.Core.Components.TypeGuid( "{0148723D-9411-4536-96B7-B5200CEF41A2}" )]
    [PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic( "elrevia_ladder.chm::/_ld_cmd_add_inputpin.htm" )]
    public class AddInputPinCommand : AbstractInsertionCommand, IStandardCommand
    {

        /// <summary>
        /// Grouped with the insertion commands and using their insert subcategory, so its batch
        /// path is ladder, insert, addinputpin.
        /// </summary>
        internal override String[] CmdBatchCommand
        {
            get { return new String[]{ BatchCmdCategory, BatchCmdSubCategory, "addinputpin" }; }
        }


        /// <summary>
        /// Asks the editor to insert a block input item, so Enabled follows the editor's answer for
        /// that item type.
        /// </summary>
        internal override ItemType RelevantType => ItemType.Blockinput;

        public string[] CreateBatchArguments()
        {
            return new string[0];
        }


        /// <summary>
        /// Unlike the other insertion commands it uses a fixed name resource instead of the
        /// insert-item template.
        /// </summary>
        public override String Name
        {
            get { return Resource.CommandName_AddInputPin; }
        }

        public override Icon SmallIcon
        {
            get { return Resource.AddInputSmall; }
        }

    }


    #endregion
}
