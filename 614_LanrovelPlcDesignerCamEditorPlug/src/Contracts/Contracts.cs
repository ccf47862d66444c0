// The cam editor contracts (Lanrovel.PlcDesigner.CamEditor.Contracts), in no part: written from their
// callers in this plug-in, with the members they call; the plug-in's model objects implement them.
using System;
using System.Collections.Generic;
using System.IO;
using Lanrovel.Motion.Contracts.EditorFacade;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.CamEditor.Contracts
{
    /// <summary>
    /// Every object of the motion data tree (folders, tracks, references, groups).
    /// </summary>
    public interface IMotionObject : IObject { }

    public interface IMotionFolder : IMotionObject { }

    /// <summary>
    /// The motion data container under an application: it knows its tracks by kind.
    /// </summary>
    public interface IMotionObjectsFolder : IMotionFolder
    {
        Guid[] GetTrackGuids(TrackType trackType);
        bool HasCamTracks { get; }
        bool HasTappetTracks { get; }
    }

    public interface IMotionObjectsFolder2 : IMotionObjectsFolder
    {
        Guid FindCamTrackObject(string name);
    }

    public interface IProfileDataFolder : IMotionFolder
    {
        Guid[] GetTrackGuids(TrackType trackType);
    }

    public interface IProfileReferenceFolder : IMotionFolder { }

    public interface ICamTrackFolder : IMotionFolder
    {
        Guid[] GetCamTrackGuids();
    }

    public interface ITappetTrackFolder : IMotionFolder
    {
        Guid[] GetTappetTrackGuids();
    }

    public interface ITrackGroupFolder : IMotionFolder
    {
        Guid[] GetProjectFileGuids();
    }

    /// <summary>
    /// The editor's view settings that an object keeps for the next time it is opened.
    /// </summary>
    public interface ITrackSetting : IObject
    {
        bool DerivationTrackVisibility { get; set; }
        int InnerSplitterDistance { get; set; }
        bool MotionProfileTrackVisibility { get; set; }
        int OuterSplitterDistance { get; set; }
        int ProfileVisibility { get; set; }
        int TableViewColumnVisibililty { get; set; }
        bool TappetTrackVisibility { get; set; }
        bool TimeBasedHorizontalScaling { get; set; }
        int VerticalScaling { get; set; }
        float XScaleActualRangeMax { get; set; }
        float XScaleActualRangeMin { get; set; }
        float YScaleActualRangeMax { get; set; }
        float YScaleActualRangeMin { get; set; }
    }

    public interface ITrackGroupSetting : ITrackSetting
    {
        int TappetTableViewColumnVisibililty { get; set; }
        int[] VisibleTappetTracks { get; set; }
    }

    /// <summary>
    /// A track whose data goes to the controller as a file.
    /// </summary>
    public interface ITrackFile : IMotionObject
    {
        string Name { get; set; }
        int Checksum { get; }
        DateTime DataLastChanged { get; }
        byte[] FileContent { get; set; }
        string FileName { get; }
        MemoryStream GetFileData { get; }
        void InitializeFromFileContent();
        string MasterXPositionVariableName { get; set; }
        int TimeCode { get; set; }
        double ReferenceVelocity { get; set; }
        double XMaxRange { get; set; }
        double XMinRange { get; set; }
        string XUnit { get; set; }
    }

    public interface ICamTrack : ITrackFile, ITrackSetting
    {
        int ActualAddedSegmentCount { get; set; }
        int AmountOfPoints { get; set; }
        DataModel DataModel { get; set; }
        int MaxSegments { get; set; }
        PointDistribution PointDistribution { get; set; }
        double YMaxRange { get; set; }
        double YMinRange { get; set; }
        string YUnit { get; set; }
    }

    public interface ICamTrack2 : ICamTrack
    {
        int RequiredAmountOfPoints { get; set; }
    }

    public interface ITappetTrack : ITrackFile, ITrackSetting
    {
        Lanrovel.Motion.Contracts.EditorFacade.IView CamInstance { get; set; }
        int ActualAddedTappetCount { get; set; }
        int MaxTappets { get; set; }
    }

    /// <summary>
    /// Cam and tappet tracks shown together on one master axis.
    /// </summary>
    public interface ITrackGroup : IMotionObject, ITrackGroupSetting
    {
        string Name { get; set; }
        int AffectedTrackType { get; set; }
        int AffectedTrackViewIndex { get; set; }
        List<Guid> CamTrackGuids { get; set; }
        bool IsMaxLimitChanged { get; set; }
        string MasterXPositionVariableName { get; set; }
        int MaxSegmentsOfAffectedCamView { get; set; }
        int MaxTappetsOfAffectedTappetView { get; set; }
        double ReferenceVelocity { get; set; }
        List<Guid> TappetTrackGuids { get; set; }
        List<Guid> TappetTrackGuidsToBeDeleted { get; set; }
        void UpdateMaxSegment(Guid objectId, int maxSegments, Guid trackGroupId);
        void UpdateMaxTappet(Guid objectId, int maxTappets, Guid trackGroupId);
    }

    /// <summary>
    /// A reference of the application to a cam track, with the limits the controller reserves.
    /// </summary>
    public interface ICamRef : IMotionObject, ITrackSetting
    {
        string Name { get; set; }
        int CamTrackMaxSegmentLimit { get; set; }
        Guid CurveTrackGuid { get; set; }
        string DefaultTrackfileName { get; set; }
        bool IsMaxLimitChanged { get; set; }
        bool IsReloadable { get; set; }
        int MaximumAmountOfPoints { get; set; }
        int MaximumAmountOfSegments { get; set; }
        void UpdateMaxSegment(Guid objectId, int maxSegments, Guid camRefId);
    }

    /// <summary>
    /// A reference of the application to a tappet track.
    /// </summary>
    public interface ITappetRef : IMotionObject, ITrackSetting
    {
        string Name { get; set; }
        string DefaultTrackfileName { get; set; }
        bool IsMaxLimitChanged { get; set; }
        bool IsReloadable { get; set; }
        int MaximumAmountOfTappets { get; set; }
        Guid TappetTrackGuid { get; set; }
        int TappetTrackMaxSegmentLimit { get; set; }
        void UpdateMaxTappet(Guid objectId, int maxTappets, Guid tappetRefId);
    }

    /// <summary>
    /// How a cam track holds its data: as segments or as a table of points. The values are the
    /// editor facade's (DataModel.Segments, DataModel.PointTable), to which the editor hands them on.
    /// </summary>
    public enum DataModel
    {
        SegmentBased = 0,
        PointBased = 1,
        // The names the plug-in's wizard and factory use.
        MaxSegments = SegmentBased,
        CamContainer = SegmentBased,
        DefinedPoints = PointBased,
        CamPoints = PointBased
    }

    /// <summary>
    /// How the points of a cam track are placed on the X axis: at equal X distances, or along the
    /// segments. The values are the editor facade's (Equidistant, Optimized) and the point control's
    /// list indexes.
    /// </summary>
    public enum PointDistribution
    {
        XEquidistant = 0,
        SegmentReferenced = 1,
        // The names the plug-in's wizard and point control use.
        Undefined = XEquidistant,
        DistributeEqually = XEquidistant,
        Uniform = SegmentReferenced,
        Path = SegmentReferenced
    }
}
