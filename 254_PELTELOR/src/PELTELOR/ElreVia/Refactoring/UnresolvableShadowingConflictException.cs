// Thrown by the refactoring performer when a cross reference that another declaration would shadow after the
// refactoring cannot be resolved; in no file of the part, written from its thrower and the handlers that report it.
using System;

namespace PELTELOR.ElreVia.Refactoring
{
    internal sealed class UnresolvableShadowingConflictException : Exception
    {
        public UnresolvableShadowingConflictException(string stMessage, ICrossReferenceNode unresolvableNode,
            ICrossRefCollection crossReferences, IRefactoringOperation operation)
            : base(stMessage)
        {
            UnresolvableNode = unresolvableNode;
            CrossReferences = crossReferences;
            Operation = operation;
        }

        public ICrossReferenceNode UnresolvableNode { get; }

        public ICrossRefCollection CrossReferences { get; }

        public IRefactoringOperation Operation { get; }
    }
}
