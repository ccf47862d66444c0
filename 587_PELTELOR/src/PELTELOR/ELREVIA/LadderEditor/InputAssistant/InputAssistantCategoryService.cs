/*
 * Maps the element selected in a ladder editor to the input assistant categories offered for it.
 * GetCategoriesForObject rejects paths whose part is not listed in IsPartValidForInputAssistant,
 * resolves the selected element with GetTypeForPath, and picks a category builder by the element's
 * kind. The block and variable builders parse a type name into the static FilteredType, which
 * FilterOfTypeVars reads later when the assistant filters variables. Because that field is static,
 * every instance shares it, and the filter in effect is the one set by the most recently
 * enumerated builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.LanguageModel;
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ELREVIA.LadderObjectAP;


namespace PELTELOR.ELREVIA.LadderEditor.InputAssistant
{
    /// <summary>
    /// Provides InputAssistant Trees for LadderEditor.
    /// </summary>
    public sealed class InputAssistantCategoryService
    {
        #region private methods
        /// <summary>
        /// Removes the part suffix from the path and looks the result up. If that gives an Operand,
        /// it goes one level further up and returns whatever the model holds for that parent.
        /// </summary>
        object? GetTypeForPath(IIdentificationModel identificationModel, ILadderPath path)
        {
            // If there is a part suffix, evaluate the parent object, since the object is not part of the identification dictionary.
            var parent = path.WithoutPart();
            var element = identificationModel.GetObject(parent);
            if (element is Operand)
            {
                parent = parent.GetParent();
                element = identificationModel.GetObject(parent);
            }
            return element;
        }
        #endregion

        #region transition-only Calbacks
        /// <summary>
        /// Null means no type filter, so FilterOfTypeVars accepts every variable. It is assigned
        /// only when a builder iterator is enumerated, not when the builder is called.
        /// </summary>
        static ICompiledType? FilteredType;
        #endregion

        #region public methods
        /// <summary>
        /// Creates InputAssistant Trees for a LadderEditor selection.
        /// </summary>
        /// <param name="implObj">The current LadderObject.</param>
        /// <param name="locus">The locus.</param>
        /// <param name="path">The object selected.</param>
        /// <returns>All InputAssistant trees.</returns>
        public IInputAssistantCategory[] GetCategoriesForObject(ILadderImplementationObject implObj, ILocus locus, ILadderPath path)
        {
            // Without an implementation object or an identification model, nothing can be
            // resolved, so an empty array is returned.
            if (implObj?.IdentificationModel == null) return Array.Empty<IInputAssistantCategory>();
            // Only the BlockTypeName, Instance and Instance_Hierarchy parts get past this check.
            // Contacts, coils, variables and jumps therefore reach their branches below only when
            // the path part is one of these three.
            if (!IsPartValidForInputAssistant(path)) return Array.Empty<IInputAssistantCategory>();

            object? type = GetTypeForPath(implObj.IdentificationModel, path);

            IEnumerable<IInputAssistantCategory> categories;
            if (type is Jump)
                categories = LabelsCategories();
            else if (type is Block blk)
            {
                // Editing the type name uses BlockTypesCategories, which yields nothing, so this
                // case returns an empty array. Any other part of the block gets instance
                // categories chosen by the block's call type at this locus.
                if (path.Part == LadderPathPart.BlockTypeName) // edit block type name (whole block!) => block type name assistent
                    categories = BlockTypesCategories();
                else
                    categories = BlockInstancesCategories(APEnvironment.SymbolInformationService.GetBlockCallType(blk.BlockType, locus), blk.BlockType);
            }
            else if (type is Contact)
                categories = ContactAndCoilCategories(false);
            else if (type is Coil)
                categories = ContactAndCoilCategories(true);
            else if (type is InVariable inVariable)
            {
                // The resolved type name may be null. In that case VariablesCategories yields only
                // its general, unfiltered category.
                string type2 = APEnvironment.SymbolInformationService.GetTypeOfItem("__", path, implObj.IdentificationModel, locus);
                categories = VariablesCategories(false, type2);
            }
            else if (type is OutVariable outVariable)
            {
                string type2 = APEnvironment.SymbolInformationService.GetTypeOfItem("__", path, implObj.IdentificationModel, locus);
                categories = VariablesCategories(true, type2);
            }
            else
                categories = Array.Empty<IInputAssistantCategory>();

            // ToArray runs the builder iterators, and that run is what assigns FilteredType before
            // the categories are handed out.
            return categories.ToArray();
        }
        #endregion

        #region private methods
        bool IsPartValidForInputAssistant(ILadderPath path)
        {
            // Returns true only for these three parts and false for every other part.
            if (path.Part == LadderPathPart.BlockTypeName || path.Part == LadderPathPart.Instance || path.Part == LadderPathPart.Instance_Hierarchy)
            {
                //  for signature name input assistent
                return true;
            }

            return false;
        }


        #region LabelsCategories
        static IEnumerable<IInputAssistantCategory> LabelsCategories()
        {
            // Yields exactly one category, the labels category.
            yield return APEnvironment.CreateLabelsInputAssistantCategory();
        }
        #endregion

        #region Block Calbacks
        static IEnumerable<IInputAssistantCategory> BlockTypesCategories()
        {
            // Yields an empty sequence, so no category is offered for the block type name.
            yield break;
        }

        static bool CallbackStandardOperators(Operator op, string stOperator)
        {
            // The exact complement of CallbackSpecialOperators: any operator text that does not
            // start with "__" counts as standard.
            return !CallbackSpecialOperators(op, stOperator);
        }

        static bool CallbackSpecialOperators(Operator op, string stOperator)
        {
            // The prefix comparison uses the culture-sensitive string overload, so an operator
            // text such as "__X" is treated as special.
            return stOperator.StartsWith("__");
        }

        /// <summary>
        /// Restrict variables to POUs part of the standard library.
        /// </summary>
        /// <param name="pcc">A valid <see cref="IPreCompileContext"/> object.</param>
        /// <param name="signature">The <see cref="ISignature"/> object of the evaluated POU.</param>
        /// <param name="signParent">The likely the top level <see cref="ISignature"/> object.</param>
        /// <param name="signCurrent">The <see cref="ISignature"/> object of the evaluated POU.</param>
        /// <returns>True if the given POU is part of the standard library, false otherwise.</returns>
        public static bool CallbackStandardFunctionBlocks(IPreCompileContext pcc, ISignature signature, ISignature signParent, ISignature signCurrent)
        {
            // Plain string equality, so the namespace must be exactly "STANDARD", including case.
            // The signature arguments are not used.
            if (pcc.Namespace == "STANDARD")
            {
                return true;
            }
            return false;
        }

        static IEnumerable<IInputAssistantCategory> BlockInstancesCategories(Operator opType, string stBlockType)
        {
            // Only user-defined function block calls get a first category narrowed to instances of
            // stBlockType. That type name is parsed into FilteredType, which FilterOfTypeVars then
            // compares against.
            if (opType == Operator.UdefFunctionBlock)
            {
                PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stBlockType, false, false, false, false);
                FilteredType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
                var cat = APEnvironment.CreateInstanceCallsInputAssistantCategory();
                cat.Name = string.Format(Resource.InputAssistantCategoryNameInstancesOfType, stBlockType);
                cat.SetFlag(CategoryFlags.useAdditionalString, false);
                cat.CallbackVariable = FilterOfTypeVars;
                // Returning false for every sub-signature keeps the list to plain variables.
                cat.CallbackSubSignature = static (pcc, signature, signCurrent) => false; //Only Vars
                yield return cat;
            }
            else
                FilteredType = null;

            {
                // This general instances category is always yielded, after the typed one if there
                // is one. It sets no variable callback.
                var cat = APEnvironment.CreateInstanceCallsInputAssistantCategory();
                cat.Name = Resource.InputAssistantCategoryNameInstances;
                cat.SetFlag(CategoryFlags.useAdditionalString, false);
                cat.CallbackSubSignature = static (pcc, signature, signCurrent) => false; //Only Vars
                yield return cat;
            }
        }
        #endregion

        static IEnumerable<IInputAssistantCategory> VariablesCategories(bool bRemoveReadOnly, string? stType)
        {
            // When the expected type is known, a typed category comes first, filtered through
            // FilteredType.
            if (stType is not null)
            {
                var cat0 = APEnvironment.CreateVariablesInputAssistantCategory();
                cat0.Name = string.Format(Resource.InputAssistantCategoryNameVariablesOfType, stType);

                PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
                FilteredType = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();

                cat0.SetFlag(CategoryFlags.showConstants, true);
                cat0.SetFlag(CategoryFlags.showFunctions, true);

                cat0.CallbackVariable = FilterOfTypeVars;

                // Contact and coil handling passes true here only for coils, and OutVariable
                // passes true. In those cases read-only variables are hidden from the category.
                if (bRemoveReadOnly)
                    cat0.SetFlag(CategoryFlags.showReadOnlyVariables, false);
                yield return cat0;
            }

            // The general category is always yielded. It has no name and no variable callback.
            var cat1 = APEnvironment.CreateVariablesInputAssistantCategory();
            cat1.SetFlag(CategoryFlags.showConstants, true);
            cat1.SetFlag(CategoryFlags.showFunctions, true);

            if (bRemoveReadOnly)
                cat1.SetFlag(CategoryFlags.showReadOnlyVariables, false);

            yield return cat1;
        }

        /// <summary>
        /// Shared setup for the contact and coil categories: a name, constants and functions shown,
        /// and read-only variables hidden when bRemoveReadOnly is true.
        /// </summary>
        static IVariablesInputAssistantCategory CreateDefaultVariableCategory(string stName, bool bRemoveReadOnly)
        {
            var cat = APEnvironment.CreateVariablesInputAssistantCategory();
            cat.Name = stName;
            cat.SetFlag(CategoryFlags.showConstants, true);
            cat.SetFlag(CategoryFlags.showFunctions, true);
            if (bRemoveReadOnly)
                cat.SetFlag(CategoryFlags.showReadOnlyVariables, false);
            return cat;
        }

        static IEnumerable<IInputAssistantCategory> ContactAndCoilCategories(bool bRemoveReadOnly)
        {
            // Combines a restriction to the Bool and Bit type classes with the FilterBooleanVars
            // callback.
            var cat1 = CreateDefaultVariableCategory(Resource.InputAssistantCategoryNameBooleanVars, bRemoveReadOnly);
            cat1.CallbackVariable = FilterBooleanVars;
            cat1.typeClasses = new[] { TypeClass.BoolType, TypeClass.BitType };
            yield return cat1;

            var cat2 = CreateDefaultVariableCategory(Resource.InputAssistantCategoryNameAllVars, bRemoveReadOnly);
            // The all-variables category hides read-only variables in every case, even for
            // contacts, where bRemoveReadOnly is false.
            cat2.SetFlag(CategoryFlags.showReadOnlyVariables, false);
            yield return cat2;
        }

        #region private static methods
        internal static bool FilterOfTypeVars(IPreCompileContext pcc, ISignature signature, IVariable? variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // With no filter set, or with a variable that has no ICompiledType2 type, the variable
            // is accepted.
            if (FilteredType is null) return true;

            ICompiledType2? type = variable?.Type as ICompiledType2;
            if (type is null) return true;

            // Arrays and pointers are unwrapped by one level, so ARRAY OF INT is compared as INT.
            // If the base is not an ICompiledType2, type becomes null and the method returns false
            // further down.
            if (type.Class == TypeClass.ArrayType) // check if array, if so use base type
                type = (type as IArrayType)?.Base as ICompiledType2;
            else if (type.Class == TypeClass.PointerType) // check if pointer, if so use base type
                type = (type as IPointerType)?.Base as ICompiledType2;

            if (signCurrent.POUType == Operator.Transition) // transitions accept variables of the parent POU's type
            {
                // In a transition, a variable also matches when its upper-cased type name equals
                // the name of the parent object's signature.
                ISignature sigObject = pcc.GetSignature(signCurrent.ParentObjectGuid);
                if (sigObject != null && type?.ToString().ToUpperInvariant() == sigObject.Name)
                    return true;
            }

            // Otherwise the unwrapped type must equal FilteredType for the variable to be
            // accepted.
            if (type?.IsEqual(FilteredType) == true) return true;
            return false;
        }

        internal static bool FilterBooleanVars(IPreCompileContext pcc, ISignature signature, IVariable? variable, ISignature signTopLevel, ISignature signCurrent)
        {
            // Unlike FilterOfTypeVars, a null variable is rejected here.
            if (variable == null) return false;

            // An array whose element type is BOOL is accepted straight away, before the attribute
            // check further down.
            if (variable.Type.Class == TypeClass.ArrayType && (variable.Type as IArrayType)?.Base.Class == TypeClass.BoolType)
                return true;  // Is an array of bool

            // An array of a user-defined type is accepted when that type's signature has at least
            // one BOOL member. This check also skips the attribute check.
            if (variable.Type.Class == TypeClass.ArrayType
                    && (variable.Type as IArrayType)?.Base is IUserdefType type
                    && pcc.GetSignature(type.ToString()) is ISignature udefType
                    && udefType.All.Any(v => v.Type.Class == TypeClass.BoolType))
                return true;  // Is an array of structs with some bool

            // Mus be Bool,  Struct with some Bool or array
            if (variable.Type.Class != TypeClass.BoolType && variable.Type.Class != TypeClass.UdefType &&
                    (variable.Type.Class != TypeClass.ArrayType || (variable.Type as IArrayType)?.Base.Class != TypeClass.BoolType))
                return false;

            // Past the check above, the type is BOOL or a UdefType, with no test for BOOL members.
            // Variables that carry the transition or property attribute are still excluded.
            if (variable.HasAttribute("transition") || variable.HasAttribute("property"))
            {
                return false;
            }

            return true;
        }
        #endregion
        #endregion
    }
}
