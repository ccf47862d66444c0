using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Lanrovel.Motion.Contracts.Math;
using Lanrovel.Motion.Contracts.Model;
using Lanrovel.Motion.Implementations.EditorFacade.Data;
using DataModel = Lanrovel.Motion.Contracts.View.DataModel;

namespace Lanrovel.Motion.Implementations.EditorFacade.View
{
    /// <summary>
    /// The model one editor session works on: the cam track as its track file holds it, and the two
    /// measure systems applied to it (the master's on the Primary axis, the slave's on the
    /// Secondary axis). The session's commands change it; the track file is read into it and
    /// written from it in the layout TrackFileParser reads.
    /// </summary>
    public class CamTrackModel
    {
        private readonly Dictionary<MeasureSystemKind, IMeasureSystem> appliedMeasureSystems = new Dictionary<MeasureSystemKind, IMeasureSystem>();

        public int MaxAllowedSegments { get; set; }

        public bool IsSegmentBased { get; set; }

        public int NoOfTracks { get; set; }

        public List<string> TappetTrackNames { get; set; } = new List<string>();

        public List<int> MaxAllowedTappets { get; set; } = new List<int>();

        public string CamTrackName { get; set; } = string.Empty;

        public DataModel DataModel { get; set; }

        public int PointDistribution { get; set; }

        public int AmountOfPoints { get; set; }

        public double ReferenceVelocity { get; set; }

        public Guid FileId { get; private set; } = Guid.NewGuid();

        public uint TimeCode { get; private set; }

        public bool HasCurveContent { get; private set; }

        public bool HasTappetContent { get; private set; }

        public uint CurveCount { get; private set; }

        public uint SampleCount { get; private set; }

        public uint SegmentCount { get; private set; }

        public uint PointsCount { get; private set; }

        public uint TappetCount { get; private set; }

        /// <summary>
        /// The measure system applied to the given axis, or null before one is created.
        /// </summary>
        public IMeasureSystem GetAppliedMeasureSystem(MeasureSystemKind measurePurpose)
        {
            IMeasureSystem measureSystem;
            return appliedMeasureSystems.TryGetValue(measurePurpose, out measureSystem) ? measureSystem : null;
        }

        /// <summary>
        /// Creates the measure system of an axis; it replaces the one applied there before.
        /// </summary>
        public IMeasureSystem CreateMeasureSystem(MeasureSystemKind measurePurpose, string name, TraverseDirection traverseType, string unit, INumber rangeMin, INumber rangeMax, INumber referenceVelocity)
        {
            var measureSystem = new MeasureSystem((int)measurePurpose)
            {
                Name = name,
                TraverseType = traverseType,
                Unit = unit,
                RangeMin = rangeMin,
                RangeMax = rangeMax,
                ReferenceVelocity = referenceVelocity
            };
            appliedMeasureSystems[measurePurpose] = measureSystem;
            return measureSystem;
        }

        /// <summary>
        /// Takes the track from its file. Content whose checksum or layout fails is refused (false)
        /// and leaves the model as it was; a track without content yet (no file written) loads as
        /// an empty track.
        /// </summary>
        public bool Load(byte[] content)
        {
            if (content == null || content.Length == 0)
            {
                HasCurveContent = false;
                HasTappetContent = false;
                return true;
            }

            var parser = new TrackFileParser();
            parser.Parse(content);
            if (parser.ReadError)
            {
                return false;
            }

            FileId = parser.FileId;
            TimeCode = parser.TimeCode;
            HasCurveContent = parser.IsCurveContentAvailable;
            HasTappetContent = parser.IsTappetContentAvailable;
            if (HasCurveContent)
            {
                CamTrackName = parser.Label;
                ReferenceVelocity = parser.ReferenceVelocity;
                PointDistribution = parser.PointDistribution;
                CurveCount = parser.CurveCount;
                SampleCount = parser.SampleCount;
                IsSegmentBased = parser.IsSegmentBased;
                SegmentCount = parser.SegmentCount;
                PointsCount = parser.PointsCount;
            }

            if (HasTappetContent)
            {
                TappetCount = parser.TappetCount;
            }

            return true;
        }

        /// <summary>
        /// Writes the track as a track file: the curve section in the applied measure systems'
        /// ranges and units, the tappet section where the track has tappets, and the CRC-32 of all
        /// between the two leading words and itself. The time code is the time of writing.
        /// </summary>
        public byte[] ToTrackFile()
        {
            TimeCode = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            HasCurveContent = true;
            var master = GetAppliedMeasureSystem(MeasureSystemKind.Primary);
            var slave = GetAppliedMeasureSystem(MeasureSystemKind.Secondary);
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            const uint headerSize = 72;
            writer.Write(1u);
            writer.Write(0u);
            writer.Write(headerSize);
            writer.Write(FileId.ToByteArray());
            writer.Write(TimeCode);
            writer.Write(headerSize);
            writer.Write(Fixed(Encoding.ASCII.GetBytes(CamTrackName), TrackFileParser.DescriptionLength));
            writer.Write(TrackFileParser.CurveContentFlag | (HasTappetContent ? TrackFileParser.TappetContentFlag : 0u));
            writer.Write(ToDouble(master?.RangeMin));
            writer.Write(ToDouble(master?.RangeMax));
            writer.Write(Fixed(Encoding.ASCII.GetBytes(master?.Unit ?? string.Empty), TrackFileParser.UnitLength));
            writer.Write(ToDouble(slave?.RangeMin));
            writer.Write(ToDouble(slave?.RangeMax));
            writer.Write(Fixed(Encoding.ASCII.GetBytes(slave?.Unit ?? string.Empty), TrackFileParser.UnitLength));
            writer.Write(ReferenceVelocity);
            writer.Write(PointDistribution);
            writer.Write(Fixed(Encoding.Unicode.GetBytes(CamTrackName), 2 * TrackFileParser.LabelLength));
            writer.Write(CurveCount);
            writer.Write(SampleCount);
            writer.Write(IsSegmentBased ? 1u : 0u);
            writer.Write(SegmentCount);
            writer.Write(PointsCount);
            if (HasTappetContent)
            {
                writer.Write(TappetCount);
            }

            byte[] body = stream.ToArray();
            byte[] checkedPart = new byte[body.Length - 8];
            Array.Copy(body, 8, checkedPart, 0, checkedPart.Length);
            writer.Write(TrackFileParser.ComputeCrc32(checkedPart));
            return stream.ToArray();
        }

        private static double ToDouble(INumber number)
        {
            return number == null ? 0.0 : number.ToDouble();
        }

        /// <summary>
        /// The text cut or padded with zeros to the field's length.
        /// </summary>
        private static byte[] Fixed(byte[] text, int length)
        {
            var field = new byte[length];
            Array.Copy(text, field, System.Math.Min(text.Length, length));
            return field;
        }

        /// <summary>
        /// A measure system applied to one axis of the model.
        /// </summary>
        private sealed class MeasureSystem : IMeasureSystem
        {
            internal MeasureSystem(int id)
            {
                Id = id;
            }

            public int Id { get; }

            public string Name { get; set; }

            public INumber RangeMin { get; set; }

            public INumber RangeMax { get; set; }

            public TraverseDirection TraverseType { get; set; }

            public string Unit { get; set; }

            public string UserDefinedUnit { get; set; }

            public INumber ReferenceVelocity { get; set; }
        }
    }
}
