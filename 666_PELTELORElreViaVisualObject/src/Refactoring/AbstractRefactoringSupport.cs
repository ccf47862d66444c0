using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.LanguageModelUtilities;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.Refactoring
{
    public abstract class AbstractRefactoringSupport
    {
        private const string UNIT_CONVERSION_FB_SUFFIX = "_Impl";

        /// <summary>
        /// Returns the name of a unit conversion variable derived from the name of the 
        /// unit conversion function block.
        /// </summary>
        /// <param name="stUnitConversionFbName">The name of the unit conversion function block to transform</param>
        /// <returns>The same name, adjusted in a way that typically indicates that its value is a unit conversion instance.</returns>
        private string DeriveUnitConversionVariableName(string stUnitConversionFbName)
        {
            if (stUnitConversionFbName.EndsWith(UNIT_CONVERSION_FB_SUFFIX))
            {
                return stUnitConversionFbName.Substring(0, stUnitConversionFbName.Length - UNIT_CONVERSION_FB_SUFFIX.Length);
            }
            return stUnitConversionFbName;
        }

        protected bool PerformHotkeyRefactoring(IHotkeysConfiguration hotkeys, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bChanged = false;

            // The masked position gives the hotkey id that the cross reference points to. Only the
            // first configured hotkey with that id is used.
            long nId = node.Position & hotkeys.IdRangeMask;
            ICollection<IHotkeyInput> lstHotkeyInputCollection = hotkeys.ConfiguredHotkeys;
            IHotkeyInput tHotkeyInput = null;
            foreach (IHotkeyInput tInputElement in lstHotkeyInputCollection)
            {
                if (tInputElement.Id == nId)
                {
                    tHotkeyInput = tInputElement;
                    break;
                }
            }
            if (tHotkeyInput != null)
            {
                // Only standard actions are refactored, and only if their wrapped action supports
                // renaming. For any other action the result is false.
                IExecuteStandardAction executeStandardAction = tHotkeyInput.InputAction as IExecuteStandardAction;
                if (executeStandardAction != null)
                {
                    IInputActionSupportsRefactoring inputActionSupportingRefactoring = executeStandardAction.InputAction as IInputActionSupportsRefactoring;
                    if (inputActionSupportingRefactoring != null)
                        bChanged |= inputActionSupportingRefactoring.Rename(renameOperation, node);
                }
            }

            return bChanged;
        }

        protected bool PerformHotkeyRefactoring(IHotkeysConfiguration hotkeys, IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool bChanged = false;

            // Same lookup as the rename overload, but delegates to generic refactoring.
            long nId = node.Position & hotkeys.IdRangeMask;
            ICollection<IHotkeyInput> lstHotkeyInputCollection = hotkeys.ConfiguredHotkeys;
            IHotkeyInput tHotkeyInput = null;
            foreach (IHotkeyInput tInputElement in lstHotkeyInputCollection)
            {
                if (tInputElement.Id == nId)
                {
                    tHotkeyInput = tInputElement;
                    break;
                }
            }
            if (tHotkeyInput != null)
            {
                IExecuteStandardAction executeStandardAction = tHotkeyInput.InputAction as IExecuteStandardAction;
                if (executeStandardAction != null)
                {
                    IInputActionSupportsGenericRefactoring inputActionSupportingRefactoring = executeStandardAction.InputAction as IInputActionSupportsGenericRefactoring;
                    if (inputActionSupportingRefactoring != null)
                        bChanged |= inputActionSupportingRefactoring.Refactor(refactoringHelper3, refactoringEvent, crossReferences, objectGuid, node);
                }
            }

            return bChanged;
        }

        /// <summary>
        /// Helper method to replace the old name with the new name in the expression. The expression is shortend after the old name if too long.
        /// </summary>
        /// <param name="stExpression">Expression that should be changed</param>
        /// <param name="renameOperation">Rename operation containing the old and new name</param>
        /// <param name="node">Cross reference node for the renaming</param>
        /// <param name="eMatchTypeExisting">Match type of renaming to allow</param>
        /// <param name="bUnitConversion">True, if unit conversion instances should be handled specially, otherwise false.</param>
        /// <param name="bDeviceParameter">True, if a device parameter should be changed, otherwise false.</param>
        /// <returns>The same expression with renaming changed</returns>
        protected string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, CrossReferenceMatchType eMatchTypeExisting, bool bUnitConversion, bool bDeviceParameter)
        {
            string oldName = string.Empty;
            string newName = string.Empty;
            // Shadowed text nodes carry their own old and new text. If the node is not an
            // ICrossReferenceNode2, both names stay empty.
            if (CrossReferenceMatchType.Shadowed == node.MatchType)
            {
                ICrossReferenceNode2 node2 = node as ICrossReferenceNode2;
                if (node2 != null)
                {
                    oldName = node2.ShadowedOldText;
                    newName = node2.ShadowedNewText;
                }
            }
            else if ((eMatchTypeExisting & node.MatchType) != 0)
            {
                oldName = renameOperation.OldName;
                newName = renameOperation.NewName;
                if (bUnitConversion)
                {
                    oldName = DeriveUnitConversionVariableName(oldName);
                    newName = DeriveUnitConversionVariableName(newName);
                }
            }

            // Length of the old name, used both as the substring length and as the skip after the
            // insertion point.
            int position = oldName.Length;
            string strThatShouldBeOldName = string.Empty;
            int pos = node.PositionOffset;
            // For device parameters, the "param::" prefix length is checked separately below.
            if (stExpression.Length >= node.PositionOffset + position)
            {
                if (bDeviceParameter)
                {
                    // Device parameter expressions carry a "param::" prefix before the name. For
                    // example, offset 0 gives pos 7.
                    if (stExpression.Length >= node.PositionOffset + "param::".Length + position)
                    {
                        pos = node.PositionOffset + "param::".Length;
                        strThatShouldBeOldName = stExpression.Substring(pos, position);
                    }
                }
                else
                {
                    strThatShouldBeOldName = stExpression.Substring(pos, position);
                }
            }
            // Case-insensitive compare. Example: "a.Foo.b" with offset 2, old "foo" and new "Bar"
            // gives "a.Bar.b".
            if (strThatShouldBeOldName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
            {
                return stExpression.Substring(0, pos) + newName + stExpression.Substring(pos + position);
            }
            return stExpression;
        }

        /// <summary>
        /// Helper method to replace the old name with the new name in the expression. The expression is shortend after the old name if too long.
        /// </summary>
        /// <param name="stExpression">Expression that should be changed</param>
        /// <param name="renameOperation">Rename operation containing the old and new name</param>
        /// <param name="node">Cross reference node for the renaming</param>
        /// <param name="eMatchTypeExisting">Match type of renaming to allow</param>
        /// <returns>The same expression with renaming changed</returns>
        protected string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node, CrossReferenceMatchType eMatchTypeExisting)
        {
            return Replace(stExpression, renameOperation, node, eMatchTypeExisting, false, false);
        }

        /// <summary>
        /// Helper method to replace the old name with the new name in the expression. The expression is shortend after the old name if too long and matchType is Name.
        /// </summary>
        /// <param name="stExpression">Expression that should be changed</param>
        /// <param name="renameOperation">Rename operation containing the old and new name</param>
        /// <param name="node">Cross reference node for the renaming</param>
        /// <returns>The same expression with renaming changed</returns>
        protected string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            return Replace(stExpression, renameOperation, node, CrossReferenceMatchType.Name);
        }
    }
}
