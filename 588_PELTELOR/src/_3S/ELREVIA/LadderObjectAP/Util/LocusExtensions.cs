/*
 * Reads the project handle and object guid of an ILocus by casting it to Locus; any other
 * implementation, or null, throws ArgumentException naming the expected type.
 */
using System;
using PELTELOR.ELREVIA.LadderObject;

namespace _3S.ELREVIA.LadderObjectAP.Util
{
    internal static class LocusExtensions
    {
        #region Methods

        public static Int32 ProjectHandle(this ILocus locus)
        {
            return AsLocus(locus).ProjectHandle;
        }

        public static Guid ObjectGuid(this ILocus locus)
        {
            return AsLocus(locus).ObjectGuid;
        }

        private static Locus AsLocus(ILocus locus)
        {
            return locus as Locus ?? throw new ArgumentException($"Locus must be of type {typeof(Locus).AssemblyQualifiedName}.");
        }

        #endregion
    }
}
