/*
 * Basic refactoring participant. Supports checks an operation type, and Perform takes the event
 * and the cross references and returns a bool.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Refactoring
{
    [ReleasedInterface]
    public interface ISupportRefactoring
    {
        bool Supports(Type operation);

        bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences);
    }
}
