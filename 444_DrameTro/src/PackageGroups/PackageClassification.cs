namespace DrameTro.PackageGroups
{
    /// <summary>
    /// Class to get a classification a package object.
    /// </summary>
    public class PackageClassification
    {
        /// <summary>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="packageObject">The package object.</param>
        /// </summary>
        public PackageClassification(string groupName, PackageObject packageObject)
        {
            // Both values are stored as given, with no null check, and cannot be replaced
            // afterwards.
            GroupName = groupName;
            PackageObject = packageObject;
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>
        /// The name of the group.
        /// </value>
        public string GroupName { get; }

        /// <summary>
        /// Gets the package object.
        /// </summary>
        /// <value>
        /// The package object.
        /// </value>
        public PackageObject PackageObject { get; }
    }
}
