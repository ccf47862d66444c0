using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ELREVIA.InstallerIntegration.Data;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.InstallerIntegration
{
    /// <summary>
    /// Information about an add-on.
    /// </summary>
    [SuppressMessage("StyleCop", "SA1401", Justification = "InstallerAPI only deals with serialized instances of it.")]
    public class AddOnInformation : IAddOnInformation3
    {
        /// <summary>
        /// The GUID of the add-on.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// ID2 of the add-on.
        /// </summary>
        public string Id2 { get; set; }

        /// <summary>
        /// Version of the add-on.
        /// </summary>
        public Version Version { get; set; }

        /// <summary>
        /// Name of the add-on.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Action that should be performed
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The <see cref="AddOnAction"/>.
        /// </summary>
        public AddOnAction ActionType { get; set; }

        /// <summary>
        /// string representation
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"{Name}, {Version}";
        }

        /// <summary>
        /// <see cref="object.Equals(object)"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var otherAddOn = obj as AddOnInformation;
            // Equality uses only Id and Version. Name, Id2 and the action fields are ignored, so
            // the same add-on with a different name still matches.
            return otherAddOn != null && Id == otherAddOn.Id &&
                   Version == otherAddOn.Version;
        }

        /// <summary>
        /// <see cref="object.GetHashCode()"/>.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Built from the same two fields as Equals, so equal instances hash alike. A null
            // Version makes this throw.
            return Id.GetHashCode() ^ Version.GetHashCode();
        }

        /// <summary>
        /// Creates instance of AddOnInformation from <see cref="ProjectInspectionDetail"/>.
        /// </summary>
        internal static AddOnInformation FromInspectionData(ProjectInspectionDetail detail)
        {
            // Details not owned by any package yield null, so callers must skip null results.
            if (detail.OwningPackageID == Guid.Empty)
            {
                return null;
            }

            var addOnInformation = new AddOnInformation()
            {
                Id = detail.OwningPackageID,
                Version = (Version)detail.OwningPackageVersion,
                Name = detail.OwningPackageName,
            };
            InstallerAPI.SetAddOnAction(addOnInformation);
            return addOnInformation;
        }

        public Version LanguageModelVersion { get; set; }
    }
}
