using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.Versioning;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.TemplateModelManager;
using PELTELOR.ElreVia.Utilities;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Represents a library in the LibraryManager
    /// </summary>
    [DebuggerDisplay("{_stDisplayName}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Already existing interface requires a lot of class references. For compatibility reasons, a rework is impossible.")]
    public class ManagedLibrary : IManagedLibrary10
    {
        /// <summary>
        /// Represents the name of the project info file
        /// </summary>
        public static readonly string PROJECTINFO_FILENAME = "projectinfo";

        /// <summary>
        /// Represents the name of the library dependencies file
        /// </summary>
        public static readonly string DEPENDENCIES_FILENAME = "dependencies";

        // fields
        string _stTitle;
        Version _version;
        string _stCompany;
        string _stDefaultNamespace;
        string _stDisplayName;
        Guid[] _categoryIds;

        /// <summary>
        /// Represents the project information of the library. Allows reading project information of the library without loading it
        /// </summary>
        protected IProjectInfoObject _projectInfo;

        /// <summary>
        /// Represents the dependencies of the library
        /// </summary>
        protected string[] _dependencies;

        SignatureVerificationInfo _signatureVerificationInfo;
        ILibraryLicenseInfo _requiredLicenseInfo;
        bool _bVerificationStateDetermined;
        ESignedLibraryVerificationStates _eVerificationState;



        /// <summary>
        /// Default constructor
        /// Provides default values
        /// </summary>
        public ManagedLibrary()
        {

        }

        /// <summary>
        /// Constructor to set only the path. If this constructor is used the properties will dynamically loaded from the corresponding project info file
        /// </summary>
        /// <param name="stPath">The path </param>
        public ManagedLibrary(string stPath)
        {
            // The path may not be null because the lazy getters derive the library directory from
            // it.
            if (stPath == null)
                throw new ArgumentNullException("stPath");
            Path = stPath;
        }

        /// <summary>
        /// Constructor to set the path and static information (title, version, etc.).
        /// </summary>
        /// <param name="stPath">The path of the library</param>
        /// <param name="stTitle">The title of the library</param>
        /// <param name="version">The version of the library</param>
        /// <param name="stCompany">The company of the library</param>
        /// <param name="stDefaultNamespace">The default namespace of the library</param>
        /// <param name="categoryIds">The categories identifiers the library is located in</param>
        /// <param name="requiredLicenseInfo">The license information. Required, if the library is license protected</param>
        public ManagedLibrary(string stPath, string stTitle, Version version, string stCompany, string stDefaultNamespace, Guid[] categoryIds, ILibraryLicenseInfo requiredLicenseInfo)
            : this(stPath)
        {
            // Any value passed as null here is still read later from the project info file on
            // first access.
            _stTitle = stTitle;
            _version = version;
            _stCompany = stCompany;
            _stDefaultNamespace = stDefaultNamespace;
            _categoryIds = categoryIds;
            _requiredLicenseInfo = requiredLicenseInfo;
        }

        /// <summary>
        /// Updates the current ManagedLibrary with values of the source ManagedLibrary
        /// </summary>
        /// <param name="other">The source ManagedLibrary</param>
        internal void Update(ManagedLibrary other)
        {
            // Every cached value is copied, nulls included, so a null value in other is read again
            // from disk on next access. The cached verification state and its flag are not copied.
            _stTitle = other._stTitle;
            _version = other._version;
            _stCompany = other._stCompany;
            _stDefaultNamespace = other._stDefaultNamespace;
            _stDisplayName = other._stDisplayName;
            _categoryIds = other._categoryIds;
            _projectInfo = other._projectInfo;
            _dependencies = other._dependencies;
            _signatureVerificationInfo = other._signatureVerificationInfo;
            _requiredLicenseInfo = other._requiredLicenseInfo;
            // The path is set last, after the cached values it belongs to, so the fields and the
            // path match once Update returns.
            Path = other.Path;
        }

        /// <summary>Gets the full path to the library file as string</summary>
        /// <returns>Full path</returns>
        public string Path { get; protected set; }

        /// <summary>Gets the display name for the library</summary>
        /// <returns>Display name as string</returns>
        public string DisplayName
        {
            get
            {
                // The name is built once and cached; later changes to title, version or company
                // through Update only show if Update also copies another display name.
                if (_stDisplayName == null)
                {
                    var stCompany = Company;
                    if (string.IsNullOrWhiteSpace(stCompany))
                        _stDisplayName = string.Format("{0}, {1}", Title, Version);
                    else
                        _stDisplayName = string.Format("{0}, {1} ({2})", Title, Version, stCompany);
                }

                return _stDisplayName;
            }
        }

        /// <summary>
        /// Gets the project informations of the library. Don't use, if possible! This information are only available over projectinfo-file.
        /// </summary>
        public IProjectInfoObject ProjectInfo
        {
            get
            {
                // The project info file sits next to the library file and is read only on first
                // access; any open or read failure is passed on to the caller and nothing is
                // cached.
                if (_projectInfo == null)
                {
                    var stLibDir = System.IO.Path.GetDirectoryName(Path);
                    var projectInfoPath = System.IO.Path.Combine(stLibDir, PROJECTINFO_FILENAME);
                    AuthFileStream authFileStream = null;
                    try
                    {
                        // FileShare.None locks the file while it is read, so a second reader at
                        // the same moment fails instead of waiting.
                        authFileStream = LongPathFile.Open(projectInfoPath, FileMode.Open, FileAccess.Read, FileShare.None, 1024, FileOptions.None);
                        IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
                        System.Diagnostics.Debug.Assert(reader != null);
                        reader.Initialize(authFileStream);
                        _projectInfo = (IProjectInfoObject)reader.Load();
                    }
                    finally
                    {
                        // The stream is closed even if reading fails; the cast to Stream is needed
                        // to call Close on it.
                        if (authFileStream != null)
                            ((Stream)authFileStream).Close();
                    }
                }
                return _projectInfo;
            }
        }

        /// <summary>
        /// Gets the company as string
        /// </summary>
        public string Company
        {
            get
            {
                if (_stCompany == null)
                    _stCompany = (string)ProjectInfo.GetValue("Company");
                return _stCompany;
            }
        }

        /// <summary>
        /// Gets the title as string
        /// </summary>
        public string Title
        {
            get
            {
                if (_stTitle == null)
                    _stTitle = (string)ProjectInfo.GetValue("Title");
                return _stTitle;
            }
        }

        /// <summary>
        /// Gets the version as Version
        /// </summary>
        public Version Version
        {
            get
            {
                // The stored value is an IVersion and is turned into System.Version; a missing key
                // or other type makes the cast fail here.
                if (_version == null)
                    _version = ((IVersion)ProjectInfo.GetValue("Version")).ToVersion();
                return _version;
            }
        }

        /// <summary>
        /// Gets the default namespace as string
        /// </summary>
        public string DefaultNamespace
        {
            get
            {
                // A missing namespace is looked up again on each call, since the lookup can itself
                // give null, which is not cached.
                if (_stDefaultNamespace == null)
                    _stDefaultNamespace = (string)ProjectInfo.GetValue("DefaultNamespace");
                // An empty namespace is kept in the field but returned as null, so callers only
                // have to check for null.
                if (_stDefaultNamespace == string.Empty)
                    return null;
                return _stDefaultNamespace;
            }
        }

        /// <summary>
        /// Gets the target constraint as object. The target constraint defines the restrictions over complaint devices or profiles to the library.
        /// </summary>
        public IManagedLibraryTargetConstraint TargetConstraint
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the dependencies of the library as string array
        /// </summary>
        public string[] Dependencies
        {
            get
            {
                // The file is read once; every line becomes one entry, blank lines included, and
                // an empty file gives an empty array rather than null.
                if (_dependencies == null)
                {
                    var stLibDir = System.IO.Path.GetDirectoryName(Path);
                    var stFile = System.IO.Path.Combine(stLibDir, DEPENDENCIES_FILENAME);

                    using (AuthFileStream authFileStream = LongPathFile.Open(stFile, FileMode.Open, FileAccess.Read, FileShare.None, 1024, FileOptions.None))
                    {
                        using (var streamReader = new StreamReader(authFileStream))
                        {
                            LList<string> listDependencies = new LList<string>();
                            string stLine;
                            while ((stLine = streamReader.ReadLine()) != null)
                                listDependencies.Add(stLine);
                            _dependencies = listDependencies.ToArray();
                        }
                    }
                }

                return _dependencies;
            }
        }

        /// <summary>
        /// Gets the category ids as Guid array
        /// </summary>
        public Guid[] CategoryIds
        {
            get
            {
                if (_categoryIds == null)
                    _categoryIds = (Guid[])ProjectInfo.GetValue("LibraryCategoryIds");
                return _categoryIds;
            }
        }

        /// <summary>
        /// Checks if all library files are available.
        /// </summary>
        internal void AssertValidInstallation()
        {
            var stLibDir = System.IO.Path.GetDirectoryName(Path);
            var stPath = System.IO.Path.Combine(stLibDir, DEPENDENCIES_FILENAME);
            // The dependencies file is checked first, so a missing file is reported as
            // FileNotFoundException, ahead of any project info problem.
            if (!LongPathFile.Exists(stPath))
                throw new FileNotFoundException("Missing file in the library repository", stPath);

            // Any failure while loading the project info, such as a missing file or an unreadable
            // archive, is reported as the same exception type as a null result.
            try
            {
                if (ProjectInfo == null)
                    throw new ManagedLibraryNoProjectInfoException();
            }
            catch
            {
                throw new ManagedLibraryNoProjectInfoException();
            }
        }


        /// <summary>
        /// Returns true if the library requires a license
        /// </summary>
        public bool LicenseRequired
        {
            get
            {
                uint firmCode, productCode;
                return GetRequiredLicenseInfo(out firmCode, out productCode);
            }
        }

        /// <summary>
        /// Returns a bool that indicates if the library requires licenses. Returns the required license information.
        /// </summary>
        /// <param name="firmCode">The Firm Code which is required</param>
        /// <param name="productCode">The Product Code which is required</param>
        /// <returns>True if the library requires licenses. False otherwise</returns>
        public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode)
        {
            string activationUrl, activationMail;
            return GetRequiredLicenseInfo(out firmCode, out productCode, out activationUrl, out activationMail);
        }

        /// <summary>
        /// Returns a bool that indicates if the library requires licenses. Returns the required license information.
        /// </summary>
        /// <param name="firmCode">The Firm Code which is required</param>
        /// <param name="productCode">The Product Code which is required</param>
        /// <param name="activationUrl">The URL to the activation WebPage/WebStore</param>
        /// <param name="activationMail">The mail address for mail requests</param>
        /// <returns>True if the library requires licenses. False otherwise</returns>
        public bool GetRequiredLicenseInfo(out uint firmCode, out uint productCode, out string activationUrl, out string activationMail)
        {
            // Only a dongle licence fills the out values; an OEM licence or none at all gives
            // zeros and nulls and returns false.
            var codeMeterLicenseInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
            if (codeMeterLicenseInfo != null)
            {
                firmCode = codeMeterLicenseInfo.FirmCode;
                productCode = codeMeterLicenseInfo.ProductCode;
                activationUrl = codeMeterLicenseInfo.ActivationUrl;
                activationMail = codeMeterLicenseInfo.ActivationMail;
                return true;
            }

            firmCode = 0;
            productCode = 0;
            activationUrl = null;
            activationMail = null;
            return false;
        }


        /// <summary>
        /// Checks if the library has a valid CodeMeter license.
        /// </summary>
        /// <returns>Returns true if the library has a valid CodeMeter license. Returns false if the license is invalid or no CodeMeter license is required.</returns>
        public bool CheckLicense()
        {
            var codeMeterLicenseInfo = RequiredLicenseInfo as ICodeMeterLibraryLicenseInfo;
            // An OEM licence returns false here too, so false does not mean the library is
            // unlicensed.
            return codeMeterLicenseInfo != null ? codeMeterLicenseInfo.CheckLicense() : false;
        }

        /// <summary>
        /// Indicates if the library supports a signing certificate
        /// </summary>
        public bool SupportsVerification
        {
            get
            {
                string _;
                // The project info is read only when the signature info does not already report
                // support, because the || stops at the first true operand.
                return GetSignatureVerificationInfo().SupportsVerification ||
                       ((IProjectInfoServices2)APEnvironment.ProjectInfoServices).GetActivateSigning(ProjectInfo, out _);
            }
        }

        /// <summary>
        /// Returns the public key token of the library. Only available if the library is verified
        /// </summary>
        /// <returns>The public key token as string</returns>
        public string PublicKeyToken()
        {
            return GetSignatureVerificationInfo().PublicKeyToken;
        }

        /// <summary>
        /// Returns if the library is verified. Only for signed libraries
        /// </summary>
        /// <returns>Return true if the library is verified</returns>
        public bool IsVerified()
        {
            // The SupportsVerification check comes first, so a library without signing support is
            // never reported as verified, whatever the cached info says.
            return SupportsVerification && GetSignatureVerificationInfo().IsVerified;
        }

        /// <summary>
        /// Gets the signing certificate
        /// </summary>
        public X509Certificate2 Certificate
        {
            get { return GetSignatureVerificationInfo().Certificate; }
        }

        /// <summary>
        /// Gets the additional certificates
        /// </summary>
        public IEnumerable<X509Certificate2> AdditionalCertificates
        {
            get
            {
                var additionalCertificates = GetSignatureVerificationInfo().AdditionalCertificates;
                return additionalCertificates.Cast<X509Certificate2>();
            }
        }

        SignatureVerificationInfo GetSignatureVerificationInfo()
        {
            if (_signatureVerificationInfo == null)
            {
                // Only a compiled library is checked against its file; for any other path an
                // unverified record is cached, so the check is not repeated on later calls.
                if (ProjectStructureHelper.IsCompiledLibrary(Path))
                {
                    _signatureVerificationInfo = SignatureVerificationInfo.CreateFromPath(Path);
                }
                else
                {
                    _signatureVerificationInfo = SignatureVerificationInfo.Unverified(false);
                }
            }

            return _signatureVerificationInfo;
        }

        /// <summary>
        /// Allows setting verification information from project domain
        /// </summary>
        /// <param name="verificationState">State</param>
        public void SetSignatureInformation(ICompiledLibraryVerificationState verificationState)
        {
            _signatureVerificationInfo = SignatureVerificationInfo.FromState(verificationState);
        }

        /// <summary>
        /// Discards the cached signature verification information
        /// </summary>
        internal void InvalidateSignatureInfo()
        {
            _signatureVerificationInfo = null;
        }

        /// <summary>
        /// Gets the license information, if the library needs a license
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification="old compiler version")]
        public ILibraryLicenseInfo RequiredLicenseInfo
        {
            get
            {
                if (_requiredLicenseInfo == null)
                {
                    // A flag is treated as set only when the key is present and its value is true;
                    // a missing key counts as false rather than failing the cast.
                    bool bIsLicenseActivationUsed = ProjectInfo.ContainsValue("ActivateDongleLicensing") && (bool)ProjectInfo.GetValue("ActivateDongleLicensing");
                    bool bIsOEMLicenseUsed = ProjectInfo.ContainsValue("ActivateOEMLicensing") && (bool)ProjectInfo.GetValue("ActivateOEMLicensing");
                    if (bIsLicenseActivationUsed)
                    {
                        // The stored value is unboxed as int and then converted to uint, so a
                        // negative stored number wraps to a large unsigned code instead of
                        // throwing.
                        uint? firmCode = ProjectInfo.ContainsValue("FirmCode") ? (uint?)(int)ProjectInfo.GetValue("FirmCode") : null;
                        uint? productCode = ProjectInfo.ContainsValue("ProductCode") ? (uint?)(int)ProjectInfo.GetValue("ProductCode") : null;
                        string activationUrl = ProjectInfo.ContainsValue("ActivationUrl") ? ProjectInfo.GetValue("ActivationUrl").ToString() : null;
                        string activationMail = ProjectInfo.ContainsValue("ActivationMail") ? ProjectInfo.GetValue("ActivationMail").ToString() : null;
                        IEnumerable<uint> alternativeFirmCodes = ProjectInfo.ContainsValue("AlternativeFirmCodes") ? Common.ParseFirmCodes(ProjectInfo.GetValue("AlternativeFirmCodes").ToString()) : null;

                        // A dongle licence is built only when both codes are present; if either is
                        // missing, the OEM flag is checked next and otherwise the library counts
                        // as unlicensed.
                        if (firmCode.HasValue && productCode.HasValue)
                        {
                            // _stDisplayName is passed as it stands, so it is null unless
                            // DisplayName was read or Update copied a value before this getter
                            // first ran.
                            _requiredLicenseInfo = new CodeMeterLibraryLicenseInfo(_stDisplayName, firmCode.Value, productCode.Value, activationUrl, activationMail, alternativeFirmCodes);
                            return _requiredLicenseInfo;
                        }
                    }
                    if (bIsOEMLicenseUsed)
                    {
                        _requiredLicenseInfo = new OEMLibraryLicenseInfo(_stDisplayName);
                        return _requiredLicenseInfo;
                    }

                    // The "no licence" result is cached as an EmptyLibraryLicenseInfo object
                    // rather than left null, so the project info is not read again on later calls.
                    _requiredLicenseInfo = new EmptyLibraryLicenseInfo(_stDisplayName);
                }

                // Callers never see the EmptyLibraryLicenseInfo marker; it is reported as null,
                // which LicenseRequired and CheckLicense read as "no licence needed".
                return (_requiredLicenseInfo is EmptyLibraryLicenseInfo ? null : _requiredLicenseInfo);
            }
        }

        /// <summary>
        /// Returns if the signing certificate is marked as expired
        /// </summary>
        public bool IsCertificateExpired
        {
            get { return GetSignatureVerificationInfo().IsExpired; }
        }

        /// <summary>
        /// Enables closing the verifying state and setting it as expired. Setting it to expired will remove the icon and signing state
        /// </summary>
        /// <param name="bValue">Value to set</param>
        public void SetCertificateExpired(bool bValue)
        {
            // This changes the cached record, so the flag is lost once the cache is cleared by
            // InvalidateSignatureInfo or replaced by SetSignatureInformation or Update.
            GetSignatureVerificationInfo().IsExpired = bValue;
        }

        /// <summary>
        /// Returns if the library is signed with a timestamp certificate.
        /// </summary>
        public bool SupportsTimestamping
        {
            get { return GetSignatureVerificationInfo().SupportsTimestamping; }
        }

        /// <summary>
        /// Gets the timestamp of the library.
        /// </summary>
        public DateTime Timestamp
        {
            get { return GetSignatureVerificationInfo().Timestamp; }
        }

        /// <summary>
        /// Gets the TSA certificate
        /// </summary>
        public X509Certificate2 TSACertificate
        {
            get { return GetSignatureVerificationInfo().TSACertificate; }
        }

        /// <summary>
        /// Returns if the managed library is incomplete. 
        /// An incomplete library doesn't have all required files and can't use in projects.
        /// </summary>
        public bool Incomplete { get; internal set; }

        #region IManagedLibrary7 Members

        /// <summary>
        /// See <see cref="IManagedLibrary7.VerificationState"/>
        /// </summary>
        public ESignedLibraryVerificationStates VerificationState
        {
            get
            {
                // A separate flag marks the cached state because an enum field has no null to mean
                // "not yet read"; once set, later changes to the signature info
                // (SetSignatureInformation, InvalidateSignatureInfo, Update) do not change the
                // value returned here.
                if (!_bVerificationStateDetermined)
                {
                    _eVerificationState = GetSignatureVerificationInfo().SignedLibraryVerificationState;
                    
                    _bVerificationStateDetermined = true;
                }
                return _eVerificationState;
            }
        }
        /// <summary>
        /// See <see cref="IManagedLibrary7.HasVerificationState"/>.
        /// </summary>
        public bool HasVerificationState(ESignedLibraryVerificationStates eStateToCheck)
        {
            // True only if every bit of eStateToCheck is set; passing a zero value always returns
            // true.
            return (eStateToCheck == (VerificationState & eStateToCheck));
        }

        #endregion

        /// <summary>
        /// <see cref="IManagedLibrary10.IsCompiledLibrary"/>
        /// </summary>
        public bool IsCompiledLibrary()
        {
            return ManagedLibraryManager.StaticIsCompiledLibraryPath(Path);
        }
    }
}
