namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using Lanrovel.Model.ProjectManager;

    /// <summary>
    /// Folder of the project's offline devices. The part ships no folder images, so no image paths are given.
    /// </summary>
    public class OfflineFolder : Folder
    {
        public OfflineFolder(IOfflineFolder offlineFolder, bool showLinks)
            : base(offlineFolder)
        {
            this.ShowLinks = showLinks;
        }

        /// <summary>
        /// Gets a value indicating whether the devices of this tree show their links (false in the double axes dialog).
        /// </summary>
        public bool ShowLinks { get; }

        public override string ClosedFolder => null;

        public override string OpenedFolder => null;

        public override bool IsOnline => false;

        /// <summary>
        /// Takes the folder's display name again, after the offline data was saved.
        /// </summary>
        public void Update()
        {
            this.Text = this.ProjectElement?.DisplayName;
        }
    }
}
