using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions generating structured variabels (declaration).
    /// Supported by input actions with additional variables to be declared.
    /// (e.g. animation actions)
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionHasDeclaration3
    {
        /// <summary>
        /// Returns the variables to declare.
        /// Supports the optional element instance like e.g. the symbol invisibility uses
        /// (to support the element if some properties have specialized parameter, etc.)
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="gdOwningObject">The the object's guid for this this action is owned.</param>
        /// <returns></returns>
        IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem);
    }
}
