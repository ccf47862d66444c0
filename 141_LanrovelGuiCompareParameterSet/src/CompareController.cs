/*
 * Builds and fills a WinForms DataGridView that sets each parameter's actual value beside a
 * reference value, and serves the helpers behind that grid. CreateColumns adds the columns and
 * keeps each one in a field. The other grid members look up cells through those fields, so
 * CreateColumns must run first. CreateRows makes empty rows whose Tag holds a Row, and
 * InitializeRow fills the cells from that Row's CompareParameterSet. The base class supplies
 * lazily injected services, info text for the actual or reference side, search text, and
 * FindPartner, which pairs values by index/subindex or code/subcode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.Parameters.Gui.Wpf.Controls.ParameterDetails;
using Lanrovel.Engineering.HelpManager.Contracts.Model;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Gui.Common;
using Resources = Lanrovel.Gui.CompareParameterSet.Texts.Texts;

using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;


namespace Lanrovel.Gui.CompareParameterSet
{
	/// <summary>
	/// Grid controller for parameters addressed by Index/SubIndex or Code/SubCode. The columns are
	/// ordered icon, index, subindex, name, value, unit, takeover, reference value and reference
	/// unit.
	/// </summary>
	public class IndexCompareListController : ParameterListControllerBase
	{
		// Icon = 25px
		const int ColumnWidthIcon = 25;

		// Index = 80px
		const int ColumnWidthIndex = 80;

		// SubIndex = 80px
		const int ColumnWidthSubIndex = 80;

		// parameter name = 200px
		const int ColumnWidthName = 200;

		// parameter value = 150px
		const int ColumnWidthValue = 150;

		// OverWrite = 25px
		const int ColumnWidthTakeover = 25;

		// frata value = 150px
		const int ColumnWidthReferenceValue = 150;

		// unit = 50px
		const int ColumnWidthUnit = 50;

		// referenz value unit = 50px
		const int ColumnWidthRefUnit = 50;


		/// <summary>
		/// Set only by CreateColumns. Every other member addresses cells through these columns'
		/// Index, so using them before CreateColumns dereferences null; TakeoverColumnIndex is the
		/// one member that checks for this.
		/// </summary>
		private DataGridViewColumn iconColumn;
		private DataGridViewColumn indexColumn;
		private DataGridViewColumn subIndexColumn;
		private DataGridViewColumn nameColumn;
		private DataGridViewColumn valueColumn;
		private DataGridViewColumn takeoverColumn;
		private DataGridViewColumn referenceValueColumn;
		private DataGridViewColumn unitColumn;
		private DataGridViewColumn unitRefColumn;

		/// <summary>
		/// Rebuilds all columns from scratch and hooks the grid's SortCompare event so the index
		/// and subindex columns get custom ordering. Because the handler is added on every call,
		/// each call adds one more subscription.
		/// </summary>
		public override void CreateColumns(DataGridView dataGridView)
		{
			DataGridView grid = dataGridView;
			// Clears the grid first so the fields below end up pointing at the only columns in the
			// grid.
			grid.Columns.Clear();

			//Icon für Parameter die nicht zur geräteinternen Merkliste gehören
			iconColumn = new DataGridViewImageColumn()
			{
				Name = string.Empty,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthIcon,
				DefaultCellStyle = { NullValue = null }

			};
			grid.Columns.Add(iconColumn);

			// Index in DataGridView
			indexColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Index,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthIndex
			};
			grid.Columns.Add(indexColumn);

			// SubIndex in DataGridView
			subIndexColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Subindex,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthSubIndex
			};
			grid.Columns.Add(subIndexColumn);

			// Parameter Name in DataGridView
			nameColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Name,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthName
			};
			grid.Columns.Add(nameColumn);

			// aktueller Parameter Wert in DataGridView
			valueColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Value,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthValue
			};
			grid.Columns.Add(valueColumn);

			// Einheit von valueColumn
			unitColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Unit,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthUnit
			};
			grid.Columns.Add(unitColumn);

			// Checkbox für Übernahme/Keep oder default zu verwenden
			takeoverColumn = new DataGridViewCheckBoxColumn()
			{
				Name = string.Empty,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.NotSortable,
				Width = ColumnWidthTakeover
			};
			// Takeover is the only column that is neither marked read-only nor sortable.
			// InitializeRow locks it per cell wherever a takeover is not offered.
			grid.Columns.Add(takeoverColumn);

			// referenz Wert
			referenceValueColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.ReferenceValue,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthReferenceValue
			};
			grid.Columns.Add(referenceValueColumn);

			// Einheit von referenceValueColumn
			unitRefColumn = new DataGridViewTextBoxColumn()
			{
				Name = Resources.Unit,
				AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
				SortMode = DataGridViewColumnSortMode.Automatic,
				ReadOnly = true,
				Width = ColumnWidthUnit
			};
			grid.Columns.Add(unitRefColumn);

			//Spalten werden sortiert wenn nach "Index" oder "Code" sortiert werden soll.
			grid.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView_SortCompare);
		}

		/// <summary>
		/// Changes only the header text of the index and subindex columns; their Name and position
		/// stay as CreateColumns set them.
		/// </summary>
		public override void UpdateColumns(DataGridView dataGridView)
		{
			dataGridView.Columns[indexColumn.Index].HeaderCell.Value = Resources.IndexCode;
			dataGridView.Columns[subIndexColumn.Index].HeaderCell.Value = Resources.SubIndexSubcode;
		}

		/// <summary>
		/// Fills one row from the Row's CompareParameterSet. The descriptive columns come from the
		/// actual value or, failing that, the reference value, so at least one of the two must be
		/// set. Background colours are set in stages, and later steps overwrite earlier ones.
		/// </summary>
		public override void InitializeRow(DataGridViewRow row, Row parameterRow)
		{
			IParameterValue parameterValue;

			foreach (DataGridViewCell cell in row.Cells)
			{
				// Every cell starts with the read-only colour; the steps below recolour only the
				// cells that need a different one.
				cell.Style.BackColor = Common.Colors.OfflineReadOnlyValue;
			}

			if (parameterRow.CompareParameterSet.InfoIconShow)
			{
				row.Cells[iconColumn.Index].Value = Resources.ic_warning4_16x16;
			}

			// A parameter that exists only on the reference side still gets its index, subindex
			// and name from the reference value.
			parameterValue = parameterRow.CompareParameterSet.ActualValue;
			if (parameterValue == null)
			{
				parameterValue = parameterRow.CompareParameterSet.ReferenceValue;
			}

			// Index oder Code hinzufügen
			if (parameterValue.Parameter is IIndexParameter)
			{
				IIndexParameter indexSp = (IIndexParameter)parameterValue.Parameter;
				// The index is shown as four hex digits, e.g. Index 16 gives "0x0010" and Index
				// 0x1A00 gives "0x1A00".
				row.Cells[indexColumn.Index].Value = string.Format(CultureInfo.InvariantCulture, "0x{0:X4}", indexSp.Index);
			}

			if (parameterValue.Parameter is ICodeParameter)
			{
				ICodeParameter codeSp = (ICodeParameter)parameterValue.Parameter;
				// If a parameter implements both interfaces, this code value replaces the hex
				// index written above; the subindex column below follows the same rule.
				row.Cells[indexColumn.Index].Value = codeSp.Code;
			}

			// SubIndex/SubCode hinzufügen
			if (parameterValue.Parameter is IIndexParameter)
			{
				IIndexParameter indexSp = (IIndexParameter)parameterValue.Parameter;
				row.Cells[subIndexColumn.Index].Value = indexSp.SubIndex;
			}

			if (parameterValue.Parameter is ICodeParameter)
			{
				ICodeParameter codeSp = (ICodeParameter)parameterValue.Parameter;
				row.Cells[subIndexColumn.Index].Value = codeSp.SubCode;

			}

			// Name hinzufügen
			row.Cells[nameColumn.Index].Value = parameterValue.Parameter.DisplayName;


			// hier PartnerDevice parameter
			if (parameterRow.CompareParameterSet.TakeoverShow)
			{
				// With takeover offered but disabled, the checkbox is locked and left empty. With
				// it enabled, the checkbox shows TakeoverSelected and gets the editable colour.
				if (parameterRow.CompareParameterSet.TakeoverDisable)
				{
					row.Cells[takeoverColumn.Index].ReadOnly = true;
				}
				else
				{
					row.Cells[takeoverColumn.Index].Style.BackColor = Common.Colors.OfflineValue;
					row.Cells[takeoverColumn.Index].Value = parameterRow.CompareParameterSet.TakeoverSelected;
				}
			}
			else
			{
				row.Cells[takeoverColumn.Index].ReadOnly = true;
			}


			// add value
			if (parameterRow.CompareParameterSet.ActualValue != null)
			{
				row.Cells[unitColumn.Index].Value = parameterRow.CompareParameterSet.ActualValue.Parameter.Unit;


				// The cell holds the display text rather than the IParameterValue itself. With
				// takeover offered but disabled, neither branch below applies and the cell keeps
				// its read-only colour.
				row.Cells[valueColumn.Index].Value = parameterRow.CompareParameterSet.ActualValue.ValueText;

				if (parameterRow.CompareParameterSet.TakeoverShow && !parameterRow.CompareParameterSet.TakeoverDisable)
				{
					row.Cells[valueColumn.Index].Style.BackColor = Common.Colors.OfflineValue;
				}
				else if (!parameterRow.CompareParameterSet.TakeoverShow)
				{
					row.Cells[valueColumn.Index].Style.BackColor = Common.Colors.OfflineReadOnlyValue;
				}
			}
			else
			{
				row.Cells[valueColumn.Index].Value = null;
			}

			if (parameterRow.CompareParameterSet.ReferenceValue != null)
			{
				row.Cells[referenceValueColumn.Index].Value = parameterRow.CompareParameterSet.ReferenceValue.ValueText;
				row.Cells[unitRefColumn.Index].Value = parameterRow.CompareParameterSet.ReferenceValue.Parameter.Unit;
			}
			else
			{
				row.Cells[referenceValueColumn.Index].Value = null;
			}


			// gelbe-Hintergrundfarbe und textbox werden abhängig gesetzt
			if (parameterRow.CompareParameterSet.WritableParameter)
			{
				// For writable parameters this overrides the value colour chosen above: a missing
				// actual value is shown read-only, a present one editable, whatever the takeover
				// flags say.
				if (parameterRow.CompareParameterSet.ActualValue == null)
				{
					row.Cells[valueColumn.Index].Style.BackColor = Common.Colors.OfflineReadOnlyValue;   // value
				}
				else
				{
					row.Cells[valueColumn.Index].Style.BackColor = Common.Colors.OfflineValue;   // value
				}

				if (!parameterRow.CompareParameterSet.TakeoverShow)
				{
					row.Cells[takeoverColumn.Index].Style.BackColor = Common.Colors.OfflineReadOnlyValue;  // take
				}

				if (parameterRow.CompareParameterSet.ReferenceValue == null)
				{
					row.Cells[referenceValueColumn.Index].Style.BackColor = Common.Colors.OfflineReadOnlyValue; // reference
				}
				else
				{
					row.Cells[referenceValueColumn.Index].Style.BackColor = Common.Colors.OfflineValue;
				}

			}
			else
			{
				// Non-writable parameters always show the reference value in the read-only colour.
				row.Cells[referenceValueColumn.Index].Style.BackColor = Common.Colors.OfflineReadOnlyValue;
			}

		}

		/// <summary>
		/// Returns -1 before CreateColumns has run, so callers can test for a missing takeover
		/// column without an exception.
		/// </summary>
		public override int TakeoverColumnIndex()
		{
			if (takeoverColumn == null)
			{
				return -1;
			}

			return takeoverColumn.Index;
		}

		/// <summary>
		/// Returns null for a null row, which lets GetParameterValue report null instead of
		/// throwing.
		/// </summary>
		protected override DataGridViewCell GetValueCell(DataGridViewRow row)
		{
			if (row == null)
			{
				return null;
			}
			// hier in die value cell
			return row.Cells[valueColumn.Index];
		}

		/// <summary>
		/// Same null-row rule as GetValueCell.
		/// </summary>
		protected override DataGridViewCell GetIconCell(DataGridViewRow row)
		{
			if (row == null)
			{
				return null;
			}
			return row.Cells[iconColumn.Index];
		}

		public override void SetColumnsWidth(DataGridView dataGridView)
		{
			// The reference unit column takes whatever width the others leave, minus 3. With the
			// default widths the other columns sum to 760, so a 1000 px grid gives 237. A 700 px
			// grid would give -63, which is raised to the 50 px floor.
			int columnWidthReferenceUnit = dataGridView.Width - iconColumn.Width - indexColumn.Width - subIndexColumn.Width - nameColumn.Width - valueColumn.Width - takeoverColumn.Width - referenceValueColumn.Width - unitColumn.Width - 3;

			if (columnWidthReferenceUnit < 50)
			{
				columnWidthReferenceUnit = 50;
			}

			dataGridView.Columns[unitRefColumn.Index].Width = columnWidthReferenceUnit;
		}

		//Methode die die Spalten Sortieren (Index und SubIndex / Code und SubCode)
		private void dataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			DataGridView grid = sender as DataGridView;

			// Only the index and subindex columns set Handled; every other column keeps the grid's
			// default sorting.
			if (e.Column.Index == indexColumn.Index)
			{
				// Cells can hold different types (the hex index string versus a code value). When
				// the types differ, both are compared as strings so the comparer is never handed
				// two values of different types.
				if (e.CellValue1.GetType().Name != e.CellValue2.GetType().Name)
				{
					e.SortResult = Comparer.Default.Compare(Convert.ToString(e.CellValue1), Convert.ToString(e.CellValue2));
				}
				else
				{
					e.SortResult = Comparer.Default.Compare(e.CellValue1, e.CellValue2);
				}

				// Wenn Index gleich die SubIndex vergleichen
				if (e.SortResult == 0)
				{
					DataGridViewRow row1 = grid.Rows[e.RowIndex1];
					DataGridViewRow row2 = grid.Rows[e.RowIndex2];

					// Equal index or code values fall back to the subindex, so rows with the same
					// index are ordered by subindex.
					e.SortResult = Comparer.Default.Compare(row1.Cells[subIndexColumn.Index].Value, row2.Cells[subIndexColumn.Index].Value);
				}
				e.Handled = true;
			}
			else if (e.Column.Index == subIndexColumn.Index)
			{
				// Sorting by the subindex column orders rows by subindex first and index second,
				// using the composite string from GetCodeSortString.
				e.SortResult = Comparer.Default.Compare(GetCodeSortString(grid, e.RowIndex1), GetCodeSortString(grid, e.RowIndex2));
				e.Handled = true;
			}
		}

		//String erstellen um mit diesem die SubIndex/SubCode-Spalte zu sortieren
		private string GetCodeSortString(DataGridView grid, int rowIndex)
		{
			DataGridViewRow row = grid.Rows[rowIndex];
			// Padding aligns short numbers so string order matches numeric order, e.g. subindex 2
			// becomes "002" and sorts before "010". A hex index such as "0x1A00" is already six
			// characters and stays unchanged. Both cells must hold non-null values.
			string index = row.Cells[indexColumn.Index].Value.ToString().PadLeft(5, '0');
			string subIndex = row.Cells[subIndexColumn.Index].Value.ToString().PadLeft(3, '0');

			return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", subIndex, index);
		}
	}

	/// <summary>
	/// Shared base for compare-list controllers. Subclasses define the grid layout and cell lookup,
	/// while this class provides service access, info text, search text, row creation and partner
	/// lookup.
	/// </summary>
	public abstract class ParameterListControllerBase : IParameterCompareListController, IFunctionStrategy
	{

		private IConnectionManager connectionManager;
		private IDescriptionManager descriptionManager;
		private IDeviceManager deviceManager;
		private IConfiguration configuration;

		public abstract void CreateColumns(DataGridView dataGridView);

		public abstract void UpdateColumns(DataGridView dataGridView);

		public abstract void InitializeRow(DataGridViewRow row, Row parameterRow);

		public abstract int TakeoverColumnIndex();

		protected abstract DataGridViewCell GetIconCell(DataGridViewRow row);

		protected abstract DataGridViewCell GetValueCell(DataGridViewRow row);

		public abstract void SetColumnsWidth(DataGridView dataGridView);

		public object Context { get; set; }

		[Dependency]
		public IConnectionManager ConnectionManager
		{
			get
			{
				// On first read, asks SystemManager to inject into this instance, which is
				// expected to go through the Dependency setters. The field is returned afterwards
				// even if injection left it null. The three getters below work the same way.
				if (connectionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return connectionManager;
			}
			set
			{
				connectionManager = value;
			}
		}

		[Dependency]
		public IDescriptionManager DescriptionManager
		{
			get
			{
				if (descriptionManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return descriptionManager;
			}
			set
			{
				descriptionManager = value;
			}
		}

		[Dependency]
		public IDeviceManager DeviceManager
		{
			get
			{
				if (deviceManager == null)
				{
					SystemManager.InjectServices(this);
				}
				return deviceManager;
			}
			set
			{
				deviceManager = value;
			}
		}

		[Dependency]
		public IConfiguration Configuration
		{
			get
			{
				if (configuration == null)
				{
					SystemManager.InjectServices(this);
				}
				return configuration;
			}
			set
			{
				configuration = value;
			}
		}

		/// <summary>
		/// Finds the row's value cell through the subclass and returns its content only if that
		/// content is an IParameterValue, otherwise null.
		/// </summary>
		public virtual IParameterValue GetParameterValue(DataGridViewCell cell)
		{
			DataGridViewCell valueCell = GetValueCell(cell.OwningRow);
			if (valueCell == null)
			{
				return null;
			}
			return valueCell.Value as IParameterValue;
		}

		// hier infotext für not compared parameter
		public virtual ParameterProperty GetInfoText(CompareController compareController, CompareParameterSet compareParameterSet)
		{
			// The short overload always describes the actual side.
			return GetInfoText(compareController, compareParameterSet, false);
		}

		// infotext
		private ParameterProperty GetInfoTextNoParameter(CompareController compareController, bool reference)
		{
			ParameterProperty parameterProperty = new ParameterProperty();

			if (reference)
			{
				// Only OtherDevice and File references get a device name here. Any other reference
				// type, such as FactorySettings, leaves DeviceName unset, while the Hint is still
				// filled.
				switch (compareController.AppliedReferenceType)
				{
					case CompareController.ReferenceType.OtherDevice:
						parameterProperty.DeviceName = compareController.GetAddresspath(compareController.ReferenceDevice) + " " + Resources.Reference;
						break;
					case CompareController.ReferenceType.File:
						parameterProperty.DeviceName = compareController.GetAddresspath(compareController.ReferenceDevice) + " " + compareController.ReferenceDeviceName +
							 " " + Resources.Reference;
						break;
				}
			}
			else
			{
				parameterProperty.DeviceName = compareController.GetAddresspath(compareController.ActualDevice);
			}

			//Infotext
			parameterProperty.Hint = Resources.Unavailable;
			return parameterProperty;
		}

		// infotext
		public virtual ParameterProperty GetInfoText(CompareController compareController, CompareParameterSet compareParameterSet, bool reference)
		{

			// Picks the actual or reference value by the flag. A null set yields an empty
			// ParameterProperty. A null value or a null Parameter yields the "unavailable"
			// property from GetInfoTextNoParameter. Otherwise the property is built from the
			// parameter and its value, and the device name depends on the side and reference type.
			ParameterProperty parameterProperty = new ParameterProperty();

			if (compareParameterSet == null)
			{
				return parameterProperty;
			}

			IParameterValue parameterValue = null;

			if (reference)
			{
				parameterValue = compareParameterSet.ReferenceValue;
			}
			else
			{
				parameterValue = compareParameterSet.ActualValue;
			}

			if (parameterValue == null)
			{
				return GetInfoTextNoParameter(compareController, reference);
			}

			IParameter sp = parameterValue.Parameter;

			// Parameter == null ist genau der gleiche Fall wie der parameterValue == null, daher sollte der Code an die Funktion oben übergeben werden. (GetInfoTextNoParameter)
			if (sp == null)
			{
				return GetInfoTextNoParameter(compareController, reference);
			}

			parameterProperty = new ParameterProperty(sp, parameterValue);

			// Infotext
			if (reference)
			{
				// im Falle FS im Bild drüber allen

				if (compareController.AppliedReferenceType == CompareController.ReferenceType.FactorySettings)
				{
					// Factory-setting references get a fixed label plus the display-mode flag
					// instead of a device name.
					parameterProperty.DeviceName = Resources.FactorySetting;
					parameterProperty.FactorySettingDisplayMode = true;
				}
				else
				{
					parameterProperty.DeviceName = compareController.GetDeviceDisplayName();
				}
			}
			else
			{
				parameterProperty.DeviceName = compareController.GetAddresspath(compareController.ActualDevice);
			}
			return parameterProperty;
		}

		public RichTextBox InfoDisplayControl { get; set; }

		/// <summary>
		/// Builds the text searched for a parameter: its full name plus the index and/or code
		/// address. A parameter implementing both interfaces gets both suffixes appended.
		/// </summary>
		public virtual string GetSearchText(IParameter parameter)
		{
			if (parameter == null)
			{
				return string.Empty;
			}

			string text = parameter.FullName;
			IIndexParameter ip = parameter as IIndexParameter;
			ICodeParameter cp = parameter as ICodeParameter;

			if (ip == null && cp == null)
			{
				return text;
			}

			if (ip != null)
			{
				// Unlike the grid, the index here is not padded, e.g. Index 16 and SubIndex 2 give
				// " 0x10:2".
				text += string.Format(CultureSettings.RegionalSettings, " 0x{0:X}:{1}", ip.Index, ip.SubIndex);

				if (!string.IsNullOrEmpty(ip.DisplayCode))
				{
					// DisplayCode is appended directly after the subindex with no separator.
					text += ip.DisplayCode;
				}
			}

			if (cp != null)
			{
				text += string.Format(CultureSettings.RegionalSettings, " C{0}:{1}", cp.Code, cp.SubCode);
			}

			return text;
		}

		/// <summary>
		/// Creates one row per set, in input order. The rows have no cells yet, and each row's Tag
		/// carries the Row that InitializeRow later reads.
		/// </summary>
		public virtual IList<DataGridViewRow> CreateRows(IList<CompareParameterSet> parameters)
		{
			List<DataGridViewRow> rows = new List<DataGridViewRow>();

			foreach (var csp in parameters)
			{
				Row rowSp = csp.GetRow();
				DataGridViewRow tr = new DataGridViewRow()
				{
					Tag = rowSp
				};

				rows.Add(tr);
			}

			return rows;
		}

		/// <summary>
		/// Linear scan that returns the first reference value at the same address, or null if the
		/// actual parameter has neither addressing interface or nothing matches. For example, an
		/// actual index 0x1A00/2 matches only a reference with index 0x1A00 and subindex 2.
		/// </summary>
		public virtual IParameterValue FindPartner(IParameterValue actualParameterValue, IList<IParameterValue> referenceDeviceParameterValues)
		{
			IParameterValue result = null;

			IIndexParameter indexSp = actualParameterValue.Parameter as IIndexParameter;
			ICodeParameter codeSp = actualParameterValue.Parameter as ICodeParameter;

			if (indexSp == null && codeSp == null)
			{
				return null;
			}

			foreach (var r in referenceDeviceParameterValues)
			{
				IIndexParameter refIndexSp = r.Parameter as IIndexParameter;
				ICodeParameter refCodeSp = r.Parameter as ICodeParameter;

				if (refIndexSp != null || refCodeSp != null)
				{
					// Index matching takes priority. When both sides are index parameters, a
					// mismatch skips the candidate without trying code matching. An index-only
					// parameter never matches a code-only one.
					if (indexSp != null && refIndexSp != null)
					{
						if (indexSp.Index != refIndexSp.Index ||
							indexSp.SubIndex != refIndexSp.SubIndex)
						{
							continue;
						}
						result = r;
						break;
					}
					else if (codeSp != null && refCodeSp != null)
					{
						if ((codeSp.Code != refCodeSp.Code) ||
								(codeSp.SubCode != refCodeSp.SubCode))
						{
							continue;
						}
						result = r;
						break;
					}
				}
			}
			return result;
		}
	}

	/// <summary>
	/// Holds descriptive strings for the actual device and, in the Ref-suffixed properties, for the
	/// reference device, together with a DataView of parameters.
	/// </summary>
	internal class DeviceData
	{
		public string Type { set; get; }
		public string Name { set; get; }
		public string Version { set; get; }
		public string AddressPath { set; get; }
		public string TypeRef { set; get; }
		public string NameRef { set; get; }
		public string VersionRef { set; get; }
		public DataView ParameterList { set; get; }
		public string AddressPathRef { set; get; }
	}
}
