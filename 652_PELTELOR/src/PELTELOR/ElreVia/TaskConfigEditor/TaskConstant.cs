/*
 * A task-list cell that shows text from a string representation provider instead of an online
 * watch, and can switch that text's format in place.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal class TaskConstant : TaskVariable
	{
		/// <summary>
		/// The base constructor used here sets only the subitem, so no watch expression exists and
		/// both monitoring methods are overridden.
		/// </summary>
		internal TaskConstant(ListViewItem.ListViewSubItem lvsi, IStringRepresentationProvider stringRepresentationProvider) : base(lvsi)
		{ _stringRepresentationProvider = stringRepresentationProvider; }
		internal IStringRepresentationProvider StringRepresentationProvider => _stringRepresentationProvider;

		internal void ToggleValue()
		{
			_stringRepresentationProvider.Toggle();
			_lvsi.Text = _stringRepresentationProvider.StringRepresentation;
		}

		internal override void StartMonitoring(Guid guidApplication) { _lvsi.Text = _stringRepresentationProvider.StringRepresentation; }
		internal override void StopMonitoring() { _lvsi.Text = string.Empty; }

		private readonly IStringRepresentationProvider _stringRepresentationProvider;
	}
}
