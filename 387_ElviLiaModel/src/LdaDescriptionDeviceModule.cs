namespace ElviLia.Model
{
    /// <summary>
    /// Represents the xml element "DeviceModule" under "Description" element  
    /// </summary>
    public class LDADescriptionDeviceModule : LDADescriptionBase
    {

        /// <summary>
        /// The name of the device module element
        /// </summary>
        public const string DeviceModuleElementName = "DeviceModule";


        /// <summary>
        /// device module slot attribute name
        /// </summary>
        public const string SlotNameAttributeName = "SlotName";

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDADescriptionDeviceModule"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDADescriptionDeviceModule(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The named overload keeps the caller's name, and DeviceModules relies on the type,
            // not the name, to collect these.
            this.ElementName = DeviceModuleElementName;
        }

        /// <summary>
        /// Constructs a new empty named <see cref="LDADescriptionDeviceModule"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="elementName">Name of the element.</param>
        public LDADescriptionDeviceModule(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }

        /// <summary>
        /// Gets or sets Slot Name.
        /// </summary>
        public string SlotName
        {
            // The slot name is returned as raw attribute text with no check for uniqueness among
            // modules.
            get { return GetAttribute(SlotNameAttributeName); }
            set { SetAttribute(SlotNameAttributeName, value); }
        }
    }
}
