/*
 * Kinds of motion objects. Aliases share values, so Cam, DynamicSizedCam and CamTrack are equal,
 * and Ref equals CamRef.
 */
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public enum MotionObjectType {
        TrackGroup,
        CamTrack,
        TappetTrack,
        CamRef,
        TappetRef,

        // The names the cam editor plug-in (614) uses.
        Cam = CamTrack,
        DynamicSizedCam = CamTrack,
        Tappet = TappetTrack,
        DynamicSizedTappet = TappetTrack,
        CamGroup = TrackGroup,
        Ref = CamRef
    }
}
