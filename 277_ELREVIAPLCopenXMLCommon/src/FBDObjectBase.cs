using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Base class of all FBD entities, adds the execution order to the graphical object
    /// </summary>
    public abstract class FBDObjectBase : GraphicalObjectBase
    {
        private ulong _nExecutionOrderId;

        /// <summary>
        /// Instance of a PLCOpen FBDObjectBase
        /// </summary>
        /// <param name="element">XmlElement representing the FBD object</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        public FBDObjectBase(XmlElement element, object reporter, bool bRequiresGeometrics)
            : base(element, reporter, bRequiresGeometrics)
        {
            // The attribute is optional; when it is absent or malformed the order stays 0, which
            // means unspecified.
            if (element.HasAttribute("executionOrderId"))
            {
                try
                {
                    _nExecutionOrderId = XmlConvert.ToUInt64(element.GetAttribute("executionOrderId"));
                }
                catch
                {
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_ExecutionOrderIdMalformed, element.Name));
                }
            }
        }

        /// <summary>
        /// Pass 0 as the execution order to mean unspecified; DumpAttributes then leaves it out.
        /// </summary>
        public FBDObjectBase(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId)
        {
            _nExecutionOrderId = nExecutionOrder;
        }

        /// <summary>
        /// Calls the base first so localId, height, width and globalId come before executionOrderId
        /// in the output.
        /// </summary>
        protected override void DumpAttributes(XmlWriter writer, bool bWidthHeightRequired)
        {
            base.DumpAttributes(writer, bWidthHeightRequired);

            // 0 is the unspecified marker, so an explicit executionOrderId="0" in the input is not
            // written back.
            if (_nExecutionOrderId != 0)
                writer.WriteAttributeString("executionOrderId", XmlConvert.ToString(_nExecutionOrderId));
        }

        /// <summary>
        /// Execution order of the element (zero when unspecified)
        /// </summary>
        public ulong ExecutionOrderId
        {
            get { return _nExecutionOrderId; }
        }
    }
}
