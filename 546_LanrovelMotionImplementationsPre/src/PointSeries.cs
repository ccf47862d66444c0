namespace Lanrovel.Motion.Implementations.Presenter
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Point series file header.
    /// </summary>
    [CLSCompliant(false)]
    public class PointSeries : RecordBase
    {
        /// <summary>
        /// Point items.
        /// </summary>
        private readonly System.Collections.Generic.List<DataPoint> overlays;

        /// <summary>
        /// Header version.
        /// </summary>
        private readonly uint length = (uint)ConstantTable.GetInt32(5);

        /// <summary>
        /// Initializes a new instance of the PointSeries class.
        /// </summary>
        /// <param name="dwDepth">Movement vector history depth.</param>
        /// <param name="dwTick">Interpolation period.</param>
        /// <param name="dTotalDistance">Movement total distance.</param>
        /// <param name="dTotalTime">Movement total time.</param>
        /// <param name="dXPosition">X position value.</param>
        /// <param name="dYPosition">Y position value.</param>
        /// <param name="dZPosition">Z position value.</param>
        /// <param name="dwPaddingLength">Buffer depth in vector sets.</param>
        /// <param name="dwVersion">Header version.</param>
        public PointSeries(ushort dwDepth, uint dwTick, uint dTotalDistance, double dTotalTime, double dXPosition, double dYPosition, double dZPosition, uint dwPaddingLength, uint dwVersion)
            : base(dwDepth, dwTick, dTotalDistance, dTotalTime, dXPosition, dYPosition, dZPosition, dwPaddingLength)
        {
            // The constructor argument overrides the field initializer, so the initializer value
            // never survives construction.
            this.length = dwVersion;
            this.overlays = new System.Collections.Generic.List<DataPoint>();
            // IsClosed and Mode are reset here but are not part of the written output.
            this.IsClosed = false;
            this.Mode = 0;
        }

        /// <summary>
        /// Gets header length.
        /// </summary>
        public override uint DefaultLength
        {
            get
            {
                // The per-point size depends on the version: one constant-table size when the
                // version matches entry 5, another otherwise. It must stay consistent with how
                // many coordinates WriteMotionSection emits for that version.
                return base.DefaultLength + (uint)(this.overlays.Count * ((int)this.Length == ConstantTable.GetInt32(5) ? ConstantTable.GetInt32(10) : ConstantTable.GetInt32(20)));
            }
        }

        /// <summary>
        /// Gets header version.
        /// </summary>
        public override uint Length
        {
            get
            {
                return this.length;
            }
        }

        /// <summary>
        /// Gets amount of points.
        /// </summary>
        public uint OverlaysLength
        {
            get
            {
                return (uint)this.overlays.Count;
            }
        }

        /// <summary>
        /// Gets points.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public System.Collections.Generic.List<DataPoint> Overlays
        {
            get
            {
                return this.overlays;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the series is closed.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// Gets or sets mode.
        /// </summary>
        public uint Mode { get; set; }

        /// <summary>
        /// Writes data to file.
        /// </summary>
        /// <param name="binaryOutputStream">Data stream.</param>
        public void WriteTo(BinaryWriter binaryOutputStream)
        {
            // Write file header
            this.WriteRecord(binaryOutputStream);
            // A 4-byte unsigned point count precedes the points; zero points yields only the
            // header and the count.
            binaryOutputStream.Write(this.OverlaysLength);

            // Points are written in list order after the count, so callers that edit Overlays
            // directly change the output as well.
            this.Overlays.ForEach((item) => this.WriteMotionSection(item, binaryOutputStream));
        }

        /// <summary>
        /// Add point.
        /// </summary>
        /// <param name="item">Point.</param>
        public void AddPoint(DataPoint item)
        {
            this.overlays.Add(item);
        }

        /// <summary>
        /// Materialize data to file.
        /// </summary>
        /// <param name="item">Point item.</param>
        /// <param name="binaryOutputStream">Binary output stream.</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void WriteMotionSection(DataPoint item, BinaryWriter binaryOutputStream)
        {
            binaryOutputStream.Write(item.X);
            binaryOutputStream.Write(item.Y);
            // Z is written only for one specific version value; every other version writes just X
            // and Y, and W is never written.
            if ((int)this.Length == ConstantTable.GetInt32(13))
            {
                binaryOutputStream.Write(item.Z);
            }
        }
    }
}
