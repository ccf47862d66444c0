/*
 * Menu command bound to one filter flag of a PlcInformationModelTreeTableModel. The constructor
 * stores the flag, model and view, hooks Click, and sets the initial checked and enabled state. A
 * click computes the new filter and writes it to the options, the model and the view, in that
 * order, then recomputes this item's state from the model.
 */
using PELTELOR.ElreVia.ControlsContrib.Menus;
using System;
using System.Windows.Forms;

namespace ELREVIA.OpcUaDataModel.UI.Model.PlcInformationModel
{
	/// <summary>
	/// FilterMenuCommand realises the connection between the PELTELOR.ElreVia.ControlsContrib.Menus.MenuCommand and the <see cref="PlcInformationModelTreeTableModel"/>
	/// </summary>
	internal class FilterMenuCommand : MenuCommand
	{
		/// <summary>
		/// Bit-flag value this item represents; the code combines it with the model's filter using
		/// &amp; and ^.
		/// </summary>
		private readonly EPlcInformationModelFilter _eFilter;

		private readonly PlcInformationModelTreeTableModel _model;

		private readonly ELREVIA.OpcUaDataModel.UI.View.OpcUaDataModelEditorView _view;

		internal FilterMenuCommand(string stText, EPlcInformationModelFilter eFilter, PlcInformationModelTreeTableModel model, ELREVIA.OpcUaDataModel.UI.View.OpcUaDataModelEditorView view) : base(stText)
		{
			_eFilter = eFilter;

			_model = model;

			_view = view;

			Click += ClickHandler;

			ApplyCheckedAndEnabledState();
		}

		/// <summary>
		/// Does nothing when there is no model. Filter values other than None, All, Name and UAType
		/// leave both Checked and Enabled unchanged.
		/// </summary>
		private void ApplyCheckedAndEnabledState()
		{
			if (_model != null)
			{
				bool bIsForChecked = false;
				bool bIsForEnabled = false;

				switch (_eFilter)
				{
					// None and All act as commands rather than toggles, so only their Enabled
					// state is derived.
					case EPlcInformationModelFilter.None:
					case EPlcInformationModelFilter.All:
						bIsForEnabled = true;
						break;
					// Name and UAType act as toggles, so only their Checked state is derived.
					case EPlcInformationModelFilter.Name:
					case EPlcInformationModelFilter.UAType:
						bIsForChecked = true;
						break;
					default:
						break;
				}

				if (bIsForChecked)
				{
					EPlcInformationModelFilter filter = _model.FilterColumns;
					// Checked when this item's bit is set in the model's filter; for example, Name
					// is checked for a filter of Name|UAType.
					Checked = (filter & _eFilter) != 0;
				}

				if (bIsForEnabled)
				{
					// "All" is disabled once the filter already equals All.
					if (EPlcInformationModelFilter.All == _eFilter)
					{
						Enabled = !(EPlcInformationModelFilter.All == _model.FilterColumns);
					}
					else if (EPlcInformationModelFilter.None == _eFilter)
					{
						// "None" is disabled once the filter already equals None.
						Enabled = EPlcInformationModelFilter.None != _model.FilterColumns;
					}
				}
			}
		}

		private void ClickHandler(object sender, EventArgs e)
		{
			EPlcInformationModelFilter newFilterColumns;
			switch (_eFilter)
			{
				case EPlcInformationModelFilter.None:
					newFilterColumns = EPlcInformationModelFilter.None;
					break;
				case EPlcInformationModelFilter.All:
					newFilterColumns = EPlcInformationModelFilter.All;
					break;
				default:
					// Toggle items flip their own bit. With Name clicked and a filter of
					// Name|UAType the result is UAType, and clicking again restores Name|UAType.
					newFilterColumns = _model.FilterColumns ^ _eFilter;
					break;
			}
			// The same value goes to the stored options, the model and the view, so all three
			// agree after the click.
			OptionsHelper.FilterColumns = newFilterColumns;
			_model.FilterColumns = newFilterColumns;
			_view.SetFilterColumns(newFilterColumns);
			ApplyCheckedAndEnabledState();
		}
	}
}
