/*
 * Exposes the optional extra folder name that Customization appends to the package repository
 * path.
 */
using System.Xml.Linq;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization
{
    internal class PackageRepository : IPackageRepository
    {
        #region fields

        private readonly XElement packageRepositoryElement;
        #endregion

        #region construction

        internal PackageRepository(XElement packageRepositoryElement)
        {
            this.packageRepositoryElement = packageRepositoryElement;
        }
        #endregion

        #region properties

        /// <summary>
        /// Null when the element or its AdditionalFolderName child is missing; the repository then
        /// sits directly under the company folder.
        /// </summary>
        public string AdditionalFolderName => packageRepositoryElement?.Element("AdditionalFolderName")?.Value;
        #endregion
    }
}
