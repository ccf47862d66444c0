/*
 * Extends a pending refactoring with matching operations on signatures related to methods, using
 * the relations selected by FLAGS. Three passes run in order: rename, remove variable, add
 * variable. Each pass gathers the operations in args.Operation that target a method into its own
 * dictionary. For each gathered operation it asks the cross-reference service for related
 * signatures and adds an operation for any that is not yet keyed. It records each new operation so
 * that duplicates and relations reached twice are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.MethodObject
{
	/// <summary>
	/// Provides refactorings for changing derived method implementations.
	/// </summary>
	[TypeGuid("{f5b7454e-e114-4753-8798-d43c5560ae71}")]
	public class RefactoringDerivedMethodInjector : IProvideDependentRefactorings
	{
		/// <summary>
		/// Related signatures count when they are linked by lineage, unclarified lineage or an
		/// unclarified structural reference.
		/// </summary>
		private const SignatureRelationFlags FLAGS = SignatureRelationFlags.Lineage | SignatureRelationFlags.UnclarifedLineage | SignatureRelationFlags.UnclarifiedStructuralReference;

		private static IRefactoringFactories3 RefactoringFactories
		{
			get
			{
				return APEnvironment.RefactoringService.Factories as IRefactoringFactories3;
			}
		}

		/// <inheritDoc/>
		public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			ProvideDependentRenameRefactorings(args);
			ProvideDependentRemoveVariableRefactorings(args);
			ProvideDependentAddVariableRefactorings(args);
		}

		//---

		/// <summary>
		/// adds refactoring for variable removal to all base and derived methods
		/// </summary>
		private static void ProvideDependentRemoveVariableRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			// The key is the signature and variable pair, so a later operation for the same pair
			// replaces an earlier one.
			Dictionary<Tuple<ISignature, IVariable>, IRefactoringRemoveVariableOperation> remove = new Dictionary<Tuple<ISignature, IVariable>, IRefactoringRemoveVariableOperation>();

			// collect method operations
			foreach (IRefactoringRemoveVariableOperation removeVariable in args.Operation.OfType<IRefactoringRemoveVariableOperation>())
			{
				ISignature signature = removeVariable.Signature;

				if (!signature.IsMethod())
					continue;

				remove[Tuple.Create(signature, removeVariable.Variable)] = removeVariable;
			}

			// Iterates a snapshot, because remove.Add inside the loop would otherwise break
			// enumeration. Removals added here are not themselves expanded further.
			foreach (IRefactoringRemoveVariableOperation removeVariable in remove.Values.ToArray())
			{
				IVariable variable = removeVariable.Variable;

				// Only localized, protected or public variables spread to related methods; any
				// other variable is skipped.
				if(!(variable.HasFlag(VarFlag.Localized) || variable.HasFlag(VarFlag.Protected) || variable.HasFlag(VarFlag.Public)))
					continue;

				ISignature signature = removeVariable.Signature;

				foreach (IRelatedSignature derivedMethod in APEnvironment.CrossReferenceService.GetRelatedSignatures(signature, FLAGS))
				{
					// Matches by name, and a related signature without that variable gets no
					// removal.
					IVariable derivedVariable = derivedMethod.Signature[variable.Name];
					if (derivedVariable == null)
						continue;
					
					// only add if not there yet
					Tuple<ISignature, IVariable> key = Tuple.Create(derivedMethod.Signature, derivedVariable);
					if (!remove.ContainsKey(key))
					{
						IRefactoringRemoveVariableOperation rename = RefactoringFactories.CreateRemoveVariableOperation(derivedMethod.Signature, derivedVariable, derivedMethod.Reason, true);
						remove.Add(key, rename);
						args.AddOperation(rename);
					}
				}
			}
		}

		private static void ProvideDependentAddVariableRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			// Keyed by name rather than by variable, because the variable being added does not
			// exist yet.
			Dictionary<Tuple<ISignature, string>, IRefactoringAddVariableOperation> add = new Dictionary<Tuple<ISignature, string>, IRefactoringAddVariableOperation>();

			// collect method operations
			foreach (IRefactoringAddVariableOperation addVariable in args.Operation.OfType<IRefactoringAddVariableOperation>())
			{
				ISignature signature = addVariable.Signature;

				if (!signature.IsMethod())
					continue;

				add[Tuple.Create(signature, addVariable.Name)] = addVariable;
			}

			foreach (IRefactoringAddVariableOperation addVariable in add.Values.ToArray())
			{
				IVarDeclaration declaration = addVariable.VariableDeclaration;

				// Only protected, public or localized declarations spread to related methods.
				if(! declaration.Scope.OneOf(VarDeclarationScope.Protected, VarDeclarationScope.Public, VarDeclarationScope.Localized))
					continue;
				
				ISignature signature = addVariable.Signature;
				var name = addVariable.Name;

				foreach (IRelatedSignature derivedMethod in APEnvironment.CrossReferenceService.GetRelatedSignatures(signature, FLAGS))
				{
					// A related signature that already has a variable with this name is skipped,
					// so no second declaration is created.
					if (derivedMethod.Signature[name] != null)
						continue;
					
					// only add if not there yet
					Tuple<ISignature, string> key = Tuple.Create(derivedMethod.Signature, name);
					if (!add.ContainsKey(key))
					{
						// The related signature receives the same declaration object as the
						// original operation.
						IRefactoringAddVariableOperation rename = RefactoringFactories.CreateAddVariableOperation(derivedMethod.Signature, addVariable.VariableDeclaration, derivedMethod.Reason);
						add.Add(key, rename);
						args.AddOperation(rename);
					}
				}
			}
		}

		/// <summary>
		/// adds refactoring for renaming to all base and derived methods
		/// </summary>
		private static void ProvideDependentRenameRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
		{
			// Keyed by signature only, so each method is renamed at most once in this pass.
			Dictionary<ISignature, IRefactoringRenameSignatureOperation> renames = new Dictionary<ISignature, IRefactoringRenameSignatureOperation>();

			// collect method operations
			foreach (IRefactoringRenameSignatureOperation renameSignature in args.Operation.OfType<IRefactoringRenameSignatureOperation>())
			{
				ISignature signature = renameSignature.Signature;

				if (!signature.IsMethod())
					continue;

				// only the method as is as the renaming is already caputure for later
				renames[signature] = renameSignature;
			}

			// Declared outside both loops, so once a Shared relation is seen the value stays false
			// for the rest of the call. For example, if the first related signature is by lineage,
			// its rename gets true; if the second is Shared, that rename and every later one get
			// false.
			bool isVirtualRenaming = true;

			foreach (IRefactoringRenameSignatureOperation renameSignature in renames.Values.ToArray())
			{
				ISignature signature = renameSignature.Signature;

				foreach (IRelatedSignature relatedSignature in APEnvironment.CrossReferenceService.GetRelatedSignatures(signature, FLAGS))
				{
					// only new signatures
					if (renames.ContainsKey(relatedSignature.Signature))
						continue;

					// check if we have virtual renaming by selecting a shared method
					IRelatedSignature2 relatedSignature2 = relatedSignature as IRelatedSignature2;
					if (relatedSignature2 != null && ESignatureRelationship.Shared == relatedSignature2.SignatureRelationship)
					{
						isVirtualRenaming = false;
					}

					// create rename operation
					IRefactoringFactories factories = APEnvironment.RefactoringService.Factories;
					IRefactoringFactories6 factories6 = factories as IRefactoringFactories6;
					IRefactoringRenameSignatureOperation rename;
					// Without the IRefactoringFactories6 overload, the rename is created without
					// the virtual flag.
					if (factories6 == null)
					{
						rename = factories.CreateRenameSignatureOperation(relatedSignature.Signature, relatedSignature.Reason, renameSignature.NewName);
					}
					else
					{
						rename = factories6.CreateRenameSignatureOperation(relatedSignature.Signature, relatedSignature.Reason, renameSignature.NewName, isVirtualRenaming);
					}

					// Registering the new rename stops a signature reached from another original
					// rename from being renamed twice.
					renames.Add(relatedSignature.Signature, rename);
					args.AddOperation(rename);
				}
			}
		}
	}
}
