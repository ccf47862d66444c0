using System.Collections.Generic;


namespace Iodd
{
    /// <summary>
    /// Represents PhysicalLayerT.
    /// 
    /// Is a list of 
    /// 
    /// Connection       1..n  
    /// </summary>
    public class PhysicalLayerT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML element name
        /// e.g.&lt;PhysicalLayer>
        /// </summary>
        public const string ConstPhysicalLayer = "PhysicalLayer";

        /// <summary>
        /// Constant for the XML element name
        /// </summary>
        public const string ConstBitrate = "bitrate";

        /// <summary>
        /// Constant for the XML element name
        /// </summary>
        public const string ConstMinCycleTime = "minCycleTime";

        /// <summary>
        /// Constant for the XML element name
        /// </summary>
        public const string ConstSioSupported = "sioSupported";

        /// <summary>
        /// Constant for the XML element name
        /// </summary>
        public const string ConstMSequenceCapability = "mSequenceCapability";

        /// <summary>
        /// Constructor to create an instance of PhysicalLayerT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public PhysicalLayerT(ElementT parentElement) : base(parentElement)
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
            ElementT child;
            switch (childElementName)
            {
                // The literal matches the Connection element; each one becomes a separate child,
                // so several may exist.
                case "Connection":
                    child = new ConnectionT(this);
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
                // Uses the constructor-given name if there is one.
                if (_elementName != null) return _elementName;

                return ConstPhysicalLayer;
            }
        }

        /// <summary>
        /// This attribute specifies the default transmission rate of the device.
        ///
        /// Is enum of:
        /// 
        /// COM1
        /// COM2
        /// COM3        
        /// </summary>
        public string Bitrate
        {
            get { return GetAttributeValue(ConstBitrate); }
            set { AddAttribute(ConstBitrate, value); }
        }

        /// <summary>
        /// This attribute indicates the minimum transmission cycle time of the device at the defined transmission rate.
        ///
        /// The given values are in steps of 0,1 ms, from 0,4 ms up to 131,2 ms
        /// e.g. "2.3" => 2,3 ms
        /// </summary>
        public string MinCycleTime
        {
            // Kept as text rather than a number so the file's own format is written back
            // unchanged, e.g. "2.3".
            get { return GetAttributeValue(ConstMinCycleTime); }
            set { AddAttribute(ConstMinCycleTime, value); }
        }

        /// <summary>
        /// This attribute indicates SIO (true/false).
        ///
        /// </summary>
        public bool SioSupported
        {
            get
            {
                string value = GetAttributeValue(ConstSioSupported);

                // A missing attribute means SIO is not supported.
                if (value == null)
                    return false;

                // Only "true" or "false" (any case) parse; other text throws FormatException.
                return bool.Parse(value);
            }
            set { AddAttribute(ConstSioSupported, value ? "true" : "false"); }
        }


        /// <summary>
        /// This attribute configures the OPERATE state for the supported M-sequence type (Indicates how many octets
        /// the mandatory on-request communication channel on_req- use in OPERATE state).
        ///
        /// Returns 0 if not set.
        /// </summary>
        public byte Count
        {
            // Reads the mSequenceCapability attribute, not a count of child elements.
            get { var value = GetAttributeValue(ConstMSequenceCapability);
                // Missing attribute reads as 0.
                if (value == null)
                    return byte.MinValue;

                // Values outside 0 to 255 or non-numeric text throw rather than wrap.
                return byte.Parse(value);
            }
            set { AddAttribute(ConstMSequenceCapability, value.ToString()); }
        }

        /// <summary>
        /// All ConnectionT Instances.
        /// 
        /// </summary>
        public IEnumerable<ConnectionT> ConnectionItems => GetChildren<ConnectionT>(null);
    }
}
