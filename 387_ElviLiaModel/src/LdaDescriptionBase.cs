using System;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the base class of device, device module and program description
    /// </summary>
    public abstract class LDADescriptionBase : LDAElement
    {
        /// <summary>
        /// Description file attribute name
        /// </summary>
        public const string DescriptionFileAttributeName = "DescriptionFile";

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDADescriptionBase"/> element.
        /// </summary>
        protected LDADescriptionBase()
        {           
        }

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDADescriptionBase"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        protected LDADescriptionBase(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
        }

        /// <summary>
        /// Constructs a new empty named <see cref="LDADescriptionBase"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="elementName">Name of the element.</param>
        protected LDADescriptionBase(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }
        #region Child Element Insight

        /// <summary>
        /// Used to check whether a type is allowed for a child item
        /// </summary>
        /// <param name="typeOfChild">child type to check</param>
        /// <returns>true if this type is allowd as a child, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Device and module descriptions both inherit this rule, so a software identification
            // is the only child either one accepts.
            if (typeOfChild == typeof(LDALanrovelSoftwareIdentification))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Factory method for creating child elements
        /// </summary>
        /// <param name="childElementName">element name of the child element</param>
        /// <returns>newly created child element</returns>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement ele;

            // Subclasses that need more child types have to override this factory and call base
            // for this name.
            if (childElementName == LDALanrovelSoftwareIdentification.LanrovelSoftwareIdentificationElementName)
            {
                ele = new LDALanrovelSoftwareIdentification(this);
            }
            else
            {
                ele = base.CreateChild(childElementName);
            }
            return ele;
        }

        #endregion

        /// <summary>
        /// Returns the description file attribute of the element
        /// </summary>
        public string DescriptionFile
        {
            // An absent attribute is returned however GetAttribute reports it; the text is not
            // checked as a path.
            get { return GetAttribute(DescriptionFileAttributeName); }
            set { SetAttribute(DescriptionFileAttributeName, value); }
        }

        /// <summary>
        /// Returns the lanrovel software identification of the document
        /// </summary>
        public LDALanrovelSoftwareIdentification LanrovelSoftwareIdentification
        {
            // Returns null when no identification child exists; if there are several, only the
            // first is returned.
            get { return GetFirstChildWith(LDALanrovelSoftwareIdentification.LanrovelSoftwareIdentificationElementName) as LDALanrovelSoftwareIdentification; }
        }

    }
}
