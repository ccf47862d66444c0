/*
 * Tests whether an exception chain carries the HR_ERROR_DISK_FULL HResult.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System;

    public static class ExceptionService
    {
        private static int HR_ERROR_DISK_FULL
        {
            get { return unchecked((int)0x80070070); }
        }

        /// <summary>True when the exception or one of its inner exceptions tells of a full disk.</summary>
        public static bool CheckOutOfMemoryException(Exception e)
        {
            if (e.HResult.Equals(HR_ERROR_DISK_FULL))
            {
                return true;
            }

            // Walks the InnerException chain and stops at the first match; e must not be null,
            // since its HResult is read first.
            while (e.InnerException != null)
            {
                e = e.InnerException;
                if (e.HResult.Equals(HR_ERROR_DISK_FULL))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
