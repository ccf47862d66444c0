/*
 * Extends a refactoring with matching operations on related signatures whenever it removes or adds
 * input, output or instance variables of function blocks. The related signatures come from the
 * cross reference service using the FLAGS relation kinds, and each new operation carries the
 * relation's reason. Removal is handled before addition. In each pass a dictionary keyed by
 * signature and variable, or by signature and name, holds both the original and the generated
 * operations, so no pair is queued twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.POUObject
{
	[TypeGuid("{e25808b4-113d-42d5-9880-6b73a95e9b88}")]
	public class RefactoringDerivedPOUInjector : PELTELOR.ElreVia.Refactoring.IProvideDependentRefactorings
	{
		/// <summary>
		/// The relation kinds, inheritance and hierarchical up, used for the lookups in both
		/// passes.
		/// </summary>
		private const PELTELOR.ElreVia.LanguageModelUtilities.SignatureRelationFlags FLAGS = PELTELOR.ElreVia.LanguageModelUtilities.SignatureRelationFlags.Inheritance | PELTELOR.ElreVia.LanguageModelUtilities.SignatureRelationFlags.HierarchicalUp;
		
		private static PELTELOR.ElreVia.Refactoring.IRefactoringFactories3 RefactoringFactories
		{
			get
			{
				return APEnvironment.RefactoringService.Factories as PELTELOR.ElreVia.Refactoring.IRefactoringFactories3;
			}
		}
		
		public void ProvideDependentRefactorings(PELTELOR.ElreVia.Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			ProvideDependentRemoveVariableRefactorings(args);
			ProvideDependentAddVariableRefactorings(args);
		}

		private static void ProvideDependentRemoveVariableRefactorings(PELTELOR.ElreVia.Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			var removeVariableRefactorings = new Dictionary<Tuple<PELTELOR.ElreVia.Core.LanguageModel.ISignature, PELTELOR.ElreVia.Core.LanguageModel.IVariable>, PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation>();
			// Only function block signatures are collected; for a repeated pair the later
			// operation replaces the earlier one.
			foreach (PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation removeVariable in args.Operation.OfType<PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation>())
			{
				PELTELOR.ElreVia.Core.LanguageModel.ISignature sign = removeVariable.Signature;
				if (sign.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.function_block)
				{
					removeVariableRefactorings[Tuple.Create(sign, removeVariable.Variable)] = removeVariable;
				}
			}
			// ToArray takes a snapshot because the loop adds to the dictionary, which would break
			// a live enumeration. Operations generated here are therefore not expanded again in
			// this pass.
			foreach (PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation removeVariable in removeVariableRefactorings.Values.ToArray())
			{
				PELTELOR.ElreVia.Core.LanguageModel.IVariable variable = removeVariable.Variable;
				// Only input, instance and output variables are carried over to related
				// signatures.
				if (variable.HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VAR_INPUT) || variable.HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VAR_INST) || variable.HasFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag.VAR_OUTPUT))
				{
					PELTELOR.ElreVia.Core.LanguageModel.ISignature sign = removeVariable.Signature;
					foreach (PELTELOR.ElreVia.Core.LanguageModel.IRelatedSignature relatedSign in APEnvironment.CrossReferenceService.GetRelatedSignatures(sign, FLAGS))
					{
						// A related signature gets a removal only when it has a variable of the
						// same name, and the key check stops a second removal for a pair already
						// queued.
						PELTELOR.ElreVia.Core.LanguageModel.IVariable relatedVar = relatedSign.Signature[variable.Name];
						if (relatedVar != null)
						{
							Tuple<PELTELOR.ElreVia.Core.LanguageModel.ISignature, PELTELOR.ElreVia.Core.LanguageModel.IVariable> tupRelatedSignVar = Tuple.Create(relatedSign.Signature, relatedVar);
							if (!removeVariableRefactorings.ContainsKey(tupRelatedSignVar))
							{
								PELTELOR.ElreVia.Refactoring.IRefactoringRemoveVariableOperation relatedRemoveVariable = RefactoringFactories.CreateRemoveVariableOperation(relatedSign.Signature, relatedVar, relatedSign.Reason, true);
								removeVariableRefactorings.Add(tupRelatedSignVar, relatedRemoveVariable);
								args.AddOperation(relatedRemoveVariable);
							}
						}
					}
				}
			}
		}

		private static void ProvideDependentAddVariableRefactorings(PELTELOR.ElreVia.Refactoring.RefactoringCollectDependingRefactoringsEventArgs args)
		{
			var addVariableRefactorings = new Dictionary<Tuple<PELTELOR.ElreVia.Core.LanguageModel.ISignature, string>, PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation>();
			foreach (PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation addVariable in args.Operation.OfType<PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation>())
			{
				PELTELOR.ElreVia.Core.LanguageModel.ISignature sign = addVariable.Signature;
				if (sign.POUType == PELTELOR.ElreVia.Core.LanguageModel.Operator.function_block)
				{
					addVariableRefactorings[Tuple.Create(sign, addVariable.Name)] = addVariable;
				}
			}
			// The same snapshot as in the removal pass, for the same reason.
			foreach (PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation addVariable in addVariableRefactorings.Values.ToArray())
			{
				IVarDeclaration decl = addVariable.VariableDeclaration;
				if (decl.Scope == VarDeclarationScope.Input || decl.Scope == VarDeclarationScope.Instance || decl.Scope == VarDeclarationScope.Output)
				{
					PELTELOR.ElreVia.Core.LanguageModel.ISignature sign = addVariable.Signature;
					string name = addVariable.Name;
					foreach (PELTELOR.ElreVia.Core.LanguageModel.IRelatedSignature relatedSign in APEnvironment.CrossReferenceService.GetRelatedSignatures(sign, FLAGS))
					{
						// The test is reversed here: only related signatures without a variable of
						// that name get an addition, and it reuses the original declaration.
						if (relatedSign.Signature[name] == null)
						{
							Tuple<PELTELOR.ElreVia.Core.LanguageModel.ISignature, string> tupRelatedSignVar = Tuple.Create(relatedSign.Signature, name);
							if (!addVariableRefactorings.ContainsKey(tupRelatedSignVar))
							{
								PELTELOR.ElreVia.Refactoring.IRefactoringAddVariableOperation relatedAddVariable = RefactoringFactories.CreateAddVariableOperation(relatedSign.Signature, addVariable.VariableDeclaration, relatedSign.Reason);
								addVariableRefactorings.Add(tupRelatedSignVar, relatedAddVariable);
								args.AddOperation(relatedAddVariable);
							}
						}
					}
				}
			}
		}
	}
}
