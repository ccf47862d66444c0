using System;

namespace ElviLia.Model
{
    /// <summary>
    /// LDA XML tooling element
    /// </summary>
    public class LDATooling : LDAElement
    {
        #region constants

        /// <summary>
        /// Tooling element name
        /// </summary>
        public const string ToolingElementName = "Tooling";
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new ElviLia XML tooling element that creates its own
        /// child elements.
        /// <para>This element will be called 'Tooling'</para>
        /// </summary>
        /// <param name="parentLdaElement">the parent element of this element</param>
        public LDATooling(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The single-argument base constructor does not name the element, so 'Tooling' is set
            // here.
            ElementName = ToolingElementName;
        }

        /// <summary>
        /// Initializes a new ElviLia XML tooling element with given element
        /// name that creates its own child elements.
        /// </summary>
        /// <param name="parentLdaElement">the parent element of this element</param>
        /// <param name="elementName">the element name of this element</param>
        public LDATooling(LDAElement parentLdaElement, string elementName)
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
            // tooling can have a monitor window configuration and a communication path
            if (typeOfChild == typeof(LDAMonitorWindowConfiguration)
                || typeOfChild == typeof(LDACommunicationPath))
            {
                // Only these two typed children pass this check. The checking happens in the base
                // class.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Known names become typed children so that the CommunicationPath getter can cast them.
        /// Unknown names still load as generic elements, so their content is kept rather than
        /// dropped.
        /// </summary>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement newLdaElement;

            // determine element name
            switch (childElementName)
            {
                case "MonitorWindowConfiguration":
                    newLdaElement = new LDAMonitorWindowConfiguration(this);
                    break;

                case "CommunicationPath":
                    newLdaElement = new LDACommunicationPath(this);
                    break;

                default:
                    // create 'util' generic element
                    newLdaElement = base.CreateChild(childElementName);
                    break;
            }

            return newLdaElement;
        }
        #endregion

        /// <summary>
        /// Gets the communication path
        /// </summary>
        public LDACommunicationPath CommunicationPath
        {
            get
            {
                // Returns null when no such child exists. It also returns null when the first
                // child with that name is not an LDACommunicationPath, because the 'as' cast
                // fails.
                return GetFirstChildWith("CommunicationPath") as LDACommunicationPath;
            }
        }
    }
}
