using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface for input actions generating structured variabels (FB declaration within declaration case).
    /// The action provides the fb variables to declare.
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionHasDeclaration4
    {
        /// <summary>
        /// Returns the fb variables to declare.
        /// Supports the optional element instance like e.g. the symbol invisibility uses
        /// (to support the element if some properties have specialized parameter, etc.)
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="gdOwningObject">The the object's guid for this this action is owned.</param>
        /// <param name="optionalElem">The optional element instance.</param>
        /// <returns>A list of fb variables to declare</returns>
        IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem);
    }
}
