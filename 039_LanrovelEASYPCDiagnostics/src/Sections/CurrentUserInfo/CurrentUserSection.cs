/*
 * Collects the current Windows user's name and whether that user counts as an administrator,
 * stores both as an XML element in the diagnostics report, and can read them back from a stored
 * report. RetrieveSectionData calls ReadCurrentUserInformation and IsAdministrator, reports
 * progress in two steps and writes the UserName and AdministrativeRights properties through
 * DiagnosticsReport. LoadSectionData fills the same two properties from the stored section named
 * CurrentUserInfo. One of these two methods has to run first so that the control built by
 * SectionControl gets a populated instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using System.ComponentModel.Composition;
using System.Threading;
using System.Runtime.InteropServices;

namespace Lanrovel.EASYPCDiagnostics.Sections.CurrentUserInfo
{
    /// <summary>
    /// The MEF Export attribute publishes the class under the SectionBase contract, so a
    /// composition container can supply it wherever SectionBase exports are imported.
    /// </summary>
    [Export(typeof (SectionBase))]
    public class CurrentUserSection : SectionBase
    {
        #region Constants

        private const string SectionName = "CurrentUserInfo";
        private const string UserNameElement = "UserName";
        /// <summary>
        /// These names are used both when writing and when reading the section, so a saved report
        /// only loads back while they stay identical in both methods.
        /// </summary>
        private const string AdministrativeRightsElement = "AdministrativeRights";

        #endregion

        #region Properties

        public string UserName { get; set; }

        public bool AdministrativeRights { get; set; }

        /// <summary>
        ///     Name of the sections which is also used as the GridView entryName (linked to the resource files)
        /// </summary>
        public override string DisplayName
        {
            get { return Resources.CurrentUserInfo; }
        }

        /// <summary>
        ///     Name of the section as used in the stored XML file (only used once)
        /// </summary>
        public override string ReportSectionName
        {
            get { return SectionName; }
        }

        /// <summary>
        ///     Position of the section; can be used to change the order of the sections
        /// </summary>
        public override int Index
        {
            get { return 40; }
        }

        /// <summary>
        ///     The full control the section wants to display
        /// </summary>
        public override Control SectionControl
        {
            // Each read of this property builds a new CurrentUserInfoControl bound to this
            // instance.
            get { return new CurrentUserInfoControl(this); }
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Worker which collects the data for displaying it later in the control and saving it to the report file
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void RetrieveSectionData(Action<int, string> setProgressAction)
        {
            try
            {
                // ReadCurrentUserInformation returns null when the identity cannot be read, and
                // UserName is then passed unchanged to AppendElement below.
                UserName = ReadCurrentUserInformation();
                setProgressAction(50, "");
                // Progress goes to 50 after the user name and to 100 after the administrator
                // check, with a fixed one-second pause in between.
                Thread.Sleep(1000);
                AdministrativeRights = IsAdministrator();

                setProgressAction(100, "");

                // The XmlDocument only serves to create the element, which is handed to
                // DiagnosticsReport.AddSectionData without being attached to this document.
                var d = new XmlDocument();

                XmlElement originElement = d.CreateElement(SectionName);
                AppendElement(originElement, UserNameElement, UserName);
                AppendElement(originElement, AdministrativeRightsElement,
                    AdministrativeRights.ToString().ToLower(CultureInfo.InvariantCulture));

                DiagnosticsReport.AddSectionData(originElement);
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        /// <summary>
        ///     Load the data for the section from the stored XML file (optional)
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public override void LoadSectionData()
        {
            // UserName is reset first, so a report without this section leaves it empty;
            // AdministrativeRights is not reset and keeps whatever value it held before.
            UserName = string.Empty;

            try
            {
                XmlElement currentSectionData = DiagnosticsReport.GetSectionData(SectionName);
                if (currentSectionData != null)
                {
                    UserName = GetValue(currentSectionData, UserNameElement);
                    AdministrativeRights = GetBooleanValue(currentSectionData, AdministrativeRightsElement);
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        ///     Reads all information about the current user
        /// </summary>
        /// <returns>The user name, or null if it could not be retrieved</returns>
        private static string ReadCurrentUserInformation()
        {
            try
            {
                // The using block disposes the WindowsIdentity, and any exception while getting
                // the identity yields null instead of propagating to the caller.
                using (var user = WindowsIdentity.GetCurrent())
                {
                    if (user != null)
                    {
                        return user.Name;
                    }
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool IsAdministrator()
        {
            // A buffer the size of one int receives the elevation type. The finally block frees it
            // on every return path, including the early returns.
            int tokenInfLength = Marshal.SizeOf(typeof (int));
            IntPtr tokenInformation = Marshal.AllocHGlobal(tokenInfLength);

            try
            {
                WindowsIdentity identity = WindowsIdentity.GetCurrent();
                if (identity != null)
                {
                    var principal = new WindowsPrincipal(identity);

                    // Membership in the built-in Administrators role is enough on its own;
                    // otherwise the token's elevation type is queried.
                    if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        return true;
                    }

                    // Token elevation types exist only on Windows NT 6.0 and later, where UAC was
                    // introduced, so non-NT platforms and older versions return false here.
                    if ((Environment.OSVersion.Platform != PlatformID.Win32NT) ||
                        (Environment.OSVersion.Version.Major < 6))
                    {
                        return false;
                    }

                    // On failure the last Win32 error is turned into an exception and wrapped, and
                    // the catch block below logs it and returns false.
                    if (
                        !NativeMethods.GetTokenInformation(identity.Token,
                            TokenInformationClass.TokenElevationType, tokenInformation,
                            tokenInfLength, out tokenInfLength))
                    {
                        Exception exception = Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error());
                        throw new InvalidOperationException("Couldn't get token information", exception);
                    }

                    // Default returns false, while both Full and Limited count as administrator;
                    // any other value falls through to the final return false.
                    switch ((TokenElevationType) Marshal.ReadInt32(tokenInformation))
                    {
                            case TokenElevationType.TokenElevationTypeDefault:
                            return false;

                            case TokenElevationType.TokenElevationTypeFull:
                            return true;

                            case TokenElevationType.TokenElevationTypeLimited:
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                EasyPCDiagnosticsLogger.Log(ex.Message, EasyPCDiagnosticsLogType.Error);
                return false;
            }
            finally
            {
                if (tokenInformation != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(tokenInformation);
                }
            }

            // This line is also reached when WindowsIdentity.GetCurrent returns null.
            return false;
        }

        #endregion
    }
}
