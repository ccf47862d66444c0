// Written from the names this plug-in's code reads (its resources are in no part); the texts are ours,
// the icons blank placeholders.
namespace Lanrovel.PlcDesigner.CamEditor.Plugin
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("Lanrovel.PlcDesigner.CamEditor.Plugin.Resources", typeof(Resources).Assembly));

        internal static CultureInfo Culture { get; set; }

        internal static string AccessError => ResourceManager.GetString("AccessError", Culture);
        internal static string AccessReferenceCamError => ResourceManager.GetString("AccessReferenceCamError", Culture);
        internal static string AccessReferenceTappetError => ResourceManager.GetString("AccessReferenceTappetError", Culture);
        internal static string CamRefDesc => ResourceManager.GetString("CamRefDesc", Culture);
        internal static string CamTrackDesc => ResourceManager.GetString("CamTrackDesc", Culture);
        internal static string CamTrackFolderDesc => ResourceManager.GetString("CamTrackFolderDesc", Culture);
        internal static string CamTrackFolderTypeName => ResourceManager.GetString("CamTrackFolderTypeName", Culture);
        internal static string CamTrackTypeName => ResourceManager.GetString("CamTrackTypeName", Culture);
        internal static string CannotDeleteFolder => ResourceManager.GetString("CannotDeleteFolder", Culture);
        internal static string CannotDeleteTappetTrackFile => ResourceManager.GetString("CannotDeleteTappetTrackFile", Culture);
        internal static string CannotDeleteTrackFile => ResourceManager.GetString("CannotDeleteTrackFile", Culture);
        internal static string DownloadUploadCreate => ResourceManager.GetString("DownloadUploadCreate", Culture);
        internal static string DownloadUploadDateIsUnknown => ResourceManager.GetString("DownloadUploadDateIsUnknown", Culture);
        internal static string DownloadUploadFileTypeCamTrack => ResourceManager.GetString("DownloadUploadFileTypeCamTrack", Culture);
        internal static string DownloadUploadFileTypeTappetTrack => ResourceManager.GetString("DownloadUploadFileTypeTappetTrack", Culture);
        internal static string ErrorPanel => ResourceManager.GetString("ErrorPanel", Culture);
        internal static string Export => ResourceManager.GetString("Export", Culture);
        internal static string ExportFolderBrowserDialogText => ResourceManager.GetString("ExportFolderBrowserDialogText", Culture);
        internal static string ExportNoSelectionMessage => ResourceManager.GetString("ExportNoSelectionMessage", Culture);
        internal static string FileDeleteError => ResourceManager.GetString("FileDeleteError", Culture);
        internal static string InvalidAmountOfPoints => ResourceManager.GetString("InvalidAmountOfPoints", Culture);
        internal static string InvalidMaxSegments => ResourceManager.GetString("InvalidMaxSegments", Culture);
        internal static string InvalidMaxTappets => ResourceManager.GetString("InvalidMaxTappets", Culture);
        internal static string InvalidProfileRefProp => ResourceManager.GetString("InvalidProfileRefProp", Culture);
        internal static string InvalidRange => ResourceManager.GetString("InvalidRange", Culture);
        internal static string InvalidReferenceVelocity => ResourceManager.GetString("InvalidReferenceVelocity", Culture);
        internal static string MasterPositionValueTypeError => ResourceManager.GetString("MasterPositionValueTypeError", Culture);
        internal static string MasterPositionValueUnascertainable => ResourceManager.GetString("MasterPositionValueUnascertainable", Culture);
        internal static string MaxPointLimitAtCamRef => ResourceManager.GetString("MaxPointLimitAtCamRef", Culture);
        internal static string MaxSegmentLimit => ResourceManager.GetString("MaxSegmentLimit", Culture);
        internal static string MaxSegmentLimitAtCamRef => ResourceManager.GetString("MaxSegmentLimitAtCamRef", Culture);
        internal static string MaxTappetLimit => ResourceManager.GetString("MaxTappetLimit", Culture);
        internal static string MaxTappetLimitAtTappetRef => ResourceManager.GetString("MaxTappetLimitAtTappetRef", Culture);
        internal static string MessageCategory => ResourceManager.GetString("MessageCategory", Culture);
        internal static string MotionObjectsFolderDesc => ResourceManager.GetString("MotionObjectsFolderDesc", Culture);
        internal static string MotionObjectsFolderTypeName => ResourceManager.GetString("MotionObjectsFolderTypeName", Culture);
        internal static string MotionTrack => ResourceManager.GetString("MotionTrack", Culture);
        internal static string OfflineWriteBootApplicationError => ResourceManager.GetString("OfflineWriteBootApplicationError", Culture);
        internal static string ProfileDataFolderDesc => ResourceManager.GetString("ProfileDataFolderDesc", Culture);
        internal static string ProfileDataFolderTypeName => ResourceManager.GetString("ProfileDataFolderTypeName", Culture);
        internal static string ProfileReferenceFolderDesc => ResourceManager.GetString("ProfileReferenceFolderDesc", Culture);
        internal static string ProfileReferenceFolderTypeName => ResourceManager.GetString("ProfileReferenceFolderTypeName", Culture);
        internal static string TappetRefDesc => ResourceManager.GetString("TappetRefDesc", Culture);
        internal static string TappetTrackDesc => ResourceManager.GetString("TappetTrackDesc", Culture);
        internal static string TappetTrackFolderDesc => ResourceManager.GetString("TappetTrackFolderDesc", Culture);
        internal static string TappetTrackFolderTypeName => ResourceManager.GetString("TappetTrackFolderTypeName", Culture);
        internal static string TappetTrackTypeName => ResourceManager.GetString("TappetTrackTypeName", Culture);
        internal static string TrackFileNotFound => ResourceManager.GetString("TrackFileNotFound", Culture);
        internal static string TrackGroupDesc => ResourceManager.GetString("TrackGroupDesc", Culture);
        internal static string TrackGroupFolderDesc => ResourceManager.GetString("TrackGroupFolderDesc", Culture);
        internal static string TrackGroupFolderTypeName => ResourceManager.GetString("TrackGroupFolderTypeName", Culture);
        internal static string TrackGroupTypeName => ResourceManager.GetString("TrackGroupTypeName", Culture);
        internal static string UploadCamFile => ResourceManager.GetString("UploadCamFile", Culture);
        internal static string ValidationError => ResourceManager.GetString("ValidationError", Culture);
        internal static string ViewAccessError => ResourceManager.GetString("ViewAccessError", Culture);
        internal static string WarningPointCountExceeded => ResourceManager.GetString("WarningPointCountExceeded", Culture);

        internal static Icon CamRef_16x16 => (Icon)ResourceManager.GetObject("CamRef_16x16", Culture);
        internal static Icon CamTrack_16x16 => (Icon)ResourceManager.GetObject("CamTrack_16x16", Culture);
        internal static Icon Directory_closed_16x16 => (Icon)ResourceManager.GetObject("Directory_closed_16x16", Culture);
        internal static Icon TappetRef_16x16 => (Icon)ResourceManager.GetObject("TappetRef_16x16", Culture);
        internal static Icon TappetTrack_16x16 => (Icon)ResourceManager.GetObject("TappetTrack_16x16", Culture);
        internal static Icon TrackGroup_16x16 => (Icon)ResourceManager.GetObject("TrackGroup_16x16", Culture);
    }
}
