/*
 * Pin update operation that lists the cross-reference nodes for a context and performs the update
 * for that context.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface IRefactoringUpdatePinsOperation
    {
        IList<ICrossReferenceNode> FindCrossReferences( IRefactoringUpdatePinsContext context );
        void Perform( IRefactoringUpdatePinsContext context );
    }
}
