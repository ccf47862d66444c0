using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution&gt;Motor element
    /// in a drive commissioning data file.
    /// </summary>
    public class Motor : Element
    {
        /// <summary>
        /// The name of the
        /// DriveSolution&gt;Motor element.
        /// </summary>
        public const string ConstMotor = "Motor";

        #region == construction ============================================

        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal Motor(Element parentElement)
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
            // Only these three types are accepted by CreateChild<T>.
            return (
                typeOfChild == typeof(OperatingPoint) ||
                typeOfChild == typeof(ThermalSensor) ||
                typeOfChild == typeof(Feedback));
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
                // Names are case-sensitive; other names become generic children.
                case OperatingPoint.ConstOperatingPoint:
                    toReturn = new OperatingPoint(this);
                    break;
                case ThermalSensor.ConstThermalSensor:
                    toReturn = new ThermalSensor(this);
                    break;
                case Feedback.ConstFeedback:
                    toReturn = new Feedback(this);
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
        /// Returns the name of this element.
        /// </summary>
        /// <value>The DriveSolution.Motor element name.</value>
        public override string ElementName
        {
            get
            {
                return _elementName ?? ConstMotor;
            }
        }

        /// <summary>
        /// Returns the OperatingPoint element of this Motor.
        /// </summary>
        /// <value>The DriveSolution.Motor.OperatingPoint.</value>
        public OperatingPoint OperatingPoint
        {
            get
            {
                // Returns only the first OperatingPoint child.
                return (GetFirstChildWith(OperatingPoint.ConstOperatingPoint) as OperatingPoint);
            }
        }

        /// <summary>
        /// Returns the ThermalSensor element of this Motor.
        /// </summary>
        /// <value>The DriveSolution.Motor.ThermalSensor.</value>
        public ThermalSensor ThermalSensor
        {
            get
            {
                return (GetFirstChildWith(ThermalSensor.ConstThermalSensor) as ThermalSensor);
            }
        }

        /// <summary>
        /// Returns the Feedback element of this Motor.
        /// </summary>
        /// <value>The DriveSolution.Motor.Feedback.</value>
        public Feedback Feedback
        {
            get
            {
                // Null when there is no Feedback child.
                return (GetFirstChildWith(Feedback.ConstFeedback) as Feedback);
            }
        }
        #endregion
    }
}
