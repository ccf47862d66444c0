/*
 * Pairs an assignment expression with a read-only flag that tells whether it is negated.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCObject
{
    [Core.Components.ReleasedInterface]
    public interface IOutputAssignmentExpression
    {
        IAssignmentExpression AssignmentExpression { get; }

        bool Negate { get; }
    }
}
