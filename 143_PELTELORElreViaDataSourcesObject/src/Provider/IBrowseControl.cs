namespace PELTELOR.ElreVia.DataSourcesObject.Provider
{
    using System.Collections.Generic;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Components;


    /// <summary>
    /// Interface to the implementaion of a user control used to 
    /// browse for variables.
    /// The contents is used in the datasource editor.
    /// </summary>
    [ReleasedInterface]
    public interface IBrowseControl
    {
        /// <summary>
        /// Show specified data and operation types of the given datasource.
        /// </summary>
        /// <param name="dso">Datasource</param>
        /// <param name="dataModelInfo">Information about available data types and variables</param>
        /// <param name="additionalBrowseInfo">Additional information</param>
        /// <param name="undoMgr">The undo/redo manager delivered by the framework which should be used within the browse control</param>
        /// <param name="bInsertStructured">
        /// Decides whether structured variables should be added as they are or separated.
        /// Is used the first time variables are being added and should not be changed by the control.
        /// It gets changed to what the user selected and is saved to the datasource object.
        /// </param>
        void Initialize(IDataSourceObject dso, IDataModelInformation dataModelInfo,
            IEnumerable<IAdditionalBrowseInfo> additionalBrowseInfo,
            IUndoManager undoMgr, bool bInsertStructured);

        /// <summary>
        /// Change <paramref name="dso"></paramref> according to what the user did.
        /// </summary>
        /// <param name="dso">Datasource</param>
        void FillObject(IDataSourceObject dso);
    }

    /// <summary>
    /// Extends IBrowseControl
    /// </summary>
    [ReleasedInterface]
    public interface IBrowseControl2 : IBrowseControl
    {
        /// <summary>
        /// Initialize browse control with tasks specification and also draw tasks tree if available
        /// </summary>
        /// <param name="tasks">Task specification provided by data source</param>
        void Initialize2(IEnumerable<ITaskDescription> tasks);
    }
}
