/*
 * Classifies an access type as writable or read-only, with read-only defined as the exact negation
 * of writable.
 */
using PELTELOR.ElreVia.EdsFiles.Extensions;

namespace _3S.ElreVia.EdsFiles
{
    public static class CANopenAccessTypeExtension
    {
        public static bool IsWritable(this AccessType access)
        {
            switch (access)
            {
                case AccessType.ACCESS_RO:
                case AccessType.ACCESS_CONST:
                    return false;
                case AccessType.ACCESS_WO:
                case AccessType.ACCESS_RW:
                // Any value not listed, including unknown ones, falls through to true and counts
                // as writable.
                default:
                    return true;
            }
        }
        public static bool IsReadOnly(this AccessType access)
        {
            return !IsWritable(access);
        }
    }
}
