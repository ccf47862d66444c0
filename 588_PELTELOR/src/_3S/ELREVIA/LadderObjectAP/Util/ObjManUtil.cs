/*
 * Reads one property of the object at a locus as a T. It returns null when the object does not
 * exist, when reading it yields null, or when the property value is null or not a T.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    /// <summary>
    ///     Provides utility methods regarding <see cref="IObjectManager" />.
    /// </summary>
    public static class ObjManUtil
    {
        #region Methods

        internal static T GetMetaObjectProperty<T>(Locus locus, Guid guidProperty)
            where T : class
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(locus.ProjectHandle, locus.ObjectGuid))
            {
                return default;
            }

            return APEnvironment.ObjectMgr.GetObjectToRead(locus.ProjectHandle, locus.ObjectGuid)
                ?.GetProperty(guidProperty) as T;
        }

        #endregion
    }
}
