using System;
namespace DcdDocument
{
    /// <summary>
    /// An instance of this class represents
    /// a DriveSolution element
    /// in a drive commissioning data file.
    /// </summary>
    public class DriveSolution : Element
    {
        /// <summary>
        /// The name of the
        /// drive solution element.
        /// </summary>
        public const string ConstDriveSolution = "DriveSolution";

        #region == protected methods =======================================

        /// <summary>
        /// Determines whether the specified type of element is allowed
        /// as a direct child of the current element.
        /// </summary>
        /// <param name="typeOfChild">Type of the child element.</param>
        /// <returns></returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            // These three types are the only ones CreateChild<T> accepts here; reading still takes
            // other names, as plain elements.
            return (
                typeOfChild == typeof(Supply) ||
                typeOfChild == typeof(Inverter) ||
                typeOfChild == typeof(Motor));
        }
        #endregion
        #region == internal methods ========================================
        /// <summary>
        /// Creates a new object of this class with the
        /// specified parent.
        /// </summary>
        /// <param name="parentElement">The parent of this element.</param>
        internal DriveSolution(Element parentElement)
            : base(parentElement)
        {
            /* this instance has been initialized */
        }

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
                // Names must match exactly; a misspelt or differently cased name becomes a generic
                // element that the typed properties below never return.
                case Supply.ConstSupply:
                    toReturn = new Supply(this);
                    break;
                case Inverter.ConstInverter:
                    toReturn = new Inverter(this);
                    break;
                case Motor.ConstMotor:
                    toReturn = new Motor(this);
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
                return _elementName ?? ConstDriveSolution;
            }
        }

        /// <summary>
        /// Returns the Supply element of this dcd.
        /// </summary>
        /// <value>The DriveSolution.Supply.</value>
        public Supply Supply
        {
            get
            {
                // Null when missing; the first child named Supply is returned even if duplicates
                // follow.
                return (GetFirstChildWith(Supply.ConstSupply) as Supply);
            }
        }

        /// <summary>
        /// Returns the Inverter element of this dcd.
        /// </summary>
        /// <value>The DriveSolution.Inverter.</value>
        public Inverter Inverter
        {
            get
            {
                // The first child named Inverter wins; a generic element of that name would make
                // the cast give null.
                return (GetFirstChildWith(Inverter.ConstInverter) as Inverter);
            }
        }

        /// <summary>
        /// Returns the Motor element of this dcd.
        /// </summary>
        public Motor Motor
        {
            get
            {
                // Returns null when no Motor child exists.
                return (GetFirstChildWith(Motor.ConstMotor) as Motor);
            }
        }
        #endregion
    }
}
