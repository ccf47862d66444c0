/*
 * When a refactoring collects its dependent operations, this class adds work for actions. For each
 * variable added to a top-level signature, it adds an add-variable operation with the same
 * declaration to each of that signature's actions. A dictionary keyed by signature and variable
 * name prevents adding a second operation for a pair that is already covered.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using System.Linq;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ActionObject
{

    /// <summary>
    /// Listen for refactoring events and provide additional dependent refactoring operations.
    /// </summary>
    [TypeGuid("{17529d6e-f012-4693-bc1c-27ae0b1cc997}")]
    public class RefactoringActionCallInjector : IProvideDependentRefactorings
    {
        private static IRefactoringFactories3 RefactoringFactories
        {
            get
            {
                // The as-cast gives null if the factories do not implement IRefactoringFactories3.
                return APEnvironment.RefactoringService.Factories as IRefactoringFactories3;
            }
        }

        #region IProvideDependentRefactorings Members
        /// <summary>
        /// This method is called when a dependent refactoring is needed.
        /// </summary>
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {

            ProvideDependentAddVariableRefactorings(args);
        }
        #endregion


        /// <summary>
        /// When a new variable is added to a top-level block, it is also added to the actions of that block.
        /// </summary>
        private static void ProvideDependentAddVariableRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // If the request holds several operations for the same signature and name, the indexer
            // keeps the last one.
            var ops = new Dictionary<Tuple<ISignature, string>, IRefactoringAddVariableOperation>();
            foreach (var addVarOp in args.Operation.OfType<IRefactoringAddVariableOperation>())
            {
                ISignature sig = addVarOp.Signature;
                ops[Tuple.Create(sig, addVarOp.Name)] = addVarOp;
            }

            // ToArray takes a snapshot because ops gets new entries inside the loop, and changing
            // a dictionary while enumerating its Values would throw.
            foreach (IRefactoringOperation op in ops.Values.ToArray())
            {
                IRefactoringAddVariableOperation addVarOp = op as IRefactoringAddVariableOperation;
                ISignature sig = addVarOp.Signature;
                // Only signatures without a parent object pass their new variables on to their
                // actions.
                if (sig.ParentObjectGuid != Guid.Empty)
                {
                    continue;
                }

                foreach (ISignature sigAct in APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(sig).GetSubSignatures(sig.ObjectGuid))
                {
                    // Sub-signatures that are not actions are left alone.
                    if (sigAct.POUType != Operator.fbaction)
                    {
                        continue;
                    }

                    var actVar = Tuple.Create(sigAct, addVarOp.Name);

                    // For example, take x added to a block with actions A1 and A2, where the
                    // request already adds x to A1. Only A2 gets a new operation.
                    if (!ops.ContainsKey(actVar))
                    {
                        string desc = string.Format(Strings.RefactoringCallToActionOf, sig.OrgName);
                        var op2 = RefactoringFactories.CreateAddVariableOperation(sigAct, addVarOp.VariableDeclaration, desc);
                        ops.Add(actVar, op2);
                        // The operation goes into the dictionary as well as into args, so that a
                        // later variable with the same action and name is not added twice.
                        args.AddOperation(op2);

                    }
                }
            }
        }
    }
}
