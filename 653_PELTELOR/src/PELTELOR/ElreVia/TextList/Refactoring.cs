/*
 * Declares that text list objects take part in rename-signature refactorings, but performs no
 * change itself. Supports returns true only for a TextListObject type with no embedded object
 * types and an operation assignable to IRefactoringRenameSignatureOperation. Perform always
 * returns false and leaves the object untouched.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using System;

namespace PELTELOR.ElreVia.TextList
{
  [TypeGuid("{561C674E-FD3F-4676-B41D-590F566D6569}")]
  public class Refactoring : ISupportExternalRefactoring
  {
    #region ISupportExternalRefactoring Members

    public bool Perform(RefactoringExecutionPerformerEventArgs refactoringEvent, IMetaObject mo, ICrossRefCollection crossReferences)
    {
      return false;
    }

    public bool Supports(Type operation, Type objectType, Type[] embeddedObjectTypes)
    {
      if(typeof(TextListObject).IsAssignableFrom(objectType) &&
        (null == embeddedObjectTypes || 0 == embeddedObjectTypes.Length)
        )
        return typeof(IRefactoringRenameSignatureOperation).IsAssignableFrom(operation);
      else
        return false;
    }

    #endregion


  }
}
