/*
 * Decides whether two unit conversion objects are equal for the project compare. It wraps both
 * objects in read-only providers and runs the generic comparison service over a
 * UnitConversionDiffContentProvider. The objects count as equal only when that comparison reports
 * no insertions, deletions or modifications. AcceptsObjectType applies the same filter as the diff
 * viewer factory.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    [TypeGuid("{112587B5-BC0D-401D-8B89-F2373DC69A8C}")]
    public class UnitConversionObjectComparer : IObjectComparer
    {
        #region IObjectComparer Members

        /// <summary>
        /// Accepts a non-null type assignable to IUnitConversionObject, and only when no embedded
        /// object types are given.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return objectType != null &&
                    typeof(IUnitConversionObject).IsAssignableFrom(objectType) &&
                    (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }
        #endregion

        #region IObjectComparer Members
        public bool CheckEquality(IObject leftObject, IObject rightObject,
            bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
        {
            // From here on we can specialize on UnitConversionObject.
            IDiffGenericComparisonService _diffGenericService =
                APEnvironment.CreateDiffGenericService();

            // The objects are wrapped as given and are never looked up again. Both providers
            // refuse write access.
            UnitConversionDiffContentProvider diffService =
                new UnitConversionDiffContentProvider(
                    new DirectObjectProvider(leftObject),
                    new DirectObjectProvider(rightObject));

            // Calculate the differences and detect changes.
            IDiffGenericComparisonResult cmpResult = _diffGenericService.Compare(diffService,
                bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties);
            // Any single insertion, deletion or modification makes the objects unequal; for
            // example, counts of 0, 0 and 1 return false.
            return (cmpResult.Insertions == 0 && cmpResult.Deletions == 0 && cmpResult.Modifications == 0);
        }

        #endregion // IObjectComparer implementation

        /// <summary>
        /// Helper class to enable comparison
        /// The compare API expects a provider to be given that
        ///  will be used by the generic view to update
        ///  an eventually changed object
        /// </summary>
        private class DirectObjectProvider : IObjectProvider
        {
            /// <summary>
            /// The object passed in at construction, returned as is by every call to GetToRead.
            /// </summary>
            private IObject _object;
            internal DirectObjectProvider(IObject obj)
            {
                _object = obj;
            }

            public IObject GetToRead()
            {
                return _object;
            }

            public IObject GetToModify()
            {
                // Write access always throws InvalidOperationException here, so nothing can be
                // assigned back during an equality check.
                throw new InvalidOperationException("GetToModify not allowed when called from IObjectComparer context");
            }
        }
    }
}
