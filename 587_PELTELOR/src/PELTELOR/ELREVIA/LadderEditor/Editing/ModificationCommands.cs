/*
 * Defines the ladder editor's modify commands, which work on the editor in front by handing a
 * ModificationCommand to ModifyItemByCommand. A call with checkonly true drives the enabled and
 * checked state, and a call with checkonly false applies the change. Plain shortcut commands use
 * one RelevantCommand. Toggle commands pair it with RelevantCounterCommand and pick between the
 * two from Checked. The branch commands go through ModifyItemByBranchCommand, and
 * SwitchEdgeDetection cycles by combining three checks. Enabled and Checked report false, and
 * ExecuteBatch does nothing, when no ladder editor is in front. Batch verbs sit under the "modify"
 * subcategory and take no arguments.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Modification;

namespace PELTELOR.ELREVIA.LadderEditor.Editing
{
    /// <summary>
    /// Base class for commands that contain a modification shortcut (show in menu within square brackets)
    /// </summary>
    public abstract class AbstractModificationShortCutCommand : AbstractShortCutCommand
    {
        /// <summary>
        /// The modification this command tests and applies. Subclasses override it; without an
        /// override the getter returns the enum's default value.
        /// </summary>
        internal virtual ModificationCommand RelevantCommand
        {
            get;
        }

        /// <summary>
        /// Becomes the middle element of each subclass's CmdBatchCommand, between BatchCmdCategory
        /// and the verb such as "setnegation".
        /// </summary>
        protected override string BatchCmdSubCategory => "modify";

        #region ICommand Members
        /// <summary>
        /// Gets the command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                // The call with checkonly true and atPath null serves as the test, and its result
                // is the enabled state.
                return ld != null && ld.ModifyItemByCommand(RelevantCommand, atPath: null, checkonly: true);
            }
        }
        /// <summary>
        /// This class supports the batch system and is triggered by a textual command.
        /// </summary>
        /// <param name="arguments">The arguments to pass to the command. It is never <c>null</c>.</param>
        public virtual void ExecuteBatch(string[] arguments)
        {
            // A batch call must carry an empty array. Null throws ArgumentNullException, and any
            // entry throws BatchTooManyArgumentsException with the count found and 0 allowed.
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            LadderEditor ld = Common.LadderEditorInFront;
            // Applies the change with checkonly false. With no editor in front the call is
            // skipped, and its boolean result is discarded either way.
            ld?.ModifyItemByCommand(RelevantCommand, atPath: null, checkonly: false);
        }
        #endregion
    }

    /// <summary>
    /// Base class for toggled shortcut commands.
    /// </summary>
    public abstract class AbstractModificationShortCutToggleCommand : AbstractModificationShortCutCommand, IToggleCommand
    {
        /// <summary>
        /// The opposite modification used to clear the state that RelevantCommand sets; it is read
        /// by Enabled, Checked and ExecuteBatch.
        /// </summary>
        internal virtual ModificationCommand RelevantCounterCommand
        {
            get;
        }

        #region IToggleCommand Members
        /// <summary>
        /// Check state is radio button.
        /// </summary>
        public virtual bool RadioCheck => true;

        /// <summary>
        /// In a context menu the command is visible only while a ladder editor has focus; elsewhere
        /// it follows Common.IsEditingLDObject.
        /// </summary>
        public override bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                return Common.FocusedLDEditor != null;
            }

            return Common.IsEditingLDObject;
        }

        #endregion	// IToggleCommand Members

        #region ICommand Members
        /// <summary>
        /// A toggle is enabled when either direction passes the check, so it stays available both
        /// to set and to clear.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                return ld != null && (ld.ModifyItemByCommand(RelevantCommand, atPath: null, checkonly: true)
                                        || ld.ModifyItemByCommand(RelevantCounterCommand, atPath: null, checkonly: true));
            }
        }

        /// <summary>
        /// Gets the command is checked.
        /// </summary>
        public virtual bool Checked
        {
            // Checked means RelevantCommand fails the check while its counter passes. For
            // NegationCommand that is Negator failing and DeleteNegator passing; if both pass or
            // both fail, it reads unchecked.
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                return ld != null && (!ld.ModifyItemByCommand(RelevantCommand, atPath: null, checkonly: true)
                                        && ld.ModifyItemByCommand(RelevantCounterCommand, atPath: null, checkonly: true));
            }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="arguments">The arguments to pass to the command. It is never <c>null</c>.</param>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }
            LadderEditor ld = Common.LadderEditorInFront;
            if (ld != null)
            {
                // Unchecked applies RelevantCommand and checked applies the counter. Repeated runs
                // therefore alternate as long as the two checks swap after each change.
                if (!Checked)
                {
                    ld.ModifyItemByCommand(RelevantCommand, atPath: null, checkonly: false);
                }
                else
                {
                    ld.ModifyItemByCommand(RelevantCounterCommand, atPath: null, checkonly: false);
                }
            }
        }

        /// <summary>
        /// Empty, matching ExecuteBatch, which rejects any argument.
        /// </summary>
        public string[] CreateBatchArguments() => new string[0];
        #endregion
    }

    /// <summary>
    /// Gets the command is negated.
    /// </summary>
    [TypeGuid("{12043CEE-B272-48A7-BB63-21D4DF9E3E0A}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_negate.htm")]
    public class NegationCommand : AbstractModificationShortCutToggleCommand
    {
        /// <summary>
        /// Batch path category/"modify"/"setnegation" reaches this toggle.
        /// </summary>
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "setnegation" };

        /// <summary>
        /// Negation toggles between adding a negator and deleting it.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.Negator;
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.DeleteNegator;
        public override string Name => Resource.CommandName_Negate;
        public override System.Drawing.Icon SmallIcon => Resource.NegateSmall;
    }
    /// <summary>
    /// Gets the command is commented out.
    /// </summary>
    [TypeGuid("{E918A4A3-6F30-4959-ABF6-12E6409132D3}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_outcommented.htm")]
    public class ToggleOutCommentedCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "toggleoutcommented" };

        /// <summary>
        /// Comments the element out or removes that state, depending on which check passes.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.OutCommented;
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.DeleteOutCommented;
        public override string Name => Resource.CommandName_OutCommented;
        public override System.Drawing.Icon SmallIcon => Resource.CommentOutSmall;
    }

    /// <summary>
    /// Gets the command is edge detected none.
    /// </summary>
    [TypeGuid("{B526F3D2-4226-442D-8A99-09CA0FF8A2E3}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_edge_rising.htm")]
    public class EdgeNoneCommand : AbstractModificationShortCutCommand, IStandardCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "edgenone" };

        /// <summary>
        /// Plain command without a counter, so it has no checked state and only tests and applies
        /// EdgeNone.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.EdgeNone;

        public override string Name => Resource.CommandName_EdgeNone;
        public override System.Drawing.Icon SmallIcon => Resource.EdgeDetectionNoneSmall;
        /// <summary>
        /// Plain commands also take no batch arguments, as ExecuteBatch requires.
        /// </summary>
        public string[] CreateBatchArguments() => new string[0];
    }

    /// <summary>
    /// Gets the command is edge detected rising.
    /// </summary>
    [TypeGuid("{18921635-EF44-448D-AE86-818E5BFDC9B6}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_edge_rising.htm")]
    public class ToggleEdgeRisingCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "toggleedgerising" };

        internal override ModificationCommand RelevantCommand => ModificationCommand.EdgeRising;
        /// <summary>
        /// Clearing rising edge detection goes back to EdgeNone, not to falling.
        /// </summary>
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.EdgeNone;

        public override string Name => Resource.CommandName_EdgeRising;

        public override System.Drawing.Icon SmallIcon => Resource.EdgeDetectionRisingSmall;
    }

    /// <summary>
    /// Gets the command is edge detected falling.
    /// </summary>
    [TypeGuid("{DCE67817-6078-4CE7-B57C-CBD8BC9100C7}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_edge_falling.htm")]
    public class ToggleEdgeFallingCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "toggleedgefalling" };

        internal override ModificationCommand RelevantCommand => ModificationCommand.EdgeFalling;
        /// <summary>
        /// Clearing falling edge detection likewise returns to EdgeNone.
        /// </summary>
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.EdgeNone;
        public override string Name => Resource.CommandName_EdgeFalling;
        public override System.Drawing.Icon SmallIcon => Resource.EdgeDetectionFallingSmall;
    }

    /// <summary>
    /// Gets the command is not for a set-reset variable.
    /// </summary>
    [TypeGuid("{94C889B8-63AA-42F4-80A9-5D812C3005A1}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_set_reset_set.htm")]
    public class StorageNoneCommand : AbstractModificationShortCutCommand, IStandardCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "storagenone" };

        /// <summary>
        /// Removes set/reset storage; it is the same counter that both storage toggles fall back
        /// to.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.StorageNone;

        public string[] CreateBatchArguments() => new string[0];
        public override string Name => Resource.CommandName_StorageNone;
        public override System.Drawing.Icon SmallIcon => Resource.StorageNoneSmall;
    }

    /// <summary>
    /// Gets the command is for a set-reset variable of set type.
    /// </summary>
    [TypeGuid("{2A65E2ED-4DCE-4954-A7B0-0033E9AC9FED}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_set_reset_set.htm")]
    public class ToggleStorageSetCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "togglestorageset" };

        internal override ModificationCommand RelevantCommand => ModificationCommand.StorageSet;
        /// <summary>
        /// Unchecking goes to StorageNone, so toggling set never switches directly to reset.
        /// </summary>
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.StorageNone;
        public override string Name => Resource.CommandName_StorageSet;
        public override System.Drawing.Icon SmallIcon => Resource.StorageSetSmall;
    }

    /// <summary>
    /// Gets the command is for a set-reset variable of reset type.
    /// </summary>
    [TypeGuid("{7970E6D1-5E4B-431E-814E-148B35A7AD7B}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_set_reset_set.htm")]
    public class ToggleStorageResetCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "togglestoragereset" };

        internal override ModificationCommand RelevantCommand => ModificationCommand.StorageReset;
        /// <summary>
        /// Uses the same StorageNone counter as the set toggle.
        /// </summary>
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.StorageNone;
        public override string Name => Resource.CommandName_StorageReset;
        public override System.Drawing.Icon SmallIcon => Resource.StorageResetSmall;
    }

    /// <summary>
    /// Gets the command is close parallel branch.
    /// </summary>
    [TypeGuid("{98361014-F6E0-4A1F-84F7-0DAE5ABAA0EE}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_close_parallel_branch.htm")]
    public class CloseBranchCommand : AbstractModificationShortCutCommand, IStandardCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "closebranch" };
        internal override ModificationCommand RelevantCommand => ModificationCommand.CloseBranch;

        public string[] CreateBatchArguments() => new string[0];
        public override string Name => Resource.CommandName_CloseBranch;

        public override bool Enabled
        {
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                // Branch commands test with ModifyItemByBranchCommand, which takes no atPath,
                // instead of the base class's ModifyItemByCommand test.
                return ld != null && ld.ModifyItemByBranchCommand(RelevantCommand, checkonly: true);
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            LadderEditor ld = Common.LadderEditorInFront;
            // Applies the close-branch change only when an editor is in front; the result is
            // discarded.
            ld?.ModifyItemByBranchCommand(RelevantCommand, checkonly: false);
        }

        public override System.Drawing.Icon SmallIcon => Resource.LDCloseParallelBranch;
    }

    /// <summary>
    /// Gets the command is open parallel branch.
    /// </summary>
    [TypeGuid("{9F910A89-BC41-40A9-B0B7-027A96800F7D}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_open_parallel_branch.htm")]
    public class OpenBranchCommand : AbstractModificationShortCutCommand, IStandardCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "openbranch" };
        internal override ModificationCommand RelevantCommand => ModificationCommand.OpenBranch;

        public string[] CreateBatchArguments() => new string[0];
        public override string Name => Resource.CommandName_OpenBranch;

        public override bool Enabled
        {
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                return ld != null && ld.ModifyItemByBranchCommand(RelevantCommand, checkonly: true);
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            LadderEditor ld = Common.LadderEditorInFront;
            // Opens the branch through the same branch method with checkonly false.
            ld?.ModifyItemByBranchCommand(RelevantCommand, checkonly: false);
        }

        public override System.Drawing.Icon SmallIcon => Resource.LDOpenParallelBranch;
    }

    /// <summary>
    /// Gets the command is enable (EN) active.
    /// </summary>
    [TypeGuid("{81A1AC72-15BB-4172-8841-778300E73A2B}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_en_eno_en.htm")]
    public class ToggleEnCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "toggleen" };

        /// <summary>
        /// Here RelevantCommand is NotUseEN and the counter is UseEN. Checked is therefore true
        /// when NotUseEN fails the check and UseEN passes, and running the command while unchecked
        /// applies NotUseEN.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.NotUseEN;
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.UseEN;
        public override string Name => Resource.CommandName_En;
        public override System.Drawing.Icon SmallIcon => Resource.EnEnoSmall;
    }

    /// <summary>
    /// Gets the command the enable output (ENO) active.
    /// </summary>
    [TypeGuid("{056FFE1D-0155-4BD3-BE79-BA1324A37145}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_en_eno_eno.htm")]
    public class ToggleEnoCommand : AbstractModificationShortCutToggleCommand
    {
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "toggleeno" };

        /// <summary>
        /// Same pairing for ENO: NotUseENO is applied when unchecked and UseENO when checked.
        /// </summary>
        internal override ModificationCommand RelevantCommand => ModificationCommand.NotUseENO;
        internal override ModificationCommand RelevantCounterCommand => ModificationCommand.UseENO;
        public override string Name => Resource.CommandName_Eno;
        public override System.Drawing.Icon SmallIcon => Resource.EnEno2Small;

    }

    /// <summary>
    /// Gets the command to switch the edge detection type from none to rising, rising to falling or falling to none.
    /// </summary>
    [TypeGuid("{E42EE942-525E-4FF0-B2DD-2242E68D41EF}")]
    [AssociatedOnlineHelpTopic("elrevia_ladder.chm::/_ld_cmd_edge_rising.htm")]
    public class SwitchEdgeDetectionCommand : AbstractModificationShortCutCommand, IStandardCommand
    {
        /// <summary>
        /// Batch verb for the three-way edge cycle; like the other commands it accepts no
        /// arguments.
        /// </summary>
        internal override string[] CmdBatchCommand =>
            new[] { BatchCmdCategory, BatchCmdSubCategory, "switchedgedetection" };

        public string[] CreateBatchArguments() => new string[0];
        public override string Name => Resource.CommandName_SwitchEdgeDetection;

        public override bool Enabled
        {
            get
            {
                LadderEditor ld = Common.LadderEditorInFront;
                // Enabled when any one of the three edge states passes the check.
                return ld != null && (ld.ModifyItemByCommand(ModificationCommand.EdgeNone, checkonly: true)
                                        || ld.ModifyItemByCommand(ModificationCommand.EdgeFalling, checkonly: true)
                                        || ld.ModifyItemByCommand(ModificationCommand.EdgeRising, checkonly: true));
            }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            if (arguments.Length != 0)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
            }

            LadderEditor ld = Common.LadderEditorInFront;
            if (ld != null)
            {
                // All three checks are taken before any change, so the branch choice rests on one
                // snapshot.
                bool bNone = ld.ModifyItemByCommand(ModificationCommand.EdgeNone, checkonly: true);
                bool bRising = ld.ModifyItemByCommand(ModificationCommand.EdgeRising, checkonly: true);
                bool bFalling = ld.ModifyItemByCommand(ModificationCommand.EdgeFalling, checkonly: true);

                // Branches are tried in order and the first match wins. None with falling applies
                // EdgeFalling, none with rising applies EdgeNone, and rising with falling applies
                // EdgeRising. If each check passes for every state except the current one, this
                // steps none to rising, rising to falling and falling to none. If all three pass,
                // the first branch applies EdgeFalling.
                if (bNone && bFalling)
                {
                    ld.ModifyItemByCommand(ModificationCommand.EdgeFalling, checkonly: false);
                }
                else if (bNone && bRising)
                {
                    ld.ModifyItemByCommand(ModificationCommand.EdgeNone, checkonly: false);
                }
                else if (bRising && bFalling)
                {
                    ld.ModifyItemByCommand(ModificationCommand.EdgeRising, checkonly: false);
                }
                else if (bNone)
                {
                    ld.ModifyItemByCommand(ModificationCommand.EdgeNone, checkonly: false);
                }
            }
        }
    }
}
