/*
 * Pairs an XY-chart properties packet with the visual element it belongs to, as a storable object
 * used as a property-view value. Only the packet carries a serialization name, and duplication
 * copies the packet but ignores the element. Equality compares the binary archives written for
 * both bundles, so two bundles are equal when the writer produces identical bytes for them.
 */
using System.Diagnostics;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem.XYChart.Packet;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.XYChart
{
    [StorageVersion("3.5.12.0")]
    [TypeGuid("{5916D523-E966-4BB6-8BE1-2C311FFD72CA}")]
    public sealed class XYElementPacketBundle : GenericObject2, IXYChartPropertiesPacketContainer
    {
        #region Fields
        /// <summary>
        /// Duplication does not carry the element over, so a duplicate has to be given its element
        /// again.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Ignore)]
        private GenericVisualElem _element;
        /// <summary>
        /// Saved under the name "XYPacket" and copied on duplication.
        /// </summary>
        [DefaultSerialization("XYPacket")]
        [StorageVersion("3.5.12.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private XYChartPropertiesPacket _packet;
        #endregion

        #region Constructors
        public XYElementPacketBundle() { }
        internal XYElementPacketBundle(XYChartPropertiesPacket packet)
        {
            _packet = packet;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Both bundles are written with Unicode encoding to separate in-memory archives, and the
        /// byte arrays are compared; any value other than a bundle compares false.
        /// </summary>
        public override bool Equals(object obj)
        {
            XYElementPacketBundle xyBundle = obj as XYElementPacketBundle;
            if (xyBundle == null)
            {
                return false;
            }

            ChunkedMemoryStream memoryA = new ChunkedMemoryStream();
            IArchiveWriter writerA = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(writerA != null);
            writerA.Initialize(memoryA, Encoding.Unicode);
            writerA.Save(xyBundle);
            memoryA.Close();
            byte[] byteaA = memoryA.ToArray();

            ChunkedMemoryStream memoryB = new ChunkedMemoryStream();
            IArchiveWriter writerB = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(writerB != null);
            writerB.Initialize(memoryB, Encoding.Unicode);
            writerB.Save(this);
            memoryB.Close();
            byte[] byteaB = memoryB.ToArray();
            if (ArrayHelper.Equals(byteaB, byteaA))
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region IXYChartPropertiesPacketContainer Members

        public IXYChartPropertiesPacket Packet
        {
            get
            {
                return _packet;
            }
            set
            {
                // Packets that are not XYChartPropertiesPacket are stored as null, because of the
                // "as" cast.
                _packet = value as XYChartPropertiesPacket;
            }
        }

        public IVisualElem Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Elements that are not GenericVisualElem are stored as null, because of the "as"
                // cast.
                _element = value as GenericVisualElem;
            }
        }
        #endregion
    }
}
