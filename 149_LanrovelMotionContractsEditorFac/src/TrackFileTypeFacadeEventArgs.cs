/*
 * Pairs an int track id with its TrackType. It is the argument type of the onPropertyUpdated
 * handler passed to CamEditorInitializeInstance.
 */
using System;
using System.Reflection;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public class TrackFileTypeFacadeEventArgs : EventArgs {
        public TrackFileTypeFacadeEventArgs(int trackId, TrackType trackType) {
            TrackId = trackId;
            TrackType = trackType;
        }

        public int TrackId { get; }

        public TrackType TrackType { get; }
    }
}
