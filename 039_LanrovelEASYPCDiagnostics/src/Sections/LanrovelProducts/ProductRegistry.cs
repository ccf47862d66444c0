using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Lanrovel.EASYPCDiagnostics.HelperClasses;
using Lanrovel.EASYPCDiagnostics.Properties;
using Lanrovel.SignatureVerification;
using Microsoft.Win32;

namespace Lanrovel.EASYPCDiagnostics.Sections.LanrovelProducts
{
    /// <summary>
    /// The products whose registrations the products section looks for.
    /// </summary>
    internal enum ProductName
    {
        Engineer,
        EasyStarter,
        EasyNavigator,
        EasyPackageManager,
        EasyPCDiagnostics,
        PlcDesigner,
        PlcDesigner3X,
        RaldeRenNet,
        EasyUiDesigner,
        LanrovelDriveSolutionDesigner
    }

    /// <summary>
    /// One installed product as the registry and its installation folder describe it.
    /// </summary>
    public class Product
    {
        private readonly List<BinaryFile> listBinaries = new List<BinaryFile>();

        public string Name { get; set; }
        public string Version { get; set; }
        public string ServicePack { get; set; }
        public string InstallationFolder { get; set; }
        public string InstallationDate { get; set; }
        public string AddOn { get; set; }
        public string SignatureStatus { get; set; }

        /// <summary>
        /// The version text shown in the binaries list; it joins the versions that share the folder.
        /// </summary>
        public string DisplayLabel { get; set; }

        public System.Collections.ObjectModel.ReadOnlyCollection<BinaryFile> ListBinaries => listBinaries.AsReadOnly();

        public void ListBinariesAdd(BinaryFile binaryFile)
        {
            listBinaries.Add(binaryFile);
        }
    }

    /// <summary>
    /// A setup bundle registered under Lanrovel\Setups: the publisher key, its install date and the version subkey.
    /// </summary>
    internal class SetupBundle
    {
        public SetupBundle(string productName, string installationDate, string version)
        {
            this.ProductName = productName;
            this.InstallationDate = installationDate;
            this.Version = version;
        }

        public string ProductName { get; private set; }
        public string InstallationDate { get; private set; }
        public string Version { get; private set; }
    }

    /// <summary>
    /// Reads the registrations of one product: its key under Software (and, when asked, under the
    /// current user) and each version subkey that names an installation.
    /// </summary>
    internal class ProductRegistry
    {
        private const string VersionValue = "Version";
        private const string ServicePackValue = "ServicePack";
        private const string InstallDateValue = "InstallDate";
        private const string PathValue = "Path";
        private const string ExePathValue = "ExePath";
        private const string AddOnValue = "AddOn";

        private readonly string registryPath;
        private readonly string productName;
        private readonly bool readBinaries;
        private readonly bool readCurrentUser;

        public ProductRegistry(string registryPath, string productName, bool readBinaries)
            : this(registryPath, productName, readBinaries, false)
        {
        }

        public ProductRegistry(string registryPath, string productName, bool readBinaries, bool readCurrentUser)
        {
            this.registryPath = registryPath.TrimStart('\\');
            this.productName = productName;
            this.readBinaries = readBinaries;
            this.readCurrentUser = readCurrentUser;
        }

        public IEnumerable<Product> ReadRegistrations(Action<int, string> setProgressAction, float progressValue)
        {
            var products = new List<Product>();
            var keys = new List<RegistryKey>();
            string softwarePath = string.Format(CultureInfo.InvariantCulture, "Software\\{0}", registryPath);
            try
            {
                if (readCurrentUser)
                {
                    AddKey(keys, Registry.CurrentUser.OpenSubKey(softwarePath, false));
                }

                AddKey(keys, Registry.LocalMachine.OpenSubKey(softwarePath, false) ??
                             Registry.LocalMachine.OpenSubKey(string.Format(CultureInfo.InvariantCulture, "Software\\Wow6432Node\\{0}", registryPath), false));
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(Resources.LanrovelProductsRegistryAccessError + " " + exception.Message, EasyPCDiagnosticsLogType.Error);
            }

            foreach (RegistryKey key in keys)
            {
                using (key)
                {
                    var registrations = new List<RegistryKey> { key };
                    foreach (string subKeyName in key.GetSubKeyNames())
                    {
                        AddKey(registrations, key.OpenSubKey(subKeyName, false));
                    }

                    foreach (RegistryKey registration in registrations)
                    {
                        Product product = ReadProduct(registration);
                        if (product != null)
                        {
                            products.Add(product);
                            setProgressAction(Convert.ToInt32(progressValue), product.InstallationFolder);
                        }
                    }
                }
            }

            return products;
        }

        private static void AddKey(List<RegistryKey> keys, RegistryKey key)
        {
            if (key != null)
            {
                keys.Add(key);
            }
        }

        /// <summary>
        /// A key counts as a registration when it holds a version or an installation path.
        /// </summary>
        private Product ReadProduct(RegistryKey key)
        {
            string version = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, VersionValue);
            string folder = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, PathValue);
            string exePath = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, ExePathValue);
            if (string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(exePath))
            {
                folder = Path.GetDirectoryName(exePath);
            }

            if (version == null && folder == null)
            {
                return null;
            }

            var product = new Product
            {
                Name = productName,
                Version = version ?? Resources.Undefined,
                ServicePack = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, ServicePackValue) ?? string.Empty,
                InstallationFolder = string.IsNullOrEmpty(folder) ? Resources.Undefined : folder,
                InstallationDate = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, InstallDateValue) ?? string.Empty,
                AddOn = EasyPCDiagnosticUtility.ReadRegistryKeyValues(key, AddOnValue) ?? string.Empty,
                SignatureStatus = Resources.STATUS_NA
            };

            var directory = string.IsNullOrEmpty(folder) ? null : new DirectoryInfo(folder);
            if (readBinaries && directory != null && directory.Exists)
            {
                product.SignatureStatus = ReadSignatureStatus(directory, product.Version);
                foreach (FileInfo file in directory.GetFiles("*.exe"))
                {
                    product.ListBinariesAdd(ReadBinary(file));
                }

                foreach (FileInfo file in directory.GetFiles("*.dll"))
                {
                    product.ListBinariesAdd(ReadBinary(file));
                }
            }

            return product;
        }

        /// <summary>
        /// The release state that the signature in the installation folder gives the product's build,
        /// or the signature error text.
        /// </summary>
        private string ReadSignatureStatus(DirectoryInfo directory, string version)
        {
            try
            {
                if (directory.GetFiles("*.sign").Length == 0)
                {
                    return Resources.SignatureFileNotFound;
                }

                Version parsed;
                int revision = System.Version.TryParse(version, out parsed) ? parsed.Revision : 0;
                return new ProductSignatureV2(directory).GetProductState(productName, revision).ToString();
            }
            catch (Exception exception)
            {
                EasyPCDiagnosticsLogger.Log(exception.Message, EasyPCDiagnosticsLogType.Error);
                return Resources.ErrorInVerifyingSign;
            }
        }

        private static BinaryFile ReadBinary(FileInfo file)
        {
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(file.FullName);
            return new BinaryFile
            {
                FileName = file.FullName,
                FileNameWithoutFullPath = file.Name,
                Version = versionInfo.FileVersion,
                CompanyName = versionInfo.CompanyName
            };
        }
    }
}
