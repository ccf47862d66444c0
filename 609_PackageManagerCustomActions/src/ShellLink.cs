using System.Runtime.InteropServices;

namespace PackageManagerCustomActions
{
    public partial class CustomActions
    {
        /// <summary>The Windows shell's link object (CLSID_ShellLink), created through COM and used by its IShellLink interface.</summary>
        [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
        internal class ShellLink
        {
        }
    }
}
