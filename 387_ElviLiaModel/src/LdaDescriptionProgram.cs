using System;
using System.Collections.Generic;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the xml element "Program" under "Description" element.
    /// </summary>
    public class LDADescriptionProgram : LDAElement
    {

        /// <summary>
        /// The name of program element
        /// </summary>
        public const string ProgramElementName = "Program";

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDADescriptionProgram"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDADescriptionProgram(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // This class derives from LDAElement rather than LDADescriptionBase, so it has no
            // DescriptionFile or software identification.
            this.ElementName = ProgramElementName;
        }

        /// <summary>
        /// Constructs a new empty named <see cref="LDADescriptionProgram"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="elementName">Name of the element.</param>
        public LDADescriptionProgram(LDAElement parentLdaElement, string elementName)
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
            // LDAProperty is the only child type a program description accepts.
            if (typeOfChild == typeof(LDAProperty))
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

            if (childElementName == LDAProperty.PropertyElementName)
            {
                ele = new LDAProperty(this);
            }
            else
            {
                ele = base.CreateChild(childElementName);
            }
            return ele;
        }

        #endregion

        /// <summary>
        /// Returns collection of properties for the program
        /// </summary>
        public ICollection<LDAProperty> Properties
        {
            get
            {
                // A new list is built on each call; changing it does not change the program's
                // children.
                List<LDAProperty> list = new List<LDAProperty>();
                foreach (LDAElement ele in ChildList)
                {
                    LDAProperty propertyElement = ele as LDAProperty;
                    if (propertyElement != null)
                    {
                        list.Add(propertyElement);
                    }
                }

                return list;
            }
        }
    }
}
