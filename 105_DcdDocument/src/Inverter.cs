using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution&gt;Inverter element
    /// in a drive commissioning data file.
    /// </summary>
    public class Inverter : Element
    {
        /// <summary>
        /// The name of the
        /// DriveSolution&gt;Inverter element.
        /// </summary>
        public const string ConstInverter = "Inverter";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Inverter(Element parentElement)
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
            // Only these two types are accepted by CreateChild<T>; reading still takes other
            // names, as plain elements.
            return (
                typeOfChild == typeof(InverterType) ||
                typeOfChild == typeof(InverterSettings));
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
                // The child element name here is "Type", the same text as Feedback's Type
                // attribute name, but that refers to an element, not an attribute.
                case InverterType.ConstType:
                    toReturn = new InverterType(this);
                    break;
                case InverterSettings.ConstSettings:
                    toReturn = new InverterSettings(this);
                    break;
                default:
                    toReturn = base.CreateChild(childElementName);
                    break;
            }

            return toReturn;
        }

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
                return _elementName ?? ConstInverter;
            }
        }

        /// <summary>
        /// Returns the Type element of this dcd.
        /// </summary>
        /// <value>The DriveSolution.Inverter.Type.</value>
        public InverterType Type
        {
            get
            {
                // Null when there is no Type child.
                return (GetFirstChildWith(InverterType.ConstType) as InverterType);
            }
        }

        /// <summary>
        /// Returns the Settings element of this dcd.
        /// </summary>
        /// <value>The DriveSolution.Inverter.Settings.</value>
        public InverterSettings Settings
        {
            get
            {
                // Returns only the first Settings child.
                return (GetFirstChildWith(InverterSettings.ConstSettings) as InverterSettings);
            }
        }
        #endregion
    }
}
