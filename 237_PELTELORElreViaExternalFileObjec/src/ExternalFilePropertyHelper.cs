/*
 * Static helpers used by the properties control: debug checks, path splitting, readable size and
 * date text, and download defaults taken from an object's parent. The text methods that take a
 * path read the file on disk and turn any exception into its message in angle brackets, so the
 * caller always gets a string to show.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.PInvoke;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using System.Text;
using System.Security.Cryptography;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    static internal class ExternalFilePropertyHelper
    {
        internal static void DebugAssert(bool condition)
        {
            Debug.Assert(condition);
        }

        internal static void DebugFail(string message)
        {
            Debug.Fail(message);
        }

        internal static string GetPathFileName(string path)
        {
            return Path.GetFileName(path);
        }

        internal static string GetPathDirectoryName(string path)
        {
            return Path.GetDirectoryName(path);
        }

        internal static string GetFileSizeText(string stFilePath)
        {
            try {
                FileInfo fi = new FileInfo(stFilePath);
                return GetFileSizeText(fi.Length);
            } catch (Exception ex) {
                return string.Format("<{0}>", ex.Message);
            }
        }

        /// <summary>
        /// Chooses the unit by thresholds: below 1024 bytes, below 1 MiB, below 1 GiB, else GB.
        /// Every pattern except bytes gets the scaled float and the raw count; for example, 1536
        /// passes 1.5 and 1536 to KB_Pattern, while 1023 stays in bytes.
        /// </summary>
        internal static string GetFileSizeText(long nFileSize)
        {
            if (nFileSize < 1024) {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "B_Pattern"), nFileSize);
            }
            if (nFileSize < 1024 * 1024) {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "KB_Pattern"), (float)nFileSize /1024, nFileSize);
            }
            if (nFileSize < 1024 * 1024 * 1024) {
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "MB_Pattern"), (float)nFileSize /(1024*1024), nFileSize);
            }
            return string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GB_Pattern"), (float)nFileSize / (1024 * 1024 *1024), nFileSize);
        }

        internal static string GetFileChangedText(string stFilePath)
        {
            try {
                FileInfo fi = new FileInfo(stFilePath);
                return GetFileChangedText(fi.LastWriteTime);
            } catch (Exception ex) {
                return string.Format("<{0}>", ex.Message);
            }
        }

        internal static string GetFileChangedText(DateTime dtChanged)
        {
            // F is the full date and long time pattern of the current culture.
            return dtChanged.ToString("F");
        }

        /// <summary>
        /// Device parents are checked first and give an empty path with download on; application
        /// parents give their own name as the path with download on. Any other parent returns false
        /// with empty text and download off.
        /// </summary>
        internal static bool GetDefaultsForParent(IMetaObject mo, out string defaultText, out bool defaultChecked)
        {
            defaultText = "";
            defaultChecked = false;
            IMetaObjectStub parentObject = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ParentObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(parentObject.ObjectType)) {
                defaultText = "";
                defaultChecked = true;
                return true;
            }
            if (typeof(IApplicationObject).IsAssignableFrom(parentObject.ObjectType)) {
                defaultText = parentObject.Name;
                defaultChecked = true;
                return true;
            }
            return false;
        }
    }
}
