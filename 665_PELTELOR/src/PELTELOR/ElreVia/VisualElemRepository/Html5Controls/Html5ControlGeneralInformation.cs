/*
 * Holds the general information parsed from an Html5Control definition. Name, company and version
 * come from the wrapped Html5ControlUniqueIdentifier. Description, image, control text, additional
 * files, category and display name are stored as given. Every property is read-only once the
 * constructor has run.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    internal class Html5ControlGeneralInformation : IHtml5ControlGeneralInformation2
    {
        private readonly Html5ControlUniqueIdentifier _uniqueIdentifier;

        public Html5ControlGeneralInformation() { }

        public Html5ControlGeneralInformation(Html5ControlUniqueIdentifier uniqueIdentifier, string description, string stImage, string stControlText, IEnumerable<string> additionalFiles, IToolboxCategoryItems category, string stDisplayName)
        { 
            _uniqueIdentifier = uniqueIdentifier;
            this.Category = category;
            this.Description = description;
            this.DisplayName = stDisplayName;
            this.ControlText = stControlText;
            this.Image = stImage;
            this.AdditionalFiles = additionalFiles;
        }

        #region IHTML5ControlGeneralInformation Members

        /// <summary>
        /// Name, Company and VersionString delegate to the identifier, whose constructor rejects
        /// null or empty values for them.
        /// </summary>
        public string Name { get { return _uniqueIdentifier.Name; } }

        public string Company { get { return _uniqueIdentifier.Company; } }

        public string Description { get; }

        public string VersionString { get { return _uniqueIdentifier.VersionString; } }

        public string Image { get; }

        public string ControlText { get; }

        public IEnumerable<string> AdditionalFiles { get; }

        public IToolboxCategoryItems Category { get; }

        /// <summary>
        /// The parser fills this with Name when the definition has no DisplayName element.
        /// </summary>
        public string DisplayName { get; }
        #endregion
    }
}
