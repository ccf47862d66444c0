/*
 * Static helpers for disk-space problems: one looks for the disk-full HRESULT in an exception
 * chain, and the other reads the free space of a drive chosen by name.
 */
using System;
using System.IO;
using System.Linq;

namespace Lanrovel.Services.Packages {
    public static class ExceptionService {
        private static int HR_ERROR_DISK_FULL {
            // Unchecked lets the uint literal wrap into a negative int, so it compares equal to
            // Exception.HResult.
            get { return unchecked((int)0x80070070); }
        }

        public static bool CheckOutOfMemoryException(Exception e) {
            if (e.HResult.Equals(HR_ERROR_DISK_FULL)) {
                return true;
            }

            // Inner exceptions are checked as well, so a wrapped disk-full error still returns
            // true.
            while (e.InnerException != null) {
                e = e.InnerException;
                if (e.HResult.Equals(HR_ERROR_DISK_FULL)) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Takes the first drive whose name contains driveName, ignoring case, so "c" matches
        /// "C:\"; First throws when no drive matches.
        /// </summary>
        public static long GetAvailableFreeSpace(string driveName) {
            return
                DriveInfo.GetDrives().Where(driveInformation => driveInformation.Name.ToUpper().Contains(driveName.ToUpper()))
                    .Select(driveInformation => driveInformation.AvailableFreeSpace)
                    .First();
        }
    }
}
