namespace PELTELOR.ElreVia.Safety
{
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.OnlineUI;

	/// <summary>
	/// The simply safety POU editor.
	/// </summary>
	[ReleasedInterface()]
	public interface ISafetyNWLEditor
	{
		/// <summary>
		/// Initializes the editor
		/// </summary>
		/// <param name="pouEditor">The safety POU editor extension.</param>
		void Initialize(ISafetyPOUEditorExtension pouEditor);

		/// <summary>
		/// Gets the text of a selected element.
		/// </summary>
		string TextOfSelectedElement { get; }

		/// <summary>
		/// Contains actions that are done when <b>any</b> command is invoked.<br/>
		/// At the moment, it only saves the selected network ID.
		/// </summary>
		void GeneralActionsBeforeCommand();

		/// <summary>
		/// Called when the editor object changed.<br/>
		/// At the moment, it updates the monitored variables and updates the monitor timer.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		void UpdateEditorContent(EmbeddedObjectChangedEventArgs e);

		/// <summary>
		/// Sets the zoom factor. Useful for high resolution screen settings for example.
		/// </summary>
		/// <param name="fZoomFactor">The zoom factor to set (should be in the range of 0.1 to 10.0)</param>
		void SetZoomFactor(float fZoomFactor);

		/// <summary>
		/// Sets whether the zoom button shall be visible or not.
		/// Useful for offline mode and disabling the zoom feature.
		/// <br/>
		/// <b>Note</b>: Setting the zoom factor with <see cref="SetZoomFactor"/>
		/// does not work when the zoom button visibility is <b>false</b>.
		/// </summary>
		/// <param name="bVisible">The new zoom button visibility.</param>
		void SetZoomButtonVisible(bool bVisible);

		/// <summary>
		/// Sets the text shown when an empty operand is drawn. Default is a left-pointing arrow.
		/// </summary>
		/// <param name="stText">The text.</param>
		void SetEmptyOperandText(string stText);
	}

	/// <summary>
	/// Extended safety network editor that is also a full editor view with online mode. The second
	/// Initialize overload lets an extension supply its own implementation object provider.
	/// </summary>
	[ReleasedInterface()]
	public interface ISafetyNWLEditor2 : ISafetyNWLEditor, IEditorView, IView, IHasOnlineMode3, IEditor
	{
		/// <summary>
		/// Marks everything as changed.
		/// </summary>
		void MarkEverythingAsChanged();

		/// <summary>
		/// Clears all change markings - so that everything's black.
		/// </summary>
		void ClearChangeMarkings();

		/// <summary>
		/// Initializes the editor with a special provider for the safety implementation object.
		/// This should ONLY be called from extensions
		/// </summary>
		/// <param name="pouEditor">The safety POU editor extension.</param>
		/// <param name="implObjectProvider">The safety implementation object provider.</param>
		void Initialize(ISafetyPOUEditorExtension pouEditor, ISafetyNWLImplementationObjectProvider implObjectProvider);
	}
}
