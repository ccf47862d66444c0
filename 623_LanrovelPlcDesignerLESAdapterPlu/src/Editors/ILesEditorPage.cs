namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Editors
{
    /// <summary>
    /// Interface for the loading and saving of an add-in control page of the project settings, connector manager or application editor views.
    /// </summary>
    interface ILesEditorPage
    {
        /// <summary>
        /// Reloads the content of the add-in controls page. 
        /// </summary>
        void Reload();
        /// <summary>
        /// Stores the content of the add-in controls page.
        /// </summary>
        void Save(bool bCommit);
        /// <summary>
        /// The call of this function must combined with the linking of the application object within the add-in control.
        /// </summary>
        void ConnectorEditorFrameAssigned();
        /// <summary>
        /// The call of this function must combined with the releasing of the application object within the add-in control.
        /// </summary>
        void ConnectorEditorFrameReleased();
        /// <summary>
        /// Remove the add-in control from the page.
        /// </summary>
        void RemoveAddInControl();
    }
}
