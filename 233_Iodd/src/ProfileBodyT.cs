using System;

namespace Iodd
{
    /// <summary>
    /// Body of the IODD file.
    /// Contains the functional and physical description of the device
    /// 
    /// Elements:
    ///     DeviceIdentity
    ///     DeviceFunction
    /// </summary>
    public class ProfileBodyT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;ProfileBody>
        /// </summary>
        public const string ConstProfileBody = "ProfileBody";

        /// <summary>
        /// Create a child of type ProfileBodyT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only DeviceIdentity and DeviceFunction belong directly under the body.
            if (typeOfChild == typeof(DeviceIdentityT) ||  // Accept DeviceIdentity
                typeOfChild == typeof(DeviceFunctionT)        // Accept DeviceFunction
                )
                return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of ProfileBodyT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProfileBodyT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            // Each known child is created with this body as parent, so the properties below can
            // find it by name.
            ElementT child;
            switch (childElementName)
            {
                case DeviceIdentityT.ConstDeviceIdentity:
                    child = new DeviceIdentityT(this);
                    break;

                case DeviceFunctionT.ConstDeviceFunction:
                    child = new DeviceFunctionT(this);
                    break;

                default:
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                if (_elementName != null) return _elementName;

                return ConstProfileBody;
            }
        }

        /// <summary>
        /// Reference to the DeviceIdentity child element of this ProfileBody
        /// </summary>
        public DeviceIdentityT DeviceIdentity => GetFirstChildWith(DeviceIdentityT.ConstDeviceIdentity) as DeviceIdentityT;


        /// <summary>
        /// Reference to the DeviceFunction child element of this ProfileBody
        /// </summary>
        public DeviceFunctionT DeviceFunction => GetFirstChildWith(DeviceFunctionT.ConstDeviceFunction) as DeviceFunctionT;
    }
}
