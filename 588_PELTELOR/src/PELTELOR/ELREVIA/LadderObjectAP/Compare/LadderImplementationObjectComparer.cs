/*
 * Equality check for embedded ladder implementation objects during project comparison.
 * AcceptsObjectType limits which object types it handles. CheckEquality casts both sides, settles
 * the null cases itself, and otherwise hands the two data models to a newly created data-model
 * comparer along with the caller's ignore flags.
 */
using System;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ELREVIA.LadderObjectAP.Compare
{
  [TypeGuid ("{178268F2-D1B6-473F-AD83-5431D6B9B50B}")]
  public class LadderImplementationObjectComparer : IEmbeddedObjectComparer
  {
    public bool AcceptsObjectType(Type embeddedObjectType)
    {
      // A null type is rejected; LadderImplementationObject and any type assignable to it are
      // accepted.
      return embeddedObjectType != null && typeof (LadderImplementationObject).IsAssignableFrom (embeddedObjectType);
    }

    public bool CheckEquality(PELTELOR.ElreVia.Core.Objects.IEmbeddedObject leftEmbeddedObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject rightEmbeddedObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
    {
      // A null input stays null after the cast; a non-null object that does not implement
      // ILadderImplementationObject throws InvalidCastException here.
      var leftEmbeddedObject2 = (ILadderImplementationObject) leftEmbeddedObject;
      var rightEmbeddedObject2 = (ILadderImplementationObject) rightEmbeddedObject;
      // Exactly one null side means unequal, and both null is treated as equal just below.
      if ((leftEmbeddedObject2 == null && rightEmbeddedObject2 != null) || (leftEmbeddedObject2 != null && rightEmbeddedObject2 == null))
      {
        return false;
      }
      if (leftEmbeddedObject2 == null)
      {
        return true;
      }
      return APEnvironment.CreateDataModelComparer().Equals(leftEmbeddedObject2.DataModel, rightEmbeddedObject2.DataModel, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
    }
  }
}
