using System;

namespace _3S.Html5ControlEditor.Editor
{
	/// <summary>
	/// Each member names one field or button of the general settings view and is passed to the
	/// view's setter methods to choose which one is meant.
	/// </summary>
	public enum GeneralEditorPosition
	{
		/// <summary>
		/// MoveFileUp and MoveFileDown stand for buttons rather than stored values, so they make
		/// sense for enabling and focus, but not for a value.
		/// </summary>
		DisplayName, Name, Company, Description, Version, Image, Category, AdditionalFiles, MoveFileUp, MoveFileDown
	}

	/// <summary>
	/// The view only reports user changes through these events and takes values back through the
	/// setter methods, so the code that drives it holds the state.
	/// </summary>
	public interface IHtml5ControlGeneralView
	{

		event EventHandler<EditorGeneralEventArgs> NameChanged;
		event EventHandler<EditorGeneralEventArgs> DisplayNameChanged;
		event EventHandler<EditorGeneralEventArgs> CompanyChanged;
		event EventHandler<EditorGeneralEventArgs> DescriptionChanged;
		event EventHandler<EditorGeneralEventArgs> VersionChanged;
		event EventHandler<EditorGeneralEventArgs> ImageChanged;
		event EventHandler<EditorGeneralEventArgs> CategoryChanged;
		/// <summary>
		/// Adding and removing additional files use their own argument type because they carry a
		/// file rather than a single field value.
		/// </summary>
		event EventHandler<EditorGeneralAdditionalFileEventArgs> AdditionalFileAdded;
		event EventHandler<EditorGeneralAdditionalFileEventArgs> AdditionalFileRemoved;
		event EventHandler<EditorGeneralSelectionEventArgs> SelectionChanged;
		event EventHandler<EditorGeneralAdditionalFilesOrderChangedEventArgs> AdditionalFilesOrderChanged;
		event EventHandler<EditorGeneralAdditionalFilesSelectionChangedEventArgs> AdditionalFilesSelectionChanged;


		/// <summary>Sets a value for the selected editor position.</summary>
		/// <param name="generalEditorPosition">The value of the enumeration type <see cref="GeneralEditorPosition"/> which specifies the position of the editor.</param>
		/// <param name="value">The desired value to set.</param>
		void SetValue(GeneralEditorPosition generalEditorPosition, object value);

		/// <summary>Makes the editor enabled or disabled.</summary>
		/// <param name="generalEditorPosition">The value of the enumeration type <see cref="GeneralEditorPosition"/> which specifies the position of the editor.</param>
		/// <param name="bEnabled">true means enable, false means disable.</param>
		void SetEnabled(GeneralEditorPosition generalEditorPosition, bool bEnabled);

		/// <summary>Sets the focus to the editor.</summary>
		/// <param name="generalEditorPosition">The value of the enumeration type <see cref="GeneralEditorPosition"/> which specifies the position of the editor.</param>
		void SetFocus(GeneralEditorPosition generalEditorPosition);

		/// <summary>Sets an error in the editor.</summary>
		/// <param name="generalEditorPosition">The value of the enumeration type <see cref="GeneralEditorPosition"/> which specifies the position of the editor.</param>
		/// <param name="stError">The error to set.</param>
		void SetError(GeneralEditorPosition generalEditorPosition, string stError);

		/// <summary>Sets the selection in the editor.</summary>
		/// <param name="editorPositon">The value of the enumeration type <see cref="GeneralEditorPosition"/> which specifies the position of the editor.</param>
		/// <param name="iSelectionStart">The index of the start position from the selection.</param>
		void SetSelectionStart(GeneralEditorPosition editorPositon, int iSelectionStart);
	}
}
