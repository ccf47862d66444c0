using System;

namespace ElviLia.Model
{
    /// <summary>
    /// Represents the xml element "CommunicationPath" under "DeviceCommand" element.
    /// </summary>
    public class LDACommunicationPath : LDAElement
    {
        /// <summary>
        /// The name of the "CommunicationPath" element.
        /// </summary>
        public const string CommunicationPathElementName = "CommunicationPath";

        /// <summary>
        /// The name of the "Channel" attribute.
        /// </summary>
        public const string ChannelAttributeName = "Channel";

        /// <summary>
        /// The name of the "Connection" attribute.
        /// </summary>
        public const string ConnectionAttributeName = "Connection";

        /// <summary>
        /// Constructs a new empty unnamed "CommunicationPath" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDACommunicationPath(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // Only the one-argument constructor sets the name to "CommunicationPath".
            ElementName = CommunicationPathElementName;
        }

        /// <summary>
        /// Constructs a new empty named "CommunicationPath" element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="name">The name of the element.</param>
        public LDACommunicationPath(LDAElement parentLdaElement, string name)
            : base(parentLdaElement, name)
        {
        }

        #region Child Element Insight

        /// <summary>
        /// Used to check whether a type is allowed for a child item
        /// </summary>
        /// <param name="typeOfChild">child type to check</param>
        /// <returns>true if this type is allowed as a child, false otherwise</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Authentication is the only child type allowed here.
            return typeOfChild == typeof(LDAAuthentication);
        }

        /// <summary>
        /// Factory method for creating child elements
        /// </summary>
        /// <param name="childElementName">element name of the child element</param>
        /// <returns>newly created child element</returns>
        internal override LDAElement CreateChild(string childElementName)
        {
            LDAElement ele;

            // A name other than "Authentication" is passed on to the base factory.
            if (childElementName == LDAAuthentication.AuthenticationElementName)
            {
                ele = new LDAAuthentication(this);
            }
            else
            {
                ele = base.CreateChild(childElementName);
            }
            return ele;
        }

        #endregion

        /// <summary>
        /// Returns the channel used for communcation.
        /// </summary>
        public string Channel
        {
            // These values are kept as raw attribute strings; no parsing or checking is done.
            get { return GetAttribute(ChannelAttributeName); }
            set { SetAttribute(ChannelAttributeName, value); }
        }

        /// <summary>
        /// Returns the connection string of the communication path.
        /// </summary>
        public string Connection
        {
            get { return GetAttribute(ConnectionAttributeName); }
            set { SetAttribute(ConnectionAttributeName, value); }
        }

        /// <summary>
        /// Returns the authentication valuea of the communication path.
        /// </summary>
        public LDAAuthentication Authentication
        {
            // Returns null when no Authentication child exists; if there are several, only the
            // first is returned.
            get { return GetFirstChildWith(LDAAuthentication.AuthenticationElementName) as LDAAuthentication; }
        }

    }
}
