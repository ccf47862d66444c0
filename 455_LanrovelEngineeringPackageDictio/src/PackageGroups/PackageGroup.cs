using System.Collections.Generic;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    /// <summary>
    /// Represents a group of package objects with a common customizable name.
    /// </summary>
    public class PackageGroup : IEnumerable<PackageObject>
    {
        /// <summary>
        /// Objects keep the order in which they were added, and duplicates are kept.
        /// </summary>
        private readonly List<PackageObject> packageObjects = new List<PackageObject>();


        /// <summary>
        /// The name is not checked; GetPackageGroup(string) and the writer both call members on it.
        /// </summary>
        public PackageGroup(string name)
        {
            this.Name = name;
        }


        /// <summary>
        /// Gets the name of the package group.
        /// </summary>
        public string Name { get; }


        /// <summary>
        /// Gets package objects of the package group.
        /// </summary>
        public IEnumerable<PackageObject> PackageObjects => this.packageObjects;


        /// <summary>
        /// Adds a new package object to the package group.
        /// </summary>
        /// <param name="packageObject">package object</param>
        public void Add(PackageObject packageObject)
        {
            // A null is still added to the list, but it gets no back reference to this group.
            this.packageObjects.Add(packageObject);

            // This overwrites any group the object already pointed to, so the object's back
            // reference follows the last Add.
            if (packageObject != null)
                packageObject.PackageGroup = this;
        }


        /// <summary>
        /// Gets an enumerator that iterates through the package group object collection.
        /// </summary>
        /// <returns>
        /// An enumerator that iterates through the collection.
        /// </returns>
        public IEnumerator<PackageObject> GetEnumerator()
        {
            return this.packageObjects.GetEnumerator();
        }


        /// <summary>
        /// Gets an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
