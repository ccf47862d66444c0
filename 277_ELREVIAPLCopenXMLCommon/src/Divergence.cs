using System;
using System.Collections.Generic;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    #region Divergence Class

    /// <summary>
    /// Class Divergence: simultaneous or selection divergence
    /// </summary>
    public class Divergence : SFCObjectBase
    {
        private ConnectionPointIn _connectionPointIn;
        private IList<ConnectionPointOut> _connectionPointOuts;
        private bool _bParallel;
        private string _stName;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element">XmlElement representing the divergence</param>
        /// <param name="reporter">required to report import errors, must not be null</param>
        /// <param name="bRequiresGeometrics">set to true if the geometric attributes are mandatory</param>
        /// <param name="bParallel">true for a simultaneous divergence, false for a selection divergence</param>
        public Divergence(XmlElement element, object reporter, bool bRequiresGeometrics, bool bParallel)
            : base(element, reporter, bRequiresGeometrics)
        {
            _bParallel = bParallel;

            if (element["connectionPointIn"] != null)
                _connectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);

            // Gathers every connectionPointOut child in document order. The list stays null when
            // there are none, and Dump then writes no outputs.
            foreach (XmlNode node in element)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == "connectionPointOut")
                {
                    // The true flag is passed only for divergence outputs; the variables and jumps
                    // pass false.
                    var connectionPointOut = new ConnectionPointOut((XmlElement)node, reporter, true, false);
                    if (_connectionPointOuts == null)
                        _connectionPointOuts = new List<ConnectionPointOut>();
                    _connectionPointOuts.Add(connectionPointOut);
                }
            }

            // Only a simultaneous divergence carries a name
            _stName = string.Empty;
            // A name on a selection divergence is ignored, and the name is left empty.
            if (element.HasAttribute("name") && bParallel)
                _stName = element.GetAttribute("name");
        }

        /// <summary>
        /// Divergences always get execution order 0, so no executionOrderId is written for them.
        /// </summary>
        public Divergence(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stName, string stGlobalId, bool bParallel, ConnectionPointIn connectionPointIn, IList<ConnectionPointOut> connectionPointOuts)
            : base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
        {
            _bParallel = bParallel;
            _connectionPointIn = connectionPointIn;
            _connectionPointOuts = connectionPointOuts;
            _stName = stName;
        }

        /// <summary>
        /// Name of the divergence
        /// </summary>
        public string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// Get input connections
        /// </summary>
        /// <returns>List of input connections</returns>
        public override IEnumerable<Connection> GetInputConnections()
        {
            if (_connectionPointIn != null)
                return _connectionPointIn.GetInputConnections();
            return null;
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        /// <summary>
        /// Write divergence
        /// </summary>
        /// <param name="writer">Where to write</param>
        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            if (_bParallel)
            {
                writer.WriteStartElement("simultaneousDivergence");
                // The name attribute is written even when empty, and only for the simultaneous
                // form.
                writer.WriteAttributeString("name", string.IsNullOrEmpty(_stName) ? string.Empty : _stName);
            }
            else
            {
                writer.WriteStartElement("selectionDivergence");
            }
            DumpAttributes(writer, false);

            DumpPosition(writer);

            if (_connectionPointIn != null)
                _connectionPointIn.Dump(writer);

            if (_connectionPointOuts != null)
            {
                foreach (var connectionPointOut in _connectionPointOuts)
                    connectionPointOut.Dump(writer);
            }

            DumpAddData(writer);

            DumpDocumentation(writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// True for a simultaneous divergence
        /// </summary>
        public bool Simultaneous
        {
            get { return _bParallel; }
        }
    }
    #endregion
}
