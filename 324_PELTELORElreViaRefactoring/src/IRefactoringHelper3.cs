using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>
    /// The refactoring helper's standard operations on a plain text document (declared by no part;
    /// members as 128, 595, 659 and 663 call them and 254's RefactoringHelper implements them).
    /// </summary>
    [ReleasedInterface]
    public interface IRefactoringHelper3 : IRefactoringHelper
    {
        bool SupportsStandardOperationForText(Type operation);

        bool PerformStandardOperationForTextDocument(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ITextDocument textDocument);

        /// <summary>Performs the operation on a text snippet at the position (659, 663); the changed snippet in stText; whether it changed.</summary>
        bool PerformStandardOperationForTextSnippet(RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, long nPosition, ref string stText);

        /// <summary>One line number mapper that applies the given ones in turn (254's embedded objects).</summary>
        LineNumberMapper Combine(LineNumberMapper first, LineNumberMapper second);
        LineNumberMapper Combine(params LineNumberMapper[] mappers);
        LineNumberMapper Combine<T>(T mappers) where T : IEnumerable<LineNumberMapper>;

        /// <summary>The line number mapper of the object (or of its embedded object), and the supporter that gives it (null where the object maps itself).</summary>
        LineNumberMapper FindLineNumberMapper(PELTELOR.ElreVia.Core.Objects.IMetaObject mo, out ISupportExternalLineNumberMapping supporter);
        LineNumberMapper FindLineNumberMapper(PELTELOR.ElreVia.Core.Objects.IMetaObject mo, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject embeddedObject, out ISupportEmbeddedExternalLineNumberMapping supporter);
    }
}
