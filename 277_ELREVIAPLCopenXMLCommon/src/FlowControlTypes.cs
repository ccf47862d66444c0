using System;
using System.Collections.Generic;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Describes a jump.
    /// <para>
    /// Corresponds to "continuationContentType" in ldmlobjects_v2_3.xsd
    /// </para>
    /// </summary>
    public class Continuation : CommonObjectBase
    {
        private ConnectionPointOut _connectionPointOut;
        private string _stName;

        /// <summary>
        /// Initializes a new instance of the <see cref="Continuation"/> 
        /// class with the contents of the specified XmlElement.
        /// </summary>
        /// <param name="element">System.Xml.XmlElement to read from</param>
        /// <param name="reporter">The error reporter.</param>
        /// <param name="bRequiresGeometrics">Specifies if the given element should contain 
        /// all geometrical information.</param>
        public Continuation(
            XmlElement element,
            object reporter,
            bool bRequiresGeometrics)
          : base(element, reporter, bRequiresGeometrics)
        {
            if (element["connectionPointOut"] != null)
                _connectionPointOut =
                    new ConnectionPointOut(
                        element["connectionPointOut"],
                        reporter,
                        false);

            // A missing name is reported and written back as an empty name attribute.
            if (element.HasAttribute("name"))
                _stName = element.GetAttribute("name");
            else
                ImportReporter.ReportError(
                    reporter,
                    Properties.Resources.ImportError_Continuation_NameMissing);
        }

        /// <inheritdoc />
        public override bool IsTerminal(
            IGraphicalLanguage graphicalLanguage)
        {
            return false;
        }

        /// <inheritdoc />
        public override IEnumerable<Connection> GetInputConnections()
        {
            return null;
        }

        /// <inheritdoc />
        public override T CreateImplementationPart<T>(
            IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            writer.WriteStartElement("continuation");
            DumpAttributes(writer, false);
            writer.WriteAttributeString("name",
                _stName == null ? string.Empty : _stName);
            DumpPosition(writer);

            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Models both alternative and parallel convergences.
    /// </summary>
    /// <remarks>
    /// A convergence is a point where paths in the SFC language come together
    /// to form a single path again. The number of steps at each convergent
    /// path (i.e., the number of steps in the row just above the convergence)
    /// should be the same in the alternative case. In the parallel case all
    /// paths must end with a parallel divergence with the same number of 
    /// parallel branches as there are convergent paths. At each row just above
    /// the convergence the last step must be the root step of the corresponding
    /// parallel divergence.
    /// </remarks>
    public class Convergence : SFCObjectBase
    {
        /// <summary>
        /// Stays null when the element has no connectionPointIn children.
        /// </summary>
        private IList<ConnectionPointIn> _connectionPointIns;
        private ConnectionPointOut _connectionPointOut;
        private bool _bParallel;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="Convergence"/> class 
        /// with the contents of the specified XmlElement.
        /// </summary>
        /// <param name="element">System.Xml.XmlElement to read from</param>
        /// <param name="reporter">The error reporter.</param>
        /// <param name="bRequiresGeometrics">Specifies if the given element should contain 
        /// all geometrical information.</param>
        /// <param name="bParallel">Specifies if this is a parallel convergence or not.</param>
        public Convergence(
            XmlElement element,
            object reporter,
            bool bRequiresGeometrics,
            bool bParallel)
          : base(element, reporter, bRequiresGeometrics)
        {
            // The flag comes from the caller, not the element, and selects the element name
            // written by Dump.
            _bParallel = bParallel;

            if (element["connectionPointOut"] != null)
                _connectionPointOut =
                    new ConnectionPointOut(
                      element["connectionPointOut"],
                      reporter,
                      false);

            // Every connectionPointIn child is collected in document order, one per converging
            // path.
            foreach (XmlNode node in element)
            {
                if (node.NodeType == XmlNodeType.Element
                    && node.Name == "connectionPointIn")
                {
                    ConnectionPointIn connectionPointIn =
                        new ConnectionPointIn((XmlElement)node, reporter);
                    if (_connectionPointIns == null)
                        _connectionPointIns =
                            new List<ConnectionPointIn>();

                    _connectionPointIns.Add(connectionPointIn);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Convergence"/> 
        /// class with the specified information.
        /// </summary>
        /// <param name="position">Position of the graphical object.</param>
        /// <param name="addData">Describes tool specific data.</param>
        /// <param name="stDocumentation">Documentation of this object.</param>
        /// <param name="nLocalId">The local id of the graphical object.</param>
        /// <param name="nHeight">The height of the graphical object.</param>
        /// <param name="nWidth">The width of the graphical object.</param>
        /// <param name="stGlobalId">The global id of the graphical object.</param>
        /// <param name="bParallel">Specifies if this is a parallel convergence or not.</param>
        /// <param name="connectionPointIns">Connections to an alternative convergence.</param>
        /// <param name="connectionPointOut">Connection for a <see cref="Connection"/>.</param>
        public Convergence(
            Position position,
            AddData addData,
            string stDocumentation,
            ulong nLocalId,
            decimal nHeight,
            decimal nWidth,
            string stGlobalId,
            bool bParallel,
            IList<ConnectionPointIn> connectionPointIns,
            ConnectionPointOut connectionPointOut)
          : base(position, addData, stDocumentation,
          nLocalId, nHeight, nWidth, stGlobalId, 0)
        {
            // The trailing 0 passed to the base is fixed for convergences built this way.
            _bParallel = bParallel;
            _connectionPointIns = connectionPointIns;
            _connectionPointOut = connectionPointOut;
        }

        /// <inheritdoc />
        public override IEnumerable<Connection> GetInputConnections()
        {
            // Unlike the other objects this always returns a list, empty when there are no inputs,
            // never null.
            List<Connection> lstConnections = new List<Connection>();

            if (_connectionPointIns != null)
            {
                foreach (ConnectionPointIn connectionPointIn in _connectionPointIns)
                {
                    IEnumerable<Connection> tmp = connectionPointIn.GetInputConnections();
                    if (tmp != null)
                        lstConnections.AddRange(tmp);
                }
            }

            return lstConnections;
        }

        /// <inheritdoc />
        public override T CreateImplementationPart<T>(
            IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }

        public override void Dump(XmlWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // Parallel convergences round-trip as "simultaneousConvergence", alternative ones as
            // "selectionConvergence".
            if (_bParallel)
                writer.WriteStartElement("simultaneousConvergence");
            else
                writer.WriteStartElement("selectionConvergence");
            DumpAttributes(writer, false);
            DumpPosition(writer);

            if (_connectionPointIns != null)
            {
                foreach (ConnectionPointIn ins in _connectionPointIns)
                    ins.Dump(writer);
            }
            if (_connectionPointOut != null)
                _connectionPointOut.Dump(writer);

            DumpAddData(writer);
            DumpDocumentation(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets a flag that specifies if this is a parallel convergence.
        /// </summary>
        public bool Simultaneous
        {
            get { return _bParallel; }
        }
    }
}
