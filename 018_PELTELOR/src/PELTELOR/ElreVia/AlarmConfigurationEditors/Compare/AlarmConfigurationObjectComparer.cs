/*
 * Decides whether two alarm configuration objects are equal for project comparison. It wraps both
 * objects as read-only providers and hands them to the environment's generic diff service. The
 * objects count as equal only when the diff reports no insertions, deletions or modifications.
 * AcceptsObjectType decides which objects reach CheckEquality.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare
{
    [TypeGuid("{3CDAEF77-7CB4-4F1A-BBC3-670915363A51}")]
    public sealed class AlarmConfigurationObjectComparer : IObjectComparer
    {
        /// <summary>
        /// Exposes one already loaded object for reading by the diff content provider; asking for
        /// it to modify throws, so a comparison can never edit either object.
        /// </summary>
        internal class DirectObjectProvider : IObjectProvider
        {
            private readonly IObject _object;

            internal DirectObjectProvider(IObject obj)
            {
                Debug.Assert(null != obj, "obj != null");
                _object = obj;
            }

            #region IObjectProvider Members

            public IObject GetToRead()
            {
                return _object;
            }

            public IObject GetToModify()
            {
                throw new InvalidOperationException("GetToModify not allowed when called from IObjectComparer context");
            }

            #endregion
        }

        #region IObjectComparer Members

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Accepts only non-null types implementing IAlarmConfigurationObject3 with no embedded
            // object types; a null array and an empty array are treated alike.
            return ((null != objectType) && typeof(IAlarmConfigurationObject3).IsAssignableFrom(objectType) && (null == embeddedObjectTypes || 0 == embeddedObjectTypes.Length));
        }

        public bool CheckEquality(IObject leftObject, IObject rightObject, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            IDiffGenericComparisonService comparisonService = APEnvironment.CreateDiffGenericComparisonService();

            ContentProvider.AlarmConfigurationDiffContentProvider leftContentProvider = new ContentProvider.AlarmConfigurationDiffContentProvider(new DirectObjectProvider(leftObject),
                                                                                                                                                 new DirectObjectProvider(rightObject));
            // The three ignore flags are passed through unchanged, so the caller decides whether
            // whitespace, comment and property differences count.
            IDiffGenericComparisonResult comparisonResult = comparisonService.Compare(leftContentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);

            return (0 == comparisonResult.Insertions && 0 == comparisonResult.Deletions && 0 == comparisonResult.Modifications);
        }

        #endregion
    }
}
