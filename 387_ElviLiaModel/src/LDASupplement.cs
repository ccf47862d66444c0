using System;
using System.Collections.Generic;
using System.Globalization;

namespace ElviLia.Model
{
    /// <summary>
    /// LDA XML Supplement element
    /// </summary>
    public class LDASupplement : LDAElement
    {
        #region constants

        /// <summary>
        /// Supplement element name
        /// </summary>
        public const string SupplementElementName = "Supplement";

        /// <summary>
        /// Path attribute name
        /// </summary>
        public const string PathAttributeName = "Path";

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new ElviLia XML supplement element that creates its own
        /// child elements.
        /// <para>This element will be called 'Supplement'</para>
        /// </summary>
        /// <param name="parentLdaElement">the parent element of this element</param>
        public LDASupplement(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The single-argument base constructor does not name the element, so the name is set
            // here to produce a 'Supplement' element.
            ElementName = SupplementElementName;
        }

        /// <summary>
        /// Initializes a new ElviLia XML supplement element with given element
        /// name that creates its own child elements.
        /// </summary>
        /// <param name="parentLdaElement">the parent element of this element</param>
        /// <param name="elementName">the element name of this element</param>
        public LDASupplement(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }

        #endregion

        #region overwritten methods
        /// <summary>
        /// Method is used to determine what types of child elements are allowed by this element
        /// </summary>
        /// <param name="typeOfChild">the type of the child to be determined</param>
        /// <returns>true when child is allowed, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // supplement can have a property
            if (typeOfChild == typeof (LDAProperty))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called with the element name found when a document is read. "Property" becomes a typed
        /// LDAProperty so that Properties and GetProperty can find it. Any other name becomes a
        /// generic base element, which Properties skips.
        /// </summary>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement newLdaElement;

            // determine element name
            if (childElementName == "Property")
            {
                // create new LDAProperty element
                newLdaElement = new LDAProperty(this);
            }
            else
            {
                // create 'util' generic element
                newLdaElement = base.CreateChild(childElementName);
            }

            return newLdaElement;
        }
        #endregion

        #region load elements
        /// <summary>
        /// Gets or sets the path to the included file as stored in the .LDA file.
        /// <para>Note: use LDASupplement.SetPath to realy store the path</para>
        /// </summary>
        public string Path
        {
            get
            {
                return GetAttribute(PathAttributeName);
            }
            set
            {
                // Writes only the attribute. SetPath builds the area-prefixed form before calling
                // this.
                SetAttribute(PathAttributeName, value);
            }
        }

        /// <summary>
        /// Gets all of the LDA XML properties that are in this supplement
        /// </summary>
        public ICollection<LDAProperty> Properties
        {
            get
            {
                // A fresh list is built on every call. Adding to or removing from the returned
                // collection does not change the children of this element.
                List<LDAProperty> props = new List<LDAProperty>();

                foreach (LDAElement loadElement in this.ChildList)
                {
                    LDAProperty loadProperty = loadElement as LDAProperty;
                    if (loadProperty != null)
                    {
                        props.Add(loadProperty);
                    }
                }

                return props;
            }
        }

        /// <summary>
        /// Gets the value of the property with a given name
        /// </summary>
        /// <param name="propertyName">the name of the property to be found</param>
        /// <returns>the property value or 'null' if there is no property with the given name</returns>
        public string GetPropertyValue(string propertyName)
        {
            LDAProperty property = GetProperty(propertyName);
            if (property != null)
            {
                // The stored value may itself be null, so a null result does not prove that the
                // property is missing.
                return property.Value;
            }

            return null;
        }

        /// <summary>
        /// Gets the property with a given name
        /// </summary>
        /// <param name="propertyName">the name of the property to be found</param>
        /// <returns>the property or 'null' when no matching property was found</returns>
        public LDAProperty GetProperty(string propertyName)
        {
            // The first property whose Name equals propertyName wins, so later duplicates are
            // never returned. The comparison is ordinal and case-sensitive.
            foreach (LDAProperty ldaProperty in this.Properties)
            {
                if (ldaProperty.Name == propertyName)
                {
                    return ldaProperty;
                }
            }

            return null;
        }
        #endregion

        #region methods
        /// <summary>
        /// Sets the path to the corresponding file area
        /// </summary>
        /// <param name="fileName">the file name to be saved</param>
        /// <param name="fileArea">the file area where this file is saved to</param>
        public void SetPath(string fileName, FileArea fileArea)
        {
            // Archive stores the bare file name, which puts it at the root of the package. The
            // other areas prefix the area folder and a backslash, so "a.xml" in FileArea.Load
            // becomes "Load\a.xml". The areas not listed here prefix their folder name the same way.
            switch (fileArea)
            {
                case FileArea.Archive:
                    Path = fileName;
                    break;
                case FileArea.Load:
                    // The invariant culture and a fixed backslash make the stored path the same on
                    // every machine, whatever the regional settings.
                    Path = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "Load", fileName);
                    break;
                case FileArea.Safety:
                    Path = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "Safety", fileName);
                    break;
                case FileArea.Description:
                    Path = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", "Description", fileName);
                    break;
                default:
                    Path = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}", LDAPreview.GetFolderName(fileArea), fileName);
                    break;
            }
        }
        #endregion
    }
}
