using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution&gt;Inverter&gt;Settings element
    /// in a drive commissioning data file.
    /// </summary>
    public class InverterSettings : Element
    {
        /// <summary>
        /// The name of the
        /// DriveSolution&gt;Inverter&gt;Settings element.
        /// </summary>
        public const string ConstSettings = "Settings";


        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal InverterSettings(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

        #endregion

        #region == protected methods =======================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        /// <returns></returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // Only these two types are accepted by CreateChild<T>.
            return (
                typeOfChild == typeof(DeviceName) ||
                typeOfChild == typeof(MotorMonitoring));
        }
        #endregion
        #region == internal methods ========================================

        /// <summary>
        /// child factory method
        /// </summary>
        /// <param name="childElementName">the name(type) of the child instance</param>
        /// <returns>an instance of the desired child element</returns>
        internal override Element CreateChild(string childElementName)
        {
            Element toReturn;
            switch (childElementName)
            {
                // Other names fall through to generic elements, which the typed properties below
                // do not return.
                case DeviceName.ConstDeviceName:
                    toReturn = new DeviceName(this);
                    break;
                case MotorMonitoring.ConstMotorMonitoring:
                    toReturn = new MotorMonitoring(this);
                    break;
                default:
                    toReturn = base.CreateChild(childElementName);
                    break;
            }

            return toReturn;
        }

        #endregion

        #region == public methods ==========================================

        #endregion

        #region == public properties =======================================

        /// <summary>
        /// Retrieves/Sets the xml element name of this element.
        /// <para>
        /// If the element name is null the return value will be
        /// the <see cref="Element.ConstElement">
        /// standard element name</see>
        /// of a
        /// <see cref="Element"/>.
        /// </para>
        /// </summary>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstSettings;
            }
        }

        /// <summary>
        /// Returns the DeviceName element of this element.
        /// </summary>
        /// <value>The InverterSettings.DeviceName.</value>
        public DeviceName DeviceName
        {
            get
            {
                // Null when the element is missing or the first DeviceName child is not of this
                // type.
                return (GetFirstChildWith(DeviceName.ConstDeviceName) as DeviceName);
            }
        }

        /// <summary>
        /// Returns the MotorMonitoring element of this element.
        /// </summary>
        /// <value>The InverterSettings.MotorMonitoring.</value>
        public MotorMonitoring MotorMonitoring
        {
            get
            {
                // Null when the element is missing.
                return (GetFirstChildWith(MotorMonitoring.ConstMotorMonitoring) as MotorMonitoring);
            }
        }
        #endregion
    }
}
