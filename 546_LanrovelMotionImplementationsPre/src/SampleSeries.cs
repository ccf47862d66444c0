namespace Lanrovel.Motion.Implementations.Presenter
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;

    /// <summary>
    /// Sample series file header.
    /// </summary>
    [CLSCompliant(false)]
    public class SampleSeries : RecordBase
    {
        /// <summary>
        /// Trajectory items.
        /// </summary>
        private readonly System.Collections.Generic.List<SampleRecord> trajectory;

        /// <summary>
        /// Initializes a new instance of the SampleSeries class.
        /// </summary>
        /// <param name="dwDepth">Movement vector history depth.</param>
        /// <param name="dwTick">Interpolation period.</param>
        /// <param name="dTotalDistance">Movement total distance.</param>
        /// <param name="dTotalTime">Movement total time.</param>
        /// <param name="dXPosition">X position value.</param>
        /// <param name="dYPosition">Y position value.</param>
        /// <param name="dZPosition">Z position value.</param>
        /// <param name="dwPaddingLength">Buffer depth in vector sets.</param>
        public SampleSeries(ushort dwDepth, uint dwTick, uint dTotalDistance, double dTotalTime, double dXPosition, double dYPosition, double dZPosition, uint dwPaddingLength)
            : base(dwDepth, dwTick, dTotalDistance, dTotalTime, dXPosition, dYPosition, dZPosition, dwPaddingLength)
        {
            // Starts empty; sections are only added through AddSample or the exposed list.
            this.trajectory = new System.Collections.Generic.List<SampleRecord>();
        }

        /// <summary>
        /// Gets header length.
        /// </summary>
        public override uint DefaultLength
        {
            get
            {
                // The record size grows by a fixed per-section amount from the constant table for
                // every added sample, so adding samples after the size has been read makes that
                // earlier value stale.
                return base.DefaultLength + (this.SampleCount * (uint)ConstantTable.GetInt32(19));
            }
        }

        /// <summary>
        /// Gets header version.
        /// </summary>
        public override uint Length
        {
            get
            {
                // The header version is always 1 for this series type, independent of constructor
                // arguments.
                return 1;
            }
        }

        /// <summary>
        /// Gets trajectory length.
        /// </summary>
        public uint SampleCount
        {
            get
            {
                return (uint)this.trajectory.Count;
            }
        }

        /// <summary>
        /// Gets trajectory items.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays")]
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        public System.Collections.Generic.List<SampleRecord> Trajectory
        {
            get
            {
                return this.trajectory;
            }
        }

        /// <summary>
        /// Adds item.
        /// </summary>
        /// <param name="item">Item to add.</param>
        public void AddSample(SampleRecord item)
        {
            // No validation or duplicate check; a null item would fail later when WriteTo reads
            // its fields.
            this.trajectory.Add(item);
        }

        /// <summary>
        /// Writes data structure to stream.
        /// </summary>
        /// <param name="binaryOutputStream">Binary output stream.</param>
        public void WriteTo(BinaryWriter binaryOutputStream)
        {
            // Write file header
            this.WriteRecord(binaryOutputStream);
            // The count is written as a 4-byte unsigned integer after the base record; an empty
            // trajectory still writes a zero count and no sections.
            binaryOutputStream.Write(this.SampleCount);

            // Sections are written in insertion order, matching the count written just before, so
            // a reader can loop exactly SampleCount times.
            this.trajectory.ForEach((item) => this.WriteMotionSection(item, binaryOutputStream));
        }

        /// <summary>
        /// Write motion section to file.
        /// </summary>
        /// <param name="item">Item to write.</param>
        /// <param name="binaryOutputStream">Binary Stream.</param>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        private void WriteMotionSection(SampleRecord item, BinaryWriter binaryOutputStream)
        {
            // Field order here defines the on-disk layout: a 4-byte identifier followed by ten
            // 8-byte doubles, 84 bytes per section. Reordering or adding fields breaks existing
            // readers.
            binaryOutputStream.Write(item.Id);
            binaryOutputStream.Write(item.BaseType);
            binaryOutputStream.Write(item.Velocity);
            binaryOutputStream.Write(item.Acceleration);
            binaryOutputStream.Write(item.Torque);
            binaryOutputStream.Write(item.Current);
            binaryOutputStream.Write(item.Voltage);
            binaryOutputStream.Write(item.Temperature);
            binaryOutputStream.Write(item.Pressure);
            binaryOutputStream.Write(item.Load);
            binaryOutputStream.Write(item.Offset);
        }
    }
}
