// The keys of the settings the view service (548) hands to the presenter's ModifySettings command,
// declared by no part; the members are the ones its callers use.
namespace Lanrovel.Motion.Contracts.Presenter
{
    public enum SettingsIdentifier
    {
        XRangeMin = 0,
        XRangeMax = 1,
        YRangeMin = 2,
        YRageMax = 3,
        DefaultVelocity = 4,
        XUnit = 5,
        YUnit = 6,
        DataModel = 7,
        PointDistribution = 8,
        MinSegmentsRequierd = 9,
        NoOfTracks = 10,
        ProfileName = 11,

        // The keys the cam editor (548) hands with MeasureSystemModificationValues.
        XScaleMinRange = XRangeMin,
        XScaleMaxRange = XRangeMax,
        YScaleMinRange = YRangeMin,
        YScaleMaxRange = YRageMax,
        ReferenceVelocity = DefaultVelocity,
        XScaleUnit = XUnit,
        YScaleUnit = YUnit,
        AmountOfPoints = 12,
        CamTrackName = 13,
        TappetTrackNames = 14,
    }
}
