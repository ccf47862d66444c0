// Stand-in for the platform's shell32 bindings: the file-info record and flags that callers pass to
// their own SHGetFileInfo import, and ShellExecute done with Process.Start so that it runs under Mono.
// Called members only.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.PInvoke
{
    /// <summary>The file information that SHGetFileInfo fills in.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SHFILEINFO
    {
        public IntPtr hIcon;
        public int iIcon;
        public uint dwAttributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szDisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string szTypeName;
    }

    /// <summary>What SHGetFileInfo is asked for.</summary>
    [Flags]
    public enum SHGFI : uint
    {
        LargeIcon = 0x000000000,
        SmallIcon = 0x000000001,
        UseFileAttributes = 0x000000010,
        Icon = 0x000000100
    }

    public static class Shell32
    {
        /// <summary>The kinds of object whose properties SHObjectProperties shows.</summary>
        public static class SHOP
        {
            public const uint SHOP_PRINTERNAME = 1;
            public const uint SHOP_FILEPATH = 2;
        }

        /// <summary>
        /// Shows the properties of a file (SHOP_FILEPATH): its path, size and times, in a message box
        /// over the given window, as there is no shell properties sheet here. False for other kinds
        /// or a missing file.
        /// </summary>
        public static bool SHObjectProperties(IntPtr hwnd, uint shopObjectType, string pszObjectName, string pszPropertyPage)
        {
            if (shopObjectType != SHOP.SHOP_FILEPATH || !File.Exists(pszObjectName))
            {
                return false;
            }
            var info = new FileInfo(pszObjectName);
            string text = info.FullName + Environment.NewLine + info.Length + " bytes" + Environment.NewLine
                + "Created: " + info.CreationTime + Environment.NewLine + "Modified: " + info.LastWriteTime;
            System.Windows.Forms.MessageBox.Show(System.Windows.Forms.Control.FromHandle(hwnd), text, info.Name);
            return true;
        }

        /// <summary>How a started program shows its window.</summary>
        public enum ShowCommands
        {
            SW_HIDE = 0,
            SW_SHOWNORMAL = 1
        }

        /// <summary>
        /// Opens the file with the program the system associates with it. As the shell call, it
        /// returns a value greater than 32 on success, else an error code (2 file not found, 3 path
        /// not found, 5 access denied, 31 no association).
        /// </summary>
        public static int ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd)
        {
            if (!File.Exists(lpFile) && !Directory.Exists(lpFile))
            {
                return Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(lpFile))) ? 2 : 3;
            }
            try
            {
                var startInfo = new ProcessStartInfo(lpFile, lpParameters ?? string.Empty)
                {
                    UseShellExecute = true,
                    Verb = lpOperation ?? string.Empty,
                    WorkingDirectory = lpDirectory ?? string.Empty,
                    WindowStyle = nShowCmd == (int)ShowCommands.SW_HIDE ? ProcessWindowStyle.Hidden : ProcessWindowStyle.Normal
                };
                Process.Start(startInfo)?.Dispose();
                return 42;
            }
            catch (UnauthorizedAccessException)
            {
                return 5;
            }
            catch (Win32Exception)
            {
                return 31;
            }
        }
    }

    public static partial class User32
    {
        /// <summary>
        /// Releases an icon handle. Icons here are System.Drawing icons that own their handle, so
        /// nothing native is held; it answers whether a handle was given.
        /// </summary>
        public static bool DestroyIcon(IntPtr hIcon)
        {
            return hIcon != IntPtr.Zero;
        }
    }
}
