/*
 * Lets an outside component act on meta objects. Supports is given the operation type, the object
 * type and its embedded object types. Perform handles one meta object with the cross references.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;


namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportExternalRefactoring
    {
        bool Supports( Type operation, Type objectType, Type[] embeddedObjectTypes);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences);
    }
}
