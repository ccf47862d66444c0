/*
 * Maps each AccessRight to whether it allows writing: ReadWrite and Write give true, Read and None
 * give false, and any other value throws ArgumentOutOfRangeException naming accessRight.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Extensions
{
    public static class AccessRightExtensions
    {
        public static bool IsWritable(this AccessRight accessRight)
        {
            switch (accessRight)
            {
                case AccessRight.Read:
                case AccessRight.None:
                    return false;
                case AccessRight.ReadWrite:
                case AccessRight.Write:
                    return true;
            }

            throw new ArgumentOutOfRangeException("accessRight", accessRight, null);
        }
    }
}
