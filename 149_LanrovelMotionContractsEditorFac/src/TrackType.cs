/*
 * Curve, Tappet or All; aliases reuse these, so TrackGroup equals All, and CamTrack, Cam and
 * RegularTrack equal Curve.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum TrackType {
        Curve,
        Tappet,
        All,

        // The names the cam editor plug-in (614) uses.
        Cam = Curve,
        CamTrack = Curve,
        RegularTrack = Curve,
        TappetTrack = Tappet,
        TrackGroup = All
    }
}
