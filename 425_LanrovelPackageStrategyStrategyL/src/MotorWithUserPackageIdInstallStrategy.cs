/*
 * Lets motor description packages of the same content type be installed side by side when their
 * manifests carry different UserPackageId properties. A nested attributes class wraps that id and
 * gives it value equality. The strategy uses it in two places: GetInstallationState checks a
 * package against every installed manifest of equal Content and Version, and
 * BlockAmbiguitiesBeforeInstallationChecks groups import candidates by id to separate out the ones
 * that clash. Installing, removing and locating module files are inherited from the motor
 * description strategy unchanged.
 */
namespace Lanrovel.PackageStrategy.StrategyLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.PackageStrategy.StrategyLibrary.Properties;
    using Lanrovel.SystemManagement.Utilities;

    /// <summary>
    /// This install strategy installs Lanrovel motor descriptions packages with an additional user motor id.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible",
        Justification = "Reviewed. Suppression is OK here.")]
    [CLSCompliant(false)]
    public class MotorWithUserPackageIdInstallStrategy : MotorDescriptionInstallStrategy
    {
        /// <summary>
        /// Identifies individual Lanrovel Motor Packages each having its own user defined unique tag
        /// </summary>
        private class UserMotorIdentificationAttributes : IOnlineIdentificationAttributes
        {
            /// <summary>
            /// The raw UserPackageId manifest property, or null when the manifest has none; it is
            /// the whole identity of an instance.
            /// </summary>
            private readonly string userPackageId;

            /// <summary>
            /// Initializes a new instance of the <see cref="UserMotorIdentificationAttributes"/> class.
            /// </summary>
            /// <param name="userPackageId">The unique packet id the user assigned.</param>
            public UserMotorIdentificationAttributes(string userPackageId)
            {
                this.userPackageId = userPackageId;
            }

            /// <summary>
            /// Equalses the specified obj.
            /// </summary>
            /// <param name="obj">The compared object.</param>
            /// <returns>true if the both objects have the same user package id.</returns>
            public override bool Equals(object obj)
            {
                // Equality rests only on the id: an argument that is null or of another type is
                // never equal.
                if (!(obj is UserMotorIdentificationAttributes other))
                {
                    return false;
                }

                // Without an id an instance equals only itself, so two packages that both lack
                // UserPackageId are never treated as the same motor package.
                if (userPackageId == null)
                {
                    return ReferenceEquals(this, other);
                }

                if (other.userPackageId == null)
                {
                    return false;
                }

                // String.Equals here is ordinal and case-sensitive, so ids "M1" and "m1" count as
                // different packages.
                if (!userPackageId.Equals(other.userPackageId))
                {
                    return false;
                }

                return true;
            }

            /// <inheritdoc />
            public override int GetHashCode()
            {
                // Null ids hash to 0; such instances collide in a hash table but stay unequal
                // under Equals, so each remains its own key.
                if (userPackageId != null)
                {
                    return userPackageId.GetHashCode();
                }

                return 0;
            }

            /// <summary>
            /// Gets this instance which identifies this individual motor package.
            /// </summary>
            /// <returns>A non empty string if this package identifies a unique motor package.</returns>
            public string GetAttributeText
            {
                get
                {
                    // An empty id is reported as empty text, yet unlike a null id it still
                    // compares by value in Equals.
                    if (!String.IsNullOrEmpty(userPackageId))
                    {
                        return userPackageId;
                    }

                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the name of the strategy.
        /// </summary>
        /// <value>The name of the strategy.</value>
        public override string Name
        {
            get { return "MotorWithUserPackageIdInstallStrategy"; }
        }

        /// <summary>
        /// Reports the package as already installed only when an installed manifest has the same
        /// Content, the same UserPackageId and the same Version; the same id with another version,
        /// or another id with the same version, leaves it installable.
        /// </summary>
        public override InstallationState GetInstallationState(LPK package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            try
            {
                UserMotorIdentificationAttributes attributes = GetIdentification(package.PackageManifest);

                IModuleRepository repository = SystemManager.GetService<IModuleRepository>();

                // We are looking if there exists another package with the same type as "package" but with a different user package id.
                // This allows the installation of packages having the same type but a different user package id.  
                foreach (PackageManifest installedManifest in repository.InstalledPackagesDictionary.PackageManifests)
                {
                    // Only manifests of the same content type are compared, and this string match
                    // is case-sensitive.
                    if (package.PackageManifest.Content.Equals(installedManifest.Content))
                    {
                        UserMotorIdentificationAttributes installedIdentification =
                            GetIdentification(installedManifest);

                        // A package without an id never matches here, since its attributes equal
                        // only themselves.
                        if (attributes.Equals(installedIdentification)
                            && package.PackageManifest.Version.Equals(installedManifest.Version))
                        {
                            return new InstallationState
                            {
                                IsInstallable = false,
                                IsInstalled = true,
                                Message = String.Format(CultureSettings.Language,
                                    Resources.MotorWithUserPackageIdAlreadyExists,
                                    installedManifest.PackageName.Text),
                                InstalledPackage = installedManifest
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the lookup is recorded in ErrorMessage, and the method then
                // falls through to the installable result below.
                this.ErrorMessage = ex.Message;
            }

            return new InstallationState { IsInstallable = true, IsInstalled = false };
        }

        /// <summary>
        /// Reads UserPackageId in the same way as GetIdentification; a manifest without the
        /// property yields attributes with a null id.
        /// </summary>
        public override IOnlineIdentificationAttributes GetOnlineIdentificationAttributes(LPK package)
        {
            if (package == null)
            {
                throw new ArgumentNullException("package");
            }

            string userPackageId = null;

            if (package.PackageManifest.Properties.Contains("UserPackageId"))
            {
                userPackageId = package.PackageManifest.Properties["UserPackageId"];
            }

            return new UserMotorIdentificationAttributes(userPackageId);
        }

        private static UserMotorIdentificationAttributes GetIdentification(PackageManifest packageManifest)
        {
            string userPackageId = null;

            if (packageManifest.Properties.Contains("UserPackageId"))
            {
                userPackageId = packageManifest.Properties["UserPackageId"];
            }

            return new UserMotorIdentificationAttributes(userPackageId);
        }

        /// <summary>
        /// Splits the import candidates into a tuple of (unambiguous, ambiguous) lists by grouping
        /// them on their user package id.
        /// </summary>
        public override Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>>
        BlockAmbiguitiesBeforeInstallationChecks(IList<IImportFileSupplement> candidates)
        {
            Dictionary<UserMotorIdentificationAttributes, IList<IImportFileSupplement>> ambiguityDictionary =
                new Dictionary<UserMotorIdentificationAttributes, IList<IImportFileSupplement>>();

            foreach (IImportFileSupplement candidate in candidates)
            {
                UserMotorIdentificationAttributes attributes =
                    GetOnlineIdentificationAttributes(candidate.Package) as UserMotorIdentificationAttributes;

                // Candidates whose attributes are not of the nested type are left out of both
                // result lists.
                if (attributes != null)
                {
                    if (!ambiguityDictionary.ContainsKey(attributes))
                    {
                        ambiguityDictionary.Add(attributes, new List<IImportFileSupplement>());
                    }

                    ambiguityDictionary[attributes].Add(candidate);
                }
            }

            List<IImportFileSupplement> ambiguousCandidates = new List<IImportFileSupplement>();
            List<IImportFileSupplement> unambiguousCandidates = new List<IImportFileSupplement>();

            foreach (UserMotorIdentificationAttributes attributes in ambiguityDictionary.Keys)
            {
                IList<IImportFileSupplement> attributeGroup = ambiguityDictionary[attributes];

                // A group of one is unambiguous; every member of a larger group goes to the
                // ambiguous list. Example: ids "M1", "M1" and none give a group of two for M1 and
                // a group of one for the id-less candidate, so the id-less candidate is
                // unambiguous and both M1 candidates are ambiguous.
                if (1 == attributeGroup.Count)
                {
                    unambiguousCandidates.Add(attributeGroup[0]);
                }
                else
                {
                    ambiguousCandidates.AddRange(attributeGroup);
                }
            }

            // Item1 holds the unambiguous candidates and Item2 the ambiguous ones.
            return
                new Tuple<IList<IImportFileSupplement>, IList<IImportFileSupplement>>(unambiguousCandidates,
                    ambiguousCandidates);
        }

        /// <summary>
        /// Opts in for every manifest; the argument is not inspected.
        /// </summary>
        public override bool SupportsBlockingAmbiguitiesBeforeInstallationCheck(PackageManifest packageManifest)
        {
            return true;
        }
    }
}
