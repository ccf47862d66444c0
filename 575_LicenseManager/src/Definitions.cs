/*
 * Declares shared constants and two small enumerations, a borrow type and a repository mode with
 * Edit and Select.
 */
using PELTELOR.ElreVia.LicenseManagement;
using System.ComponentModel;
using System.Windows.Forms;

namespace LicenseManager
{
    #region User-defined enumerations
    /// <summary>
    /// Values are pinned to 0, 1 and 2, so casting between int and this enum stays stable if
    /// members are reordered.
    /// </summary>
    public enum CmLicenseBorrowType
    {
        StandardLicense = 0,
        BorrowServer = 1,
        BorrowClient = 2
    }
    #endregion

    #region Definitions

    internal static class Definitions
    {
        public const string Localhost = "localhost";
        public const string RequiredRuntimeVersion = "6.10.2000.202";
        public const string RequiredCmContainerVersion = "3.0";

    }
    #endregion

    internal enum LicenseRepositoryMode
    {
        Edit,
        Select
    }
}
