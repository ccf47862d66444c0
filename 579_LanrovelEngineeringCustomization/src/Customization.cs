/*
 * Loads a customization XML file and exposes its settings as typed objects. The constructor resets
 * state, loads the document, then validates it: signature check, format version 2.0, a non-empty
 * company name and a Main element. Only then does it build the program objects from the root, and
 * any load failure is wrapped in CustomizationException. Program sections, the registry and the
 * folder helpers are built once in Initialize. Theme and SafetyParameterList are created anew from
 * the root on every read. The replace methods put the configured titles and the company name into
 * text placeholders.
 */
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Xml.Linq;
    using Contracts.Services;

    public class Customization : ICustomization
    {
        #region members

        /// <summary>
        /// Every reading property depends on this root, which is set only after the file has been
        /// parsed.
        /// </summary>
        private XElement documentRoot;
        private Customers customers;
        /// <summary>
        /// Directory of the customization file; Program objects resolve image file names relative
        /// to it.
        /// </summary>
        private DirectoryInfo customizationDirectory;
        #endregion

        #region construction

        public Customization(FileInfo customizationFile)
        {
            Initialize(customizationFile);
        }
        #endregion

        #region private

        private void Initialize(FileInfo customizationFile)
        {
            Reset();
            // Open and parse errors, including a missing file, surface as CustomizationException
            // with the original exception as the inner one.
            try
            {
                using (FileStream fileStream = customizationFile.OpenRead())
                {
                    var document = XDocument.Load(fileStream);
                    documentRoot = document.Root;
                }
            }
            catch (Exception e)
            {
                throw new CustomizationException("Error when loading customization file", e);
            }

            customizationDirectory = customizationFile.Directory;
            // Validate must run before Initialize, because Initialize relies on Main existing and
            // on CompanyName being non-empty for CompanyNameKey.
            Validate();
            Initialize();
        }
        #endregion

        #region ICustomization members

        public string CompanyName => documentRoot.Element("CompanyName")?.Value ?? string.Empty;

        public string CompanyNameKey
        {
            get
            {
                if (string.IsNullOrEmpty(CompanyName))
                {
                    throw new CustomizationException("The company name is not defined.");
                }

                //http://msdn.microsoft.com/en-us/library/windows/desktop/aa365247%28v=vs.85%29.aspx
                var regex = new Regex("[^~()0-9 a-zA-Z._-]");
                // Every character outside letters, digits, space and ~ ( ) . _ - becomes an
                // underscore, so "A&B/C" becomes "A_B_C". Registry uses this result as a key path
                // segment.
                return regex.Replace(CompanyName, "_");
            }
        }

        public string PresetLanguage => documentRoot.Element("PresetLanguage")?.Value;

        /// <summary>
        /// A new Theme is built on every read, so each caller gets a separate instance.
        /// </summary>
        public ITheme Theme => new Theme(documentRoot.Element("Theme"));

        public IEasyStarter EasyStarter { get; private set; }

        public ISafetyParameterList SafetyParameterList => new SafetyParameterList(documentRoot.Element("SafetyParameterList"));

        public IProgram ApplicationLoader { get; private set; }

        public IProgram FirmwareLoader { get; private set; }

        public IPackageManager PackageManager { get; private set; }

        public IPackageRepository PackageRepository { get; private set; }

        /// <summary>
        /// Null, not empty, when the file has no Customers element.
        /// </summary>
        public IEnumerable<ICustomer> Customers => customers?.CustomersList;

        public IRegistry Registry { get; private set; }

        public ICustomizedFolder CustomizedFolder { get; private set; }

        public DirectoryInfo GetPackageRepositoryDirectory()
        {
            // The path is CommonApplicationData\CompanyName, plus an optional subfolder taken from
            // PackageRepository. The directory is not created here.
            var packageRepositoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyName);
            if (PackageRepository?.AdditionalFolderName != null)
            {
                packageRepositoryPath = Path.Combine(packageRepositoryPath, PackageRepository.AdditionalFolderName);
            }

            return new DirectoryInfo(packageRepositoryPath);
        }

        public string ReplaceProductNames(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            var result = text;
            // Each placeholder is replaced only when the matching program exists and has a
            // non-empty title; otherwise the token stays in the text. For example, "{PAC_MAN}
            // updates" with a PackageManager titled "X" becomes "X updates".
            if (!string.IsNullOrEmpty(EasyStarter?.Title))
            {
                result = result.Replace("{EASY_STARTER}", EasyStarter?.Title);
            }

            if (!string.IsNullOrEmpty(PackageManager?.Title))
            {
                result = result.Replace("{PAC_MAN}", PackageManager?.Title);
            }

            if (!string.IsNullOrEmpty(ApplicationLoader?.Title))
            {
                result = result.Replace("{APP_LOAD}", ApplicationLoader?.Title);
            }

            if (!string.IsNullOrEmpty(FirmwareLoader?.Title))
            {
                result = result.Replace("{FIRM_LOAD}", FirmwareLoader?.Title);
            }

            return result;
        }

        public string ReplaceCompanyName(string text)
        {
            // Without a company name the text comes back unchanged, placeholder included.
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(CompanyName))
            {
                return text;
            }

            return text.Replace("{OEM_COMPANY}", CompanyName);
        }

        public ISecurity Security { get; private set; }
        #endregion

        #region private

        /// <summary>
        /// Throws when the root has no FormatVersion attribute, so Validate fails before it ever
        /// compares the version.
        /// </summary>
        private string FormatVersion
        {
            get
            {
                var attribute = documentRoot.Attribute("FormatVersion");
                if (attribute == null)
                {
                    throw new CustomizationException("Invalid document: FormatVersion not defined.");
                }

                var version = attribute.Value;
                return version;
            }
        }

        /// <summary>
        /// Registry, Security and CustomizedFolder are not cleared here; Initialize reassigns them
        /// on each successful load.
        /// </summary>
        private void Reset()
        {
            documentRoot = null;
            EasyStarter = null;
            ApplicationLoader = null;
            FirmwareLoader = null;
            PackageManager = null;
            PackageRepository = null;
            customers = null;
        }

        private void Validate()
        {
            var validator = new SignatureValidator(documentRoot);
            // The signature is checked before any content rule is applied.
            validator.CheckSignature();
            // The version text must equal "2.0" exactly, so values such as "2" or "2.00" are
            // rejected.
            if (FormatVersion != "2.0")
            {
                throw new CustomizationException($"Invalid document: format version {FormatVersion} incorrect.");
            }

            if (string.IsNullOrEmpty(CompanyName))
            {
                throw new CustomizationException("Invalid document: company name not specified.");
            }

            if (documentRoot.Element("Main") == null)
            {
                throw new CustomizationException("Invalid document: main program not specified.");
            }
        }

        private void Initialize()
        {
            // Main is mandatory, which Validate guarantees, and becomes the EasyStarter. The other
            // program sections are optional, and their properties stay null when the sections are
            // absent.
            EasyStarter = new EasyStarter(documentRoot.Element("Main"), customizationDirectory);
            var applicationLoaderElement = documentRoot.Element("ApplicationLoader");
            if (applicationLoaderElement != null)
            {
                ApplicationLoader = new Program(applicationLoaderElement, customizationDirectory);
            }

            var firmwareLoaderElement = documentRoot.Element("FirmwareLoader");
            if (firmwareLoaderElement != null)
            {
                FirmwareLoader = new Program(firmwareLoaderElement, customizationDirectory);
            }

            var packageManagerElement = documentRoot.Element("PackageManager");
            if (packageManagerElement != null)
            {
                PackageManager = new PackageManager(packageManagerElement, customizationDirectory);
            }

            var packageRepositoryElement = documentRoot.Element("PackageRepository");
            if (packageRepositoryElement != null)
            {
                PackageRepository = new PackageRepository(packageRepositoryElement);
            }

            var customersElement = documentRoot.Element("Customers");
            if (customersElement != null)
            {
                customers = new Customers(customersElement);
            }

            // CompanyNameKey throws on an empty company name, a case Validate has already ruled
            // out.
            Registry = new Registry(this.CompanyNameKey);
            Security = new Security(documentRoot.Element("Security"));
            // EasyStarter.Title is empty when Main has no Title, which leaves the folder path
            // ending in the company name plus a backslash.
            CustomizedFolder = new CustomizedFolder(EasyStarter.Title, this.CompanyName);
        }
        #endregion
    }
}
