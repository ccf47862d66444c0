/*
 * Decides whether two text list objects are equal by running a generic diff over them. The
 * objects' project handles and GUIDs feed a TextListDiffContentProvider, and a comparison service
 * compares it under the given ignore flags. The objects count as equal only when the result shows
 * no changes.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.TextList
{
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{9CFDC834-C2ED-4E80-853C-727957E1ADE0}")]
    public class TextListObjectComparer : PELTELOR.ElreVia.ProjectCompare.IObjectComparer
    {
        #region IObjectComparer Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null && typeof(ITextListObject6).IsAssignableFrom(objectType) && (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace,
                                  bool bIgnoreComments, bool bIgnoreProperties)
        {
            IDiffGenericComparisonService comparisonService = APEnvironment.CreateDiffGenericComparisonService();
            // These casts throw InvalidCastException if either object is not an ITextListObject6,
            // since AcceptsObjectType only checks a type and not the objects passed here.
            ITextListObject6 leftObj = (ITextListObject6)leftObject;
            ITextListObject6 rightObj = (ITextListObject6)rightObject;
            TextListDiffContentProvider contentProvider = new TextListDiffContentProvider(
                leftObj.MetaObject.ProjectHandle, leftObj.MetaObject.ObjectGuid,
                rightObj.MetaObject.ProjectHandle, rightObj.MetaObject.ObjectGuid);
            IDiffGenericComparisonResult result = comparisonService.Compare(contentProvider,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            // For example, 0 insertions, 0 deletions and 1 modification returns false.
            return result.Insertions == 0 && result.Deletions == 0 && result.Modifications == 0;
        }
        #endregion
    }
}
