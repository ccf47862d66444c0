/*
 * A refactoring command that removes one variable from its owning unit, either from the UI context
 * or in batch mode. Batch mode takes two arguments, the owner GUID and the variable name, builds a
 * remove-variable operation and hands it to the refactoring service. Failures are reported through
 * the message service instead of being thrown. CreateBatchArguments produces exactly those two
 * arguments from the current refactoring context, so a recorded UI action can be replayed as a
 * batch call. ContextIsGoodForOperation decides whether the command is offered for the current
 * context.
 */
using System;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Refactoring.RemoveVariable
{
    [TypeGuid("{fa5b07c7-638a-4b09-b56c-bd0f8d1d8741}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_refactoring_remove_variable.htm")]
    public class RefactorRemoveVariableCommand : AbstractRefactoringCommand
    {
        #region batch mode
        private static readonly string[] BATCH_COMMAND = { "refactor", "removevariable" };

        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");
            // Batch execution still needs a main frame; without one it throws instead of running
            // headless.
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(this.BatchCommand);
            // Exactly two arguments are accepted. For example, three arguments throw TooMany with
            // the counts 3 and 2, and one argument throws TooFew with 1 and 2.
            if (arguments.Length > 2)
                throw new BatchTooManyArgumentsException(this.BatchCommand, arguments.Length, 2);
            if (arguments.Length < 2)
                throw new BatchTooFewArgumentsException(this.BatchCommand, arguments.Length, 2);

            // Guid.Parse runs outside the try block, so a malformed GUID throws a FormatException
            // to the caller and is not reported through the message service.
            var ownerGuid = Guid.Parse(arguments[0]);
            var stVariableName = arguments[1];
            var operation = Common.Factories.CreateRemoveVariableOperation(ownerGuid, stVariableName, null, false);

            try
            {
                // Any exception from the refactoring is caught below and reported, so the batch
                // call itself does not throw for a failed refactoring.
                APEnvironment.RefactoringService.PerformRefactoring(operation, null);
            }
            catch (UnresolvableShadowingConflictException e)
            {
                APEnvironment.MessageService.Error(e.Message, "UnresolvableShadowingConflict", e);
                // After reporting the shadowing conflict, it also tries to open the editor of the
                // node that could not be resolved, so the user lands on the spot to edit.
                Common.TryToOpenNodeEditor(e.UnresolvableNode);
            }
            catch (Exception e)
            {
                // The operation and the raw arguments go along with the error as extra context.
                APEnvironment.MessageService.Error(e.Message, "ErrorDuringAutoRefactoringRemoveVariable", e, operation, arguments);
            }
        }
        #endregion

        //CR_CMD_GC
        /// <summary>
        /// Execute this command in batch mode containing the owner guid and variable in the array.
        /// </summary>
        /// <returns>command class name followed by owner guid and name of variable</returns>
        public override string[] CreateBatchArguments()
        {
            string stVariableName;
            Guid ownerGuid;
            // The context type is a flag set; the out values carry the owner GUID and the variable
            // name of the current selection.
            var contextType = GetRefactoringContext(out ownerGuid, out stVariableName);
            if (contextType.HasFlag(RefactoringContextType.Variable))
                return new[] { ownerGuid.ToString(), stVariableName };
            // Null signals that the current context offers no variable to record as batch
            // arguments.
            return null;
        }

        //CR_REFACT_MNSapP
        protected override bool ContextIsGoodForOperation(RefactoringContextType contextType, Guid objGuid, string stVariableName)
        {

            // Both the Variable and the LocalVariable flags must be set, and the GUID and name
            // must be usable; otherwise the context is rejected before any signature lookup.
            if (!contextType.HasFlag(RefactoringContextType.Variable) || !contextType.HasFlag(RefactoringContextType.LocalVariable)
                || objGuid == Guid.Empty || String.IsNullOrWhiteSpace(stVariableName))
                return false;

            // Any exception during the signature or variable lookup is swallowed, and the method
            // falls through to return false.
            try
            {
                Core.LanguageModel.IPreCompileContext ctx;
                // The cast with "as" yields null when the found signature does not implement
                // ISignature4, which counts as unsuitable.
                var sig = Common.FindSignature(objGuid, out ctx) as Core.LanguageModel.ISignature4;

                if (sig == null)
                    return false;

                var variable = sig[stVariableName];
                if (variable == null)
                    return false;

                // Only variables flagged InOut, Input or Output make the context suitable; a
                // variable found without these flags falls through to false.
                if (variable.HasFlag(Core.LanguageModel.VarFlag.InOut)
                    || variable.HasFlag(Core.LanguageModel.VarFlag.Input)
                    || variable.HasFlag(Core.LanguageModel.VarFlag.Output))
                    return true;
            }
            catch { }

            return false;
        }

        //~CR_REFACT_MNSapP
        //CR_REFACT_MN

        public override string Name
        {
            get
            {
                Guid ownerGuid;
                string stVariableName;
                // The context is resolved again on every read of Name. Its type result is ignored,
                // so with no variable selected the name is null and String.Format inserts an empty
                // string.
                GetRefactoringContext(out ownerGuid, out stVariableName);
                return String.Format(ElreVia.Refactoring.Properties.Resources.RefactorRemoveVariableCommandName, stVariableName);
            }
        }
        public override string Description
        {
            get
            {
                return ElreVia.Refactoring.Properties.Resources.RefactorRemoveVariableCommandDescription;
            }
        }
        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                // The icon is looked up through the engine's resource manager by this command's
                // type and the embedded resource name.
                return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.Refactoring.Resources.RefactorRemoveVariable.ico" );
            }
        }
        //~CR_REFACT_MN
    }
}
