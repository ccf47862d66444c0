/*
 * An immutable record that pairs a ladder path with a refactoring operation and a cross-reference
 * node. The constructor sets each field once and does no null checks.
 */
using PELTELOR.ELREVIA.LadderObject.Identification;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ELREVIA.LadderObjectAP.Refactoring
{
    public sealed class PathOperation
    {
        public readonly ILadderPath Path;
        public readonly IRefactoringOperation Operation;
        public readonly ICrossReferenceNode Node;

        public PathOperation(ILadderPath path, IRefactoringOperation operation, ICrossReferenceNode xRefNode)
        {
            this.Path = path;
            this.Operation = operation;
            this.Node = xRefNode;
        }
    }
}
