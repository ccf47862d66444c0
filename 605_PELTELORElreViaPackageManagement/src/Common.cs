/*
 * Collects static helpers used across the package manager UI: deciding whether selected package
 * contexts need elevation or a restart, checking Windows administrator rights and network paths,
 * copying a directory tree, extracting a zip file kept inside a base folder, an OEM-customizable
 * install gate, and turning package signature details and verification flags into localized text.
 * The helpers keep no mutable state. The only shared field is the path regex used by
 * CheckValidPathSpecification. Their results come straight from the package engine, the OEM
 * customization store, the certificate classes or the file system, so callers can use them in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.PackageManagement;
using System.IO.Compression;
using System.Threading.Tasks;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	/// <summary>
	/// static class holding common helper methods for PackageManagerUI
	/// </summary>
    internal static class Common
    {
        /// <summary>
        /// Declares the Windows shell function. IsNetworkPath passes the path through unchanged, so
        /// what counts as a network path is decided entirely by Windows.
        /// </summary>
        [DllImport("shlwapi.dll", EntryPoint = "PathIsNetworkPath")]
        private static extern bool PathIsNetworkPath(string pszPath);

        public static bool IsNetworkPath(string stPath)
        {
            return PathIsNetworkPath(stPath);
        }

        #region elevation 
        /// <summary>
        /// True when at least one context needs elevation, and false for an empty sequence.
        /// PackageRequiresElevation treats a null context as needing elevation, so a single null
        /// entry makes the whole result true.
        /// </summary>
        public static bool PackagesRequireElevation(IEnumerable<IPackageInstallationContext4> contexts)
        {
            return contexts.Any(PackageRequiresElevation);
        }

        /// <summary>
        /// A null context is taken to need elevation. Otherwise the selected components are checked
        /// first, and the package database is checked only when none of them needs elevation. The
        /// result is therefore also true for a package with no elevated components whenever the
        /// database requires elevation.
        /// </summary>
        public static bool PackageRequiresElevation(IPackageInstallationContext4 context)
        {
            if (null == context)
                return true;
            return context.GetSelectedComponentsWhichRequireElevation().Any() || APEnvironment.PackageEngine.DoesPackageDBRequireElevation();
        }

        #region restart
        /// <summary>
        /// The main context is required: if it is null the answer is false, even when referenced
        /// contexts would need a restart. The main and referenced contexts are merged into one
        /// list, and the result is true as soon as any of them reports RequiresRestart. A null
        /// referenced list simply adds nothing.
        /// </summary>
        public static bool PackagesRequireRestart(IPackageInstallationContext9 mainContext, IEnumerable<IPackageInstallationContext9> referencedContexts)
        {
            if (null == mainContext)
                return false;
            LList<IPackageInstallationContext9> contexts = new LList<IPackageInstallationContext9>();
            contexts.Add(mainContext);
            if (null != referencedContexts)
                contexts.AddRange(referencedContexts);
            return contexts.Any(PackageRequiresRestart);
        }

        /// <summary>
        /// Reads the flag directly, so every context passed in, including each referenced one, must
        /// be non-null.
        /// </summary>
        public static bool PackageRequiresRestart(IPackageInstallationContext9 context)
        {
            return context.RequiresRestart;
        }
        #endregion
        #endregion

        #region copy methods
        /// <summary>
        /// Mirrors the tree under source into target and creates target if it is missing. Files
        /// with the same name are overwritten, and files already in target that are not in source
        /// are left alone. Example: a source holding a.txt and sub\b.txt yields target\a.txt and
        /// target\sub\b.txt. The subfolder is made by CreateSubdirectory before the method recurses
        /// into it.
        /// </summary>
        public static void CopyAll(DirectoryInfo source, DirectoryInfo target)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Copy each file into the new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
            {
                DirectoryInfo nextTargetSubDir =
                    target.CreateSubdirectory(diSourceSubDir.Name);
                CopyAll(diSourceSubDir, nextTargetSubDir);
            }
        }

        #endregion

        #region UI helpers
        /// <summary>
        /// Turns both a missing localized-string object and an empty text into null, so callers
        /// only have to test for null.
        /// </summary>
        internal static string GetLocalizedString(ILocalizedString lst)
        {
            if (lst == null)
                return null;
            string s = lst.LocalizedString;
            if (string.IsNullOrEmpty(s))
                s = null;
            return s;
        }

        /// <summary>
        /// Matches against REGEX_PATH. The path must begin with a drive letter and colon or with a
        /// backslash. It must then be either a single backslash or segments that each start with a
        /// backslash followed by a non-backslash character, with none of / : * ? &lt; &gt; " |
        /// after that. For example C:\Temp\Data matches, while C: and Temp do not.
        /// </summary>
        internal static bool CheckValidPathSpecification(string stPath)
        {
            return REGEX_PATH.IsMatch(stPath);
        }
        #endregion

        #region Administrator checks
        /// <summary>
        /// Depends only on the package engine: true exactly when the engine reports no UAC support,
        /// whatever package is selected.
        /// </summary>
        internal static bool NeedsToBeAdministratorAPriori()
        {
            return !APEnvironment.PackageEngine.SupportsUAC();
        }
        /// <summary>
        /// Checks whether the current Windows identity is in the built-in Administrators role. Any
        /// exception while reading the identity or the role gives false instead of propagating.
        /// </summary>
        internal static bool IsAdministrator()
        {
            try
            {
                var identity = WindowsIdentity.GetCurrent();
                var principal = null != identity ? new WindowsPrincipal(identity) : null;
                return (null != principal) && principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// deletes the file in a separate task and waits for it to finish.
        /// </summary>
        /// <param name="path">file to delete</param>
        internal static void DeleteFileAsync(string path)
        {
            // Clearing the attributes first lets read-only or hidden files be deleted. The delete
            // runs on a task, but the caller blocks on Wait, so the delete is finished when this
            // returns, and a failed delete surfaces as an AggregateException from Wait. A path
            // that does not exist is ignored.
            if (AuthFile.Exists(path))
            {
                AuthFile.SetAttributes(path, FileAttributes.Normal);
                Task.Factory.StartNew(() => { AuthFile.Delete(path); }).Wait();
            }
        }

        #region can install package
        /// <summary>
        /// Lets an OEM customization veto an installation. The stored value must be a Func&lt;Guid,
        /// Version, Exception&gt;, and a non-null exception it returns comes back in ex together
        /// with false. A missing entry, a value of another type or a null return all allow the
        /// installation, with ex left null.
        /// </summary>
        internal static bool CanInstallPackage(Guid packageId, Version version, out Exception ex)
        {
            ex = null;
            if (APEnvironment.Engine.OEMCustomization.HasValue("PackageManager", "InstallationCallback"))
            {
                var oemCustomizedInstallationValidationCallback = APEnvironment.Engine.OEMCustomization.GetValue("PackageManager", "InstallationCallback") as Func<Guid, Version, Exception>;
                ex = oemCustomizedInstallationValidationCallback?.Invoke(packageId, version);
                if (ex != null)
                    return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Entry names use '/' and are converted to '\'. Leading separators are trimmed so that
        /// every entry is combined relative to baseDir. Entries are written only when their full
        /// path lies inside the full path of baseDir; others are skipped without notice.
        /// </summary>
        internal static void ExtractZipFile(string zipFile, string baseDir)
        {
            byte[] buffer = new byte[84998];
            // The trailing separator on fullBaseDir makes the prefix test compare whole folder
            // names. With baseDir C:\Pkg, C:\Pkg\a.dll passes but C:\PkgOther\a.dll does not.
            string fullBaseDir = LongPath.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The ZipArchive owns the opened file stream and disposes it along with itself. One
            // buffer is reused for every entry.
            using (ZipArchive archive = new ZipArchive(LongPathFile.Open(zipFile, FileMode.Open, FileAccess.Read)))
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (!string.IsNullOrEmpty(entry.FullName))
                {
                    string targetPath = entry.FullName;
                    targetPath = targetPath.Replace('/', '\\');
                    // Trimming leading separators keeps an entry such as /bin/x.dll under baseDir
                    // as bin\x.dll, instead of letting Combine treat it as a rooted path.
                    targetPath = targetPath.TrimStart(new char[] { '\\' });
                    targetPath = LongPath.Combine(baseDir, targetPath);
                    // Getting the full path resolves .. segments, so an entry like ..\x.dll ends
                    // up outside baseDir and fails this test.
                    if (LongPath.GetFullPath(targetPath).StartsWith(fullBaseDir))
                    {
                        // Extract directory entry
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            // Only entries with an empty Name and a trailing separator are treated
                            // as folders. Every other entry is written as a file after its parent
                            // folder is created.
                            if (entry.FullName.EndsWith("\\") || entry.FullName.EndsWith("/"))
                            {
                                LongPathDirectory.CreateDirectory(targetPath);
                                continue;
                            }
                        }
                        // Extract File
                        LongPathDirectory.CreateDirectory(LongPath.GetDirectoryName(targetPath));
                        // FileMode.Create overwrites an existing file. The entry is copied in
                        // buffer-sized chunks until Read returns 0.
                        using (Stream oFile = LongPathFile.Open(targetPath, FileMode.Create))
                        {
                            using (Stream gz = entry.Open())
                            {
                                int iRead;
                                while ((iRead = gz.Read(buffer, 0, buffer.Length)) > 0)
                                    oFile.Write(buffer, 0, iRead);
                            }
                        }
                    }
                }
            }
        }


        #region signing

        /// <summary>
        /// Builds one titled detail section per certificate in the signature, in collection order.
        /// When a timestamp is set, the timestamp line follows, and then the timestamp authority
        /// certificate if there is one. With no certificates and no timestamp the result is an
        /// empty string.
        /// </summary>
        internal static string CreateCertsAndTimeStamp(PackageSignature packSign)
        {
            StringBuilder strCerts = new StringBuilder();

            if (packSign.Certificates != null && packSign.Certificates.Count > 0)
            {
                foreach (X509Certificate2 cert in packSign.Certificates)
                {
                    strCerts.AppendLine(Properties.Resources.SignInfo_CertTitle);
                    AppendCertDetails(strCerts, cert);
                    strCerts.AppendLine();
                }
            }

            if (packSign.TSATimeStamp != DateTime.MinValue && packSign.TSATimeStamp != default(DateTime))
            {
                strCerts.AppendLine(string.Format(Properties.Resources.SignInfo_Timestamp0, packSign.TSATimeStamp));
                strCerts.AppendLine();
                if (packSign.TSACertificate != null)
                {
                    strCerts.AppendLine(Properties.Resources.SignInfo_TSACertTitle);
                    AppendCertDetails(strCerts, packSign.TSACertificate);
                    strCerts.AppendLine();
                }
            }
            return strCerts.ToString();
        }


        /// <summary>
        /// Here the certificate list comes from building an X.509 chain from the signer
        /// certificate, so the signer and any issuers found are listed, leaf first. The elements
        /// are listed whether or not Build reported success.
        /// </summary>
        internal static string CreateCertsAndTimeStamp(IPackageSignatureData packageSignatureData)
        {
            StringBuilder strCerts = new StringBuilder();

            try
            {
                X509Certificate2 certificate = new X509Certificate2(packageSignatureData.GetCertificate());
                X509Certificate2Collection collection = new X509Certificate2Collection();
                X509Chain chain = new X509Chain();
                chain.Build(certificate);
                foreach (X509ChainElement chainElement in chain.ChainElements)
                {
                    collection.Add(chainElement.Certificate);
                }

                if (collection.Count > 0)
                {
                    foreach (X509Certificate2 cert in collection)
                    {
                        strCerts.AppendLine(Properties.Resources.SignInfo_CertTitle);
                        AppendCertDetails(strCerts, cert);
                        strCerts.AppendLine();
                    }
                }
            }
            catch
            {
                // A failure anywhere in the certificate part discards its partial text, so that
                // part appears whole or not at all. The timestamp part below is handled separately
                // and can still appear.
                strCerts.Clear();
            }

            StringBuilder strTsaCert = new StringBuilder();
            try
            {
                // The TSA certificate is loaded before the timestamp is checked, so if it cannot
                // be read, the timestamp line is dropped as well.
                X509Certificate2 tsaCert = new X509Certificate2(packageSignatureData.GetTSACertificate());
                if (packageSignatureData.TSATimestamp != DateTime.MinValue && packageSignatureData.TSATimestamp != default(DateTime))
                {
                    strTsaCert.AppendLine(string.Format(Properties.Resources.SignInfo_Timestamp0, packageSignatureData.TSATimestamp));
                    strTsaCert.AppendLine();
                    strTsaCert.AppendLine(Properties.Resources.SignInfo_TSACertTitle);
                    AppendCertDetails(strTsaCert, tsaCert);
                    strTsaCert.AppendLine();
                }
            }
            catch
            {
                strTsaCert.Clear();
            }

            return strCerts.ToString() + strTsaCert.ToString();
        }

        /// <summary>
        /// Appends five lines, each with its localized label: subject, issuer, validity start,
        /// validity end and thumbprint.
        /// </summary>
        static void AppendCertDetails(StringBuilder sb, X509Certificate2 cert)
        {
            sb.AppendLine(string.Format(Properties.Resources.SignInfo_Subject0, cert.Subject));
            sb.AppendLine(string.Format(Properties.Resources.SignInfo_Issuer0, cert.Issuer));
            sb.AppendLine(string.Format(Properties.Resources.SignInfo_NotBefore0, cert.NotBefore));
            sb.AppendLine(string.Format(Properties.Resources.SignInfo_NotAfter0, cert.NotAfter));
            sb.AppendLine(string.Format(Properties.Resources.SignInfo_Thumbprint0, cert.Thumbprint));
        }


        /// <summary>
        /// Created once and shared by every call to CheckValidPathSpecification.
        /// </summary>
        static readonly Regex REGEX_PATH = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$");

        /// <summary>
        /// translates verification status into a string
        /// </summary>
        internal static string VerificationState(SignatureVerificationStates signatureVerification)
        {
            // Unsigned is tested by equality before the flag tests. Without a signing or
            // countersign flag the result is an unknown error. Without Verified the result is
            // unverified, whatever the certificate flags say.
            if (signatureVerification == SignatureVerificationStates.Unsigned)
                return Properties.Resources.Sign_NoSignFound;
            string stText;

            if ((signatureVerification & SignatureVerificationStates.Signed) != 0)
            {
                if ((signatureVerification & SignatureVerificationStates.Verified) != 0)
                {
                    // A self-signed certificate adds a second line, trusted or untrusted depending
                    // on Untrusted.
                    if ((signatureVerification & SignatureVerificationStates.SelfSigned) == 0)
                    {
                        stText = Properties.Resources.Sign_VerifiedSign;
                    }
                    else
                    {
                        if ((signatureVerification & SignatureVerificationStates.Untrusted) == 0)
                        {
                            stText = Properties.Resources.Sign_VerifiedSign + Environment.NewLine + Properties.Resources.Sign_TrustedSelfSignedCert;
                        }
                        else
                        {
                            stText = Properties.Resources.Sign_VerifiedSign + Environment.NewLine + Properties.Resources.Sign_UntrustedSelfSignedCert;
                        }
                    }
                }
                else
                {
                    stText = Properties.Resources.Sign_UnverifiedSign;
                }
            }
            else
            {
                stText = Properties.Resources.SignInfo_UnknownError;
            }
            return stText;
        }
        #endregion
    }
}
