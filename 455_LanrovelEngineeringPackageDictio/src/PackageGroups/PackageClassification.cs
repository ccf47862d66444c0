namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Contains data for the package classification of a package file.
    /// </summary>
    public class PackageClassification
    {
        /// <summary>
        /// Group name and package object are stored as given; neither one is checked for null.
        /// </summary>
        public PackageClassification(string groupName, PackageObject packageObject)
        {
            this.GroupName = groupName;
            this.PackageObject = packageObject;
        }


        /// <summary>
        /// Gets the category of the classified package object.
        /// </summary>
        public string GroupName { get; }


        /// <summary>
        /// Gets the package object of classified package file.
        /// </summary>
        public PackageObject PackageObject { get; }
    }
}
