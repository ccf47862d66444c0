namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Root folder of the online devices. The part ships no folder images, so no image paths are given.
    /// </summary>
    public class OnlineFolder : Folder
    {
        public OnlineFolder(IOnlineFolder onlineFolder)
            : base(onlineFolder)
        {
        }

        public override string ClosedFolder => null;

        public override string OpenedFolder => null;

        public override bool IsOnline => true;
    }
}
