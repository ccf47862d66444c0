namespace PELTELOR.ElreVia.VisualElem.Trace.Appearance
{
    /// <summary>
    /// Describes the operations a view with the settings for the appearance of the trace
    /// must implement.
    /// </summary>
    interface IAppearanceSettingsDialogViewListener
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Saves this changes.
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// Reacts on a change of the diagram background.
        /// </summary>
        /// <param name="eDiagramBackground">The new diagram background.</param>
        void DiagramBackgroundChanged(EDiagramBackground eDiagramBackground);

        /// <summary>
        /// Reacts on a change of the backcolor.
        /// </summary>
        /// <param name="color">The new backcolor.</param>
        void BackColorChanged(INamedStyleColor color);

        /// <summary>
        /// Reacts on a change of the axis color.
        /// </summary>
        /// <param name="color">The color.</param>
        void AxisColorChanged(INamedStyleColor color);

        /// <summary>
        /// Resets this dialog by deleting all dialog elements in the #additionalYAxesTabControl
        /// (all except default Y-axis).
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets the actual diagramm appearance as default
        /// </summary>
        void UseAsDefault();

        /// <summary>
        /// Gets the online help URL.
        /// </summary>
        /// <returns>The help url</returns>    
        string GetOnlineHelpUrl();

        /// <summary>
        /// Gets the modified package.
        /// </summary>
        ITraceMgrPacket GetModifiedPackage();

        /// <summary>
        /// A new axis configuration has been selected in the view.
        /// The new tabpage containing the dialog elements for editing the selected axis configuration
        /// is made visible. The data of the selected configuration must be passed to the view.
        /// </summary>
        /// <param name="iWhichConfiguration">0 == common Y-axis, i+1 == additional Y-axis[i]</param>
        void AxisConfigurationSelected(int iWhichConfiguration);

        /// <summary>
        /// A new Y-axis has been added by the user (pressed button 'Add y-axis'). First, check if there are at most MAX_ADDITIONAL_Y_AXES-1 y-axes,
        /// additionally to the default y-axis, already present and create a new additional Y-axis then (This is done by the
        /// view). What remains to do is to adjust the axis reference in case that an already existing Y-axis is selected.
        /// </summary>
        void AddAdditionalYAxis();

        /// <summary>
        /// An additional Y-axis configuration has been deleted by the user (pressed button 'Delete y-axis' which belongs
        /// to the currently visible tab page). First, check if this additional Y-axis configuration is actually used
        /// by some variable. Deletion is permitted only if it isn't used. Otherwise show the relationship.
        /// </summary>
        void DeleteAdditionalYAxis();
    }
}
