/*
 * Lets an outside component act on embedded objects. Supports filters by operation type and
 * embedded object type. Perform handles one embedded object with the given cross references and
 * returns a bool.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportEmbeddedExternalRefactoring
    {
        bool Supports(Type operation, Type embeddedObjectType);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IEmbeddedObject embeddedObject, ICrossRefCollection crossReferences);
    }
}
