using System.Collections;
using System.Collections.Generic;

namespace DrameTro.PackageGroups
{
    /// <summary>
    /// Represents a package group.
    /// </summary>
    public class PackageGroup : IEnumerable<PackageObject>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PackageGroup"/> class.
        /// </summary>
        /// <param name="name">The name of the group.</param>
        public PackageGroup(string name)
        {
            // The name is not checked. The writer uses it as a sorted key, so a null name or a
            // duplicate name in one information set makes writing throw.
            Name = name;
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the package objects of the group.
        /// </summary>
        public IEnumerable<PackageObject> PackageObjects => packageObjects;

        /// <summary>
        /// Adds a package object to the group.
        /// </summary>
        /// <param name="packageObject">Package Object.</param>
        public void Add(PackageObject packageObject)
        {
            // A null object is stored too; only the back reference is skipped. The same object can
            // be added twice.
            packageObjects.Add(packageObject);

            if (null != packageObject)
            {
                // Adding an object to a second group moves its back reference, while the first
                // group still lists it.
                packageObject.PackageGroup = this;
            }
        }

        #region IEnumerable implementation

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<PackageObject> GetEnumerator()
        {
            return packageObjects.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Keeps insertion order; the writer sorts independently.
        /// </summary>
        private readonly List<PackageObject> packageObjects = new List<PackageObject>();
    }
}
