using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using System;
using System.Windows.Forms;

namespace _3S.Html5ControlEditor.Editor
{
	/// <summary>This enum specifies the content pages of the html5 control editor.</summary>
	public enum Html5ControlContentPage { Default, General, HierarchicalProperties, Strings }

	/// <summary>The interface of the control that represents the content of the PELTELOR Html5Control editor.</summary>
	public interface IHtml5ControlContentControl
	{
		/// <summary>The method to set the html5 control model.</summary>
		/// <param name="model">A reference to the model that shall be displayed.</param>
		void SetModel(IHtml5ControlDataModel model);

		/// <summary>Returns the <see cref="System.Windows.Forms.Control"/></summary>
		Control Control { get; }

		/// <summary>Sets the initial focus on the specified <see cref="Html5ControlContentPage"/>.</summary>
		/// <param name="page">Identifies the tab page to receive the focus.</param>
		void SetInitiallyFocusedPage(Html5ControlContentPage page);

		/// <summary>Checks if the specified standard command can be executed.</summary>
		/// <param name="commandGuid">The GUID of the standard command to check.</param>
		/// <returns>True if the standardcommand is supported otherwise false.</returns>
		bool CanExecuteStandardCommand(Guid commandGuid);

		/// <summary>Executes a standard command.</summary>
		/// <param name="commandGuid">Identifies the command to execute.</param>
		void ExecuteStandardCommand(Guid commandGuid);

		/// <summary>Returns the content page where the html5 control editor currently is located.</summary>
		Html5ControlContentPage ActiveContentPage { get; }
	}
}
