// The refactoring's own failures, in no file of the part: written from the performer (an object that does not
// support an operation is marked as failed with it) and the dialog (changes that could not be applied).
using System;
using System.Collections.ObjectModel;

namespace PELTELOR.ElreVia.Refactoring
{
    internal sealed class RefactoringNotSupportedException : Exception
    {
        public RefactoringNotSupportedException(string stMessage, int nProjectHandle, Guid objectGuid, string stName,
            string stPath, Type objectType, ReadOnlyCollection<Type> embeddedObjectTypes)
            : base(stMessage)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Name = stName;
            Path = stPath;
            ObjectType = objectType;
            EmbeddedObjectTypes = embeddedObjectTypes;
        }

        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public string Name { get; }
        public string Path { get; }
        public Type ObjectType { get; }
        public ReadOnlyCollection<Type> EmbeddedObjectTypes { get; }
    }

    internal sealed class RefactoringApplyChangesFailedException : Exception
    {
        public RefactoringApplyChangesFailedException(Exception inner)
            : base(inner?.Message, inner)
        {
        }
    }
}
