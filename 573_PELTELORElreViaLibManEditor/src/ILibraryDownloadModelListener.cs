using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// Callback surface through which the download logic drives the dialog. EEditorPosition here
    /// means the enum in this namespace (StartDownload, CancelDownload and so on), not the
    /// LibManCtrl one, because that namespace is not imported.
    /// </summary>
    internal interface ILibraryDownloadModelListener
	{
		/// <summary>
		/// Hands the dialog the tree model it should display.
		/// </summary>
		void SetTableModel (LibraryDownloadTreeModel tableModel);

		/// <param name="eEditorPosition">Editor Position that can be enabled or disabled (enabled by default)</param>
		void SetEnabled (EEditorPosition eEditorPosition, bool bEnable);

		/// <param name="eEditorPosition">Editor Position that can be made visible or invisible (visible by default)</param>
		void SetVisible (EEditorPosition eEditorPosition, bool bVisible);

		/// <summary>
		/// Sets the progress of the progress controller. Only call when the Progress controller is visible.
		/// </summary>
		/// <param name="iProgress">Percentage of progess</param>
		void TaskProgress (int iProgress);

		/// <summary>
		/// Sets absolute value and the range of the progress controller. Only call when the Progress controller is visible.
		/// </summary>
		/// <param name="iValue">The value to be set</param>
		/// <param name="iMinimum">The minimal (smallest) value of the progress controller</param>
		/// <param name="iMaximum">The manimal (biggest) value of the progress controller</param>
		void TaskProgress (int iValue, int iMinimum, int iMaximum);

		/// <summary>
		/// Scrolls or expands the tree so the given node can be seen.
		/// </summary>
		void EnsureVisible (ITreeTableNode node);
	}
}
