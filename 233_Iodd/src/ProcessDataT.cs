using System;

namespace Iodd
{
    /// <summary>
    /// Representation of process data
    /// .
    /// • ProcessDataIn  –contains process data from device to master.
    /// 
    /// • ProcessDataOut   –contains process data from master to device.
    /// </summary>
    public class ProcessDataT : ElementT
    {
        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;ProcessData>
        /// </summary>
        public const string ConstProcessData = "ProcessData";

        /// <summary>
        /// Constant for id as string
        /// </summary>
        public const string ConstId = "id";

        /// <summary>
        /// Constant value that represents the XML element for ProcessDataIn
        /// </summary>
        public const string ConstProcessDataIn = "ProcessDataIn";

        /// <summary>
        /// Constant value that represents the XML element for ProcessDataOut
        /// </summary>
        public const string ConstProcessDataOut = "ProcessDataOut";

        /// <summary>
        /// Create a child of type ProcessDataT.
        /// </summary>
        /// <param name="typeOfChild">Type of element to be created.</param>
        /// <returns>True if allowed. Otherwise false.</returns>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(ProcessDataItemT)) return true;

            return false;
        }

        /// <summary>
        /// Constructor to create an instance of ProcessDataT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public ProcessDataT(ElementT parentElement) : base(parentElement)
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
                // A Condition child can qualify which process data set applies.
                case ConditionT.ConstCondition:
                    child = new ConditionT(this);
                    break;

                // In and Out share one class; the element name passed in keeps the two directions
                // apart for the properties below.
                case ConstProcessDataIn:
                    child = new ProcessDataItemT(this, ConstProcessDataIn);
                    break;

                case ConstProcessDataOut:
                    child = new ProcessDataItemT(this, ConstProcessDataOut);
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
                // A constructor-given name overrides the default.
                if (_elementName != null) return _elementName;

                return ConstProcessData;
            }
        }

        /// <summary>
        /// Unique identifier for external references
        /// </summary>
        public string Id
        {
            get
            {
                return GetAttributeValue(ConstId);
            }

            set { AddAttribute(ConstId, value); }
        }

        /// <summary>
        /// Condition on process data array.
        /// </summary>
        public ConditionT Condition => GetFirstChildWith(ConditionT.ConstCondition) as ConditionT;

        /// <summary>
        /// Contains process data from device to master
        /// </summary>
        public ProcessDataItemT ProcessDataIn => GetFirstChildWith(ConstProcessDataIn) as ProcessDataItemT;

        /// <summary>
        /// Contains process data from master to device
        /// </summary>
        public ProcessDataItemT ProcessDataOut => GetFirstChildWith(ConstProcessDataOut) as ProcessDataItemT;
    }
}
