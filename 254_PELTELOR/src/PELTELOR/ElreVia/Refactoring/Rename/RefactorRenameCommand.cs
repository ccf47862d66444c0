/*
 * Implements the rename refactoring command for signatures, variables, properties, transitions and
 * objects that provide a language model. It works both from the context menu and as a batch
 * command. ContextIsGoodForOperation decides whether the command is offered for the current
 * refactoring context. CreateBatchArguments turns that context into a string array, and
 * ExecuteBatch parses such an array back, builds a rename operation from the context flags and
 * hands it to the refactoring service. Flags are tested with SIGNATURE first, so a context
 * carrying several flags is handled as the first one matched.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Refactoring.Rename
{
    /// <summary>
    /// Command for renaming a signature or variable
    /// </summary>
    [TypeGuid("{EEA6D3F9-7B35-4843-8D5B-911B5E6D2DAB}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_refactoring_rename.htm")]
    public class RefactorRenameCommand : AbstractRefactoringCommand
    {
        #region command string[]

        /// <summary>
        /// Serializes the current refactoring context into the form ExecuteBatch expects: the
        /// context type name and object guid, plus the variable name for every non-signature kind.
        /// For example, a VARIABLE context on object G with name x yields { "VARIABLE", G, "x" }.
        /// SIGNATURE is tested first both here and in ExecuteBatch, so a signature context always
        /// gives exactly the two entries ExecuteBatch allows for it.
        /// </summary>
        public override string[] CreateBatchArguments()
        {
            string stVariableName;
            Guid objGuid;
            RefactoringContextType contextType = GetRefactoringContext(out objGuid, out stVariableName);
            if (contextType.HasFlag(RefactoringContextType.SIGNATURE))
            {
                return new string[] { contextType.ToString(), objGuid.ToString() };
            }
            else if (contextType.HasFlag(RefactoringContextType.PROPERTY) ||
                contextType.HasFlag(RefactoringContextType.VARIABLE) ||
                contextType.HasFlag(RefactoringContextType.TRANSITION) ||
                contextType.HasFlag(RefactoringContextType.LANGUAGEMODELPROVIDINGOBJECT))
            {
                return new string[] { contextType.ToString(), objGuid.ToString(), stVariableName };
            }
            else
            {
                // Contexts with none of the handled flags produce no batch arguments.
                return null;
            }
        }

        /// <summary>
        /// Overridden by extender to determine, whether context is "good" for performing operation.
        /// This will determine, which context menu entries are shown.
        /// </summary>
        /// <param name="contextType">
        /// Context type, which must be considered. 
        /// Can be variable, property, signature...
        /// </param>
        /// <param name="objGuid">
        /// Guid of object, for which the operation should be performed.
        /// </param>
        /// <param name="stVariableName">Name of variable, for which operation should be performed.</param>
        /// <returns>
        /// True, if operation should be enabled for the given parameters,
        /// false otherwise 
        /// </returns>
        protected override bool ContextIsGoodForOperation(RefactoringContextType contextType, Guid objGuid, string stVariableName)
        {
            // An empty guid or a blank name rules out every context kind before any flag is
            // examined.
            if (objGuid == Guid.Empty || string.IsNullOrWhiteSpace(stVariableName))
            {
                return false;
            }
            // test for signature name
            if (contextType.HasFlag(RefactoringContextType.SIGNATURE))
            {
                // Any exception while looking up the signature or its owning object makes the
                // method return false instead of propagating.
                try
                {
                    IPreCompileContext precomContext;
                    ISignature4 signature = Common.FindSignature(objGuid, out precomContext) as ISignature4;

                    // A signature that cannot be found, or that is not an ISignature4, disables
                    // renaming.
                    if (signature == null)
                    {
                        return false;
                    }

                    // When signatur was found, test whether we can rename its owning object
                    int theProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    // If the signature's message object does not exist in the primary project,
                    // this branch returns nothing and evaluation continues with the remaining flag
                    // checks below.
                    if (APEnvironment.ObjectMgr.ExistsObject(theProj, signature.MessageGuid))
                    {
                        // The CanRename check applies only when the signature belongs directly to
                        // its message object, that is when ObjectGuid equals MessageGuid.
                        // Otherwise an owner that cannot be renamed does not block the rename.
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(theProj, signature.MessageGuid);
                        // check, whether we can rename the message object first
                        // sometimes we could rename projects and we do not want this
                        if ((signature.ObjectGuid == signature.MessageGuid) && (!APEnvironment.ObjectMgr.GetObjectToRead(theProj, signature.MessageGuid).Object.CanRename))
                        {
                            return false;
                        }

                        // refactoring is supported directly by the object
                        if (typeof(ISupportRefactoring).IsAssignableFrom(mos.ObjectType)
                            && ((ISupportRefactoring)APEnvironment.ObjectMgr.GetObjectToRead(theProj, signature.MessageGuid).Object).Supports(typeof(RenameSignatureOperation)))
                            return true;

                        // refactoring is supported by meta object (possibly because of embedded objects)
                        ISupportExternalRefactoring dummy;
                        // Falls back to asking whether an external supporter is registered for
                        // RenameSignatureOperation, given the object type and its embedded object
                        // types. The supporter that is found is not used here.
                        return Common.Helper.FindExternalRefactoringSupporterFor(typeof(RenameSignatureOperation),
                            mos.ObjectType, mos.EmbeddedObjectTypes, out dummy);
                    }
                }
                catch
                {
                    return false;
                }
            }
            // An object context needs the object to exist, to allow renaming and to support
            // RenameObjectOperation, either directly or through an external supporter. If the
            // object does not exist, evaluation falls through to the remaining checks.
            if (contextType.HasFlag(RefactoringContextType.LANGUAGEMODELPROVIDINGOBJECT))
            {
                try
                {
                    int theProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    if (APEnvironment.ObjectMgr.ExistsObject(theProj, objGuid))
                    {
                        // check, whether we can rename the object
                        // sometimes we could rename projects and we do not want this
                        IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(theProj, objGuid);
                        // Objects whose CanRename is false are refused before any refactoring
                        // support is consulted.
                        if (!mo.Object.CanRename)
                        {
                            return false;
                        }

                        // refactoring is supported directly by the object
                        var obj = mo.Object as ISupportRefactoring;
                        if (obj != null
                            && obj.Supports(typeof(RenameObjectOperation)))
                            return true;

                        // refactoring is supported by meta object (possibly because of embedded objects)
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(theProj, objGuid);
                        ISupportExternalRefactoring dummy;
                        // The same external-supporter fallback as for signatures, but for
                        // RenameObjectOperation.
                        return Common.Helper.FindExternalRefactoringSupporterFor(typeof(RenameObjectOperation),
                            mos.ObjectType, mos.EmbeddedObjectTypes, out dummy);
                    }
                }
                catch
                {
                    return false;
                }
            }
            // Variable, property and transition contexts need nothing beyond the non-empty guid
            // and name checked above.
            if (contextType.HasFlag(RefactoringContextType.VARIABLE) ||
                contextType.HasFlag(RefactoringContextType.PROPERTY) ||
                contextType.HasFlag(RefactoringContextType.TRANSITION))
            {
                return true;
            }

            return false;
        }
#endregion

        #region ICommand Member
        public override string Name
        {
            get
            {
                Guid objGuid;
                string stVariableName;
                GetRefactoringContext(out objGuid, out stVariableName);
                // The menu title is the resource format filled with the variable name of the
                // current context, so it follows the selection. A null name leaves the placeholder
                // empty.
                return string.Format(Properties.Resources.RefactorRenameCommandName, stVariableName);
            }
        }

        public override string Description
        {
            get { return PELTELOR.ElreVia.Refactoring.Properties.Resources.RefactorRenameCommandDescription; }
        }        

        public override System.Drawing.Icon SmallIcon
        {
            // The icon is looked up by its embedded resource name relative to this command's type.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.Refactoring.Resources.RefactorRename.ico"); }
        }
#endregion

        #region ICommandEx Member
        /// <summary>
        /// Keyword pair under which this command is invoked in batch form.
        /// </summary>
        static readonly string[] BATCH_COMMAND = new string[2] { "refactor", "rename" };
        #endregion

        #region ICommandBatch Member
        public override string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        /// <summary>
        /// Reverses CreateBatchArguments. arguments[0] is a RefactoringContextType name and
        /// arguments[1] an object guid; for every kind except SIGNATURE, arguments[2] is the
        /// variable name. Errors from the refactoring itself are reported through the message
        /// service and are not rethrown.
        /// </summary>
        public override void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            // The general range of two to three arguments is checked first. The exact count for
            // each context type is enforced once the type has been parsed.
            if (arguments.Length < 2) // renaming symbol (signature or variable)
            {
                throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 2);
            }
            if (arguments.Length > 3)
            {
                throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 3);
            }
            // Running without a main frame is rejected with BatchInteractiveException.
            if (APEnvironment.Engine.Frame == null)
            {
                throw new BatchInteractiveException(BatchCommand);
            }

            // Enum.Parse throws for a name that is not a RefactoringContextType member. It also
            // accepts a comma-separated list of flags.
            RefactoringContextType t = (RefactoringContextType)System.Enum.Parse(typeof(RefactoringContextType), arguments[0]);
            if (t.HasFlag(RefactoringContextType.SIGNATURE))
            {
                // A signature takes exactly two arguments and every other kind exactly three, so {
                // "SIGNATURE", G, "x" } is rejected here.
                if (arguments.Length > 2)
                {
                    throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 2);
                }
            }
            else
            {
                if (arguments.Length < 3)
                {
                    throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 3);
                }
            }
            // All open editors are saved before the operation is created and performed.
            APEnvironment.Engine.EditorManager.SaveAllEditors(true);

            // Guid.Parse throws a FormatException if arguments[1] is not a guid.
            Guid objectGuid = Guid.Parse(arguments[1]);
            IRefactoringRenameOperation iRefRenameOperation;
            // The first matching flag, in the order SIGNATURE, VARIABLE, PROPERTY, TRANSITION,
            // LANGUAGEMODELPROVIDINGOBJECT, decides the operation. Each factory receives null for
            // its last two parameters.
            if (t.HasFlag(RefactoringContextType.SIGNATURE))
            {
                iRefRenameOperation = Common.Factories.CreateRenameSignatureOperation(objectGuid, null, null);
            }
            else if (t.HasFlag(RefactoringContextType.VARIABLE))
            {
                string stVariable = arguments[2];
                iRefRenameOperation = Common.Factories.CreateRenameVariableOperation(objectGuid, stVariable, null, null);
            }
            else if (t.HasFlag(RefactoringContextType.PROPERTY))
            {
                string stVariable = arguments[2];
                iRefRenameOperation = Common.Factories.CreateRenamePropertyOperation(objectGuid, stVariable, null, null);
            }
            else if (t.HasFlag(RefactoringContextType.TRANSITION))
            {
                string stVariable = arguments[2];
                iRefRenameOperation = Common.Factories.CreateRenameTransitionOperation(objectGuid, stVariable, null, null);
            }
            else if (t.HasFlag(RefactoringContextType.LANGUAGEMODELPROVIDINGOBJECT))
            {
                // Object renames are resolved in the primary project, and arguments[2] is not read
                // for this kind.
                int theProj = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                iRefRenameOperation = Common.Factories.CreateRenameLanguageModelProvidingObjectOperation(theProj, objectGuid, null, null);
            }
            else
            {
                // Reached only for a parsed type that has none of the handled flags.
                throw new System.InvalidOperationException("Unsupported operation type " + t.ToString());
            }

            try
            {
                APEnvironment.RefactoringService.PerformRefactoring(iRefRenameOperation, null);
            }
            catch (UnresolvableShadowingConflictException exc)
            {
                // A shadowing conflict is reported, and then the editor of the conflicting node is
                // opened if possible.
                APEnvironment.MessageService.Error(exc.Message, "UnresolvableShadowingConflict", exc);
                Common.TryToOpenNodeEditor(exc.UnresolvableNode);
            }
            catch (Exception exc)
            {
                // Any other failure is reported together with the operation and the batch
                // arguments.
                APEnvironment.MessageService.Error(exc.Message, "ErrorDuringAutoRefactoringRename", exc, iRefRenameOperation, arguments);
            }
        }
        #endregion
    }
}
