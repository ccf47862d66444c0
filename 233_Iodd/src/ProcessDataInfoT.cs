using Iodd.Abstractions;

namespace Iodd
{
    /// <summary>
    /// Process data information base class
    /// </summary>
    public class ProcessDataInfoT : ElementT
    {
        /// <summary>
        /// Constant for gradient attribute
        /// </summary>
        public const string ConstGradient = "gradient";

        /// <summary>
        /// Constant for offset attribute
        /// </summary>
        public const string ConstOffset = "offset";

        /// <summary>
        /// Constant for unit code
        /// </summary>
        public const string ConstUnitCode = "unitCode";

        /// <summary>
        /// Constant for display format
        /// </summary>
        public const string ConstDisplayFormat = "displayFormat";


        /// <summary>
        /// Constructor to create an instance of ProcessDataInfoT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProcessDataInfoT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Constructor with element name to create an instance of ProcessDataInfoT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        /// <param name="name">Element name</param>
        public ProcessDataInfoT(ElementT parentElement, string name) : base(parentElement, name)
        {
        }

        /// <summary>
        /// Gradient of actual value to physical value
        /// Similar to SCALE in IO-Link.
        /// </summary>
        public float Gradient
        {
            get
            {
                // No gradient means identity scaling, so 1.0 is returned rather than 0.
                var s = GetAttributeValue(ConstGradient);
                // Parsed with the fixed default culture so "0.5" reads the same on every machine
                // locale.
                return s == null
                    ? 1.0f
                    : float.Parse(s, IoLinkDescriptionBase.DefaultCulture);
            }

            set
            {
                // Written with the same culture used for reading so a round trip keeps the value.
                AddAttribute(ConstGradient, value.ToString(IoLinkDescriptionBase.DefaultCulture));
            }
        }

        /// <summary>
        /// Gradient of actual value to physical value
        /// Similar to SCALE in IO-Link.
        /// </summary>
        public string GradientText => GetAttributeValue(ConstGradient);

        /// <summary>
        /// Offset of actual value to physical value
        /// </summary>
        public float Offset
        {
            get
            {
                // No offset means no shift, so 0 is the default.
                var s = GetAttributeValue(ConstOffset);
                return s == null
                    ? 0.0f
                    : float.Parse(s, IoLinkDescriptionBase.DefaultCulture);
            }

            set { AddAttribute(ConstOffset, value.ToString(IoLinkDescriptionBase.DefaultCulture)); }
        }

        /// <summary>
        /// Offset text
        /// </summary>
        public string OffsetText => GetAttributeValue(ConstOffset);

        /// <summary>
        /// Physical unit code
        /// Similar to Units in IO-Link           
        /// </summary>
        public uint? UnitCode
        {
            get
            {
                // Null, not 0, means no unit, since 0 could be a real code.
                var s = GetAttributeValue(ConstUnitCode);
                return s == null
                    ? default(uint?)
                    : uint.Parse(s, IoLinkDescriptionBase.DefaultCulture);
            }

            set
            {
                // Setting null removes the attribute so the file keeps "not set" instead of
                // writing an empty value.
                if (value != null)
                    AddAttribute(ConstUnitCode, value.Value.ToString(IoLinkDescriptionBase.DefaultCulture));
                else
                    RemoveAttribute(ConstUnitCode);
            }
        }

        /// <summary>
        /// Display format
        /// </summary>
        public string DisplayFormat
        {
            get { return GetAttributeValue(ConstDisplayFormat); }
            set { AddAttribute(ConstDisplayFormat, value); }
        }
    }
}
