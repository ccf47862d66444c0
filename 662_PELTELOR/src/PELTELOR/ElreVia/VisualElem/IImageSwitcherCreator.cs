namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Creator interface for the image switcher
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IImageSwitcherCreator : IBooleanElementCreator
                                           , ISimpleRectangularElementCreator
                                           , IScalingElementCreator
                                           , ISwitchElementCreator
                                           , IVisualElemCreator
    {
        /// <summary>
        /// Gets or sets the bitmap list index for state on.
        /// </summary>
        /// <value>The bitmap list index of the on state.</value>
        string BitmapIDOn
        {
            // Although the name says ID, this is a string holding the bitmap list index for the on
            // state.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the bitmap list index for state off.
        /// </summary>
        /// <value>The bitmap list index of the off state.</value>
        string BitmapIDOff
        {
            // The off state has its own bitmap, so on and off can be set independently of each
            // other.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the bitmap list index for state pushed.
        /// </summary>
        /// <value>The bitmap list index of the pushed state.</value>
        string BitmapIDPushed
        {
            // The pushed state is a third, separate image, apart from on and off.
            get;
            set;
        }
    }
}
