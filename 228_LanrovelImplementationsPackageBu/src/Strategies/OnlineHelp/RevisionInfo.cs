namespace Lanrovel.Implementations.PackageBuilder.Strategies.OnlineHelp
{
    using System;
    using System.IO;

    using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

    /// <summary>
    /// The revision information of an online help. Contains a guid and a revision number.
    /// </summary>
    internal class RevisionInfo
    {
        #region Fields

        /// <summary>
        /// Name of the XML document element
        /// </summary>
        private const string DocumentElementName = "Changes";

        /// <summary>
        /// Name of the guid attribute
        /// </summary>
        private const string IdAttributeName = "Guid";

        /// <summary>
        /// Name of the version attribute
        /// </summary>
        private const string VersionAttributeName = "Version";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RevisionInfo"/> class.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        public RevisionInfo(Guid id, int version)
        {
            this.Id = id;
            this.Version = version;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the online help's guid
        /// </summary>
        public Guid Id { get; }

        /// <summary>
        /// Gets the online help's version number
        /// </summary>
        public int Version { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Checks if the given file is a revision file
        /// </summary>
        /// <param name="revisionFile"></param>
        /// <returns></returns>
        public static bool IsSupported(FileInfo revisionFile)
        {
            if (revisionFile == null)
            {
                throw new ArgumentNullException("revisionFile");
            }

            // A missing file is not an error when probing; it simply is not supported.
            if (!revisionFile.Exists)
            {
                return false;
            }

            var doc = new System.Xml.XmlDocument();

            // Any load or parse failure means "not a revision file" rather than an error, so
            // probing arbitrary files never throws past the null check.
            try
            {
                doc.Load(revisionFile.FullName);

                // The name comparison is ordinal and case-sensitive, so a root named "changes" is
                // rejected. Attributes are not checked here; Read validates them.
                if (doc.DocumentElement == null || string.CompareOrdinal(doc.DocumentElement.Name, DocumentElementName) != 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the online help revision info from a given file
        /// </summary>
        /// <param name="revisionFile"></param>
        /// <returns></returns>
        public static RevisionInfo Read(FileInfo revisionFile)
        {
            if (revisionFile == null)
            {
                throw new ArgumentNullException("revisionFile");
            }

            // Unlike IsSupported, a missing file is an error here because a result is required.
            if (!revisionFile.Exists)
            {
                throw new FileNotFoundException("Online revision file does not exist.");
            }

            var doc = new System.Xml.XmlDocument();

            try
            {
                doc.Load(revisionFile.FullName);

                // This is the same root check as IsSupported, but here a mismatch is an error
                // instead of a false result.
                if (doc.DocumentElement == null || string.CompareOrdinal(doc.DocumentElement.Name, DocumentElementName) != 0)
                {
                    throw new BuildPackageException("The document element of the online help revision file is invalid");
                }

                var id = doc.DocumentElement.GetAttribute(IdAttributeName);
                var version = doc.DocumentElement.GetAttribute(VersionAttributeName);

                // A missing attribute reads as an empty string, so absent and blank attributes are
                // treated alike.
                if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(version))
                {
                    throw new BuildPackageException("The online help revision file is invalid");
                }

                try
                {
                    // Both values must parse or the file is rejected. For example, Version "7"
                    // gives 7, while "7.1" or an empty GUID string fails.
                    if (!int.TryParse(version, out int parsedVersion) || !Guid.TryParse(id, out Guid guid))
                    {
                        throw new BuildPackageException("The online help revision file is invalid");
                    }

                    return new RevisionInfo(guid, parsedVersion);
                }
                catch (Exception ex)
                {
                    throw new BuildPackageException("Error when reading online help revision file", ex);
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the outer try, including the BuildPackageException thrown
                // above, reaches the caller wrapped in this exception with the original as inner
                // exception. Only the null-argument and missing-file cases escape unwrapped.
                throw new BuildPackageException("Error when reading online help revision file", ex);
            }
        }

        #endregion Methods
    }
}
