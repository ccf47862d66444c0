namespace ElviLia.Model
{
    /// <summary>
    /// Represents the xml element "Device" under "Description" element.
    /// </summary>
    public class LDADescriptionDevice : LDADescriptionBase
    {

        /// <summary>
        /// The name of device element
        /// </summary>
        public const string DeviceElementName = "Device";

        /// <summary>
        /// Constructs a new empty unnamed <see cref="LDADescriptionDevice"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        public LDADescriptionDevice(LDAElement parentLdaElement)
            : base(parentLdaElement)
        {
            // The named overload does not set "Device", so an element created through it is found
            // by LDADescription.Device only if the caller passes that name.
            this.ElementName = DeviceElementName;
        }

        /// <summary>
        /// Constructs a new empty named <see cref="LDADescriptionDevice"/> element.
        /// </summary>
        /// <param name="parentLdaElement">The parent element of the document.</param>
        /// <param name="elementName">Name of the element.</param>
        public LDADescriptionDevice(LDAElement parentLdaElement, string elementName)
            : base(parentLdaElement, elementName)
        {
        }

    }
}
