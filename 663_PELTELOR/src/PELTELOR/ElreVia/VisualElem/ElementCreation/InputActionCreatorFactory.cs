/*
 * Turns an input-action type name into a new creator. Six fixed names are checked in order, each
 * mapped to its own creator class, and any other name is rejected with an ArgumentException.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem.ElementCreation
{
    /// <summary>
    /// Factory for <see cref="IInputActionCreator"/>.
    /// </summary>
    [TypeGuid("{410DFA50-F29E-4947-B9B8-362591EB4100}")]
    internal sealed class InputActionCreatorFactory : IInputActionCreatorFactory
    {
        #region IInputActionCreatorFactory Members

        /// <summary>
        /// Create creator for specific InputAction.
        /// </summary>
        /// <param name="stInputActionTypeName">Type of InputAction.</param>
        /// <returns>Instance of creator.</returns>
        public IInputActionCreator CreateInstance(string stInputActionTypeName)
        {
            // Comparisons are ordinal and case-sensitive. A null name matches none of them and
            // ends in the exception.
            if ("ChangeVisuInputAction".Equals(stInputActionTypeName))
            {
                return new ChangeVisuInputActionFactory();
            }
            if ("FrameSelectionChangeInputAction".Equals(stInputActionTypeName)) 
            {
                return new FrameSelectionChangeInputActionFactory();
            }
            if ("STSnippetInputAction".Equals(stInputActionTypeName))
            {
                return new STSnippetInputActionFactory();
            }
            // This name lacks the InputAction suffix the other names carry, so callers must pass
            // "WriteVariableAction" exactly as written.
            if ("WriteVariableAction".Equals(stInputActionTypeName))
            {
                return new WriteVariableInputActionCreator();
            }
            if ("OpenDialogInputAction".Equals(stInputActionTypeName))
            {
                return new InputOpenDialogActionFactory();
            }
            if ("CloseDialogInputAction".Equals(stInputActionTypeName))
            {
                return new InputCloseDialogActionFactory();
            }
            // Unlike the visual-element factory, this message does not include the rejected name.
            throw new ArgumentException(Strings.InvalidInputAction_Error);
        }

        #endregion
    }
}
