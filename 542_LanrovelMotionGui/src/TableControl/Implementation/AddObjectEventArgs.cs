namespace Lanrovel.Motion.Gui.TableControl.Implementation
{
    using System;
    using System.Drawing;
    using Motion.Gui.GraphControl.Implementation;

    /// <summary>
    /// Component event args.
    /// </summary>
    public class AddObjectEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The EntryPoint.
        /// </summary>
        public PointF EntryPoint { get; set; }

        /// <summary>
        /// Gets or sets the component ids.
        /// </summary>
        public int SelectedComponenetId { get; set; }

        /// <summary>
        /// Gets or sets the Selected DrawMode.
        /// </summary>
        public GraphDrawMode DrawMode { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// Component event args.
    /// </summary>
    public class ChangeObjectEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets or sets the component ids.
        /// </summary>
        public int SelectedComponenetId { get; set; }


        /// <summary>
        /// Gets or sets the Selected DrawMode.
        /// </summary>
        public GraphDrawMode DrawMode { get; set; }

        #endregion Properties
    }
}
