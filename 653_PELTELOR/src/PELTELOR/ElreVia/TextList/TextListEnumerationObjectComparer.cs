/*
 * Compares text list enumeration objects for project compare. It accepts only
 * ITextListEnumerationObject2 types with exactly one embedded object type, and it hands the
 * equality check, with all its ignore flags, unchanged to
 * APEnvironment.GenericEmbeddedObjectComparer.
 */
using System;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.ComponentModel;


namespace PELTELOR.ElreVia.TextList
{
    [TypeGuid("{B7334EC6-143E-4F17-8130-124B747329AA}")]
    public class TextListEnumerationObjectComparer : IObjectComparer
    {
        #region IObjectComparer Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Unlike the plain text list comparer, this rejects a null or empty embedded type
            // array.
            return objectType != null && typeof(ITextListEnumerationObject2).IsAssignableFrom(objectType) && (embeddedObjectTypes != null && embeddedObjectTypes.Length == 1);
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            return APEnvironment.GenericEmbeddedObjectComparer.CheckEquality(leftObject, rightObject, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
        }
        #endregion
    }
}
