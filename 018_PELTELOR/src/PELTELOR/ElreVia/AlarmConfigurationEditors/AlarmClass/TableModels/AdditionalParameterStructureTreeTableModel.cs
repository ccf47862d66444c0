namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels {
	using System.Windows.Forms;

	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.AlarmConfigurationObjects;
	using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.InputAssistant;
	using System.Drawing;

	/// <summary>
	/// Provides the table model for the additional parameter structure editor control.
	/// </summary>
	public sealed class AdditionalParameterStructureTreeTableModel : AbstractTreeTableModel {

		/// <summary>
		/// The columns in the order the constructor adds them (the nodes, renderers and actions read them by these names).
		/// </summary>
		internal const int COLIDX_LVALUE = (int)AdditionalParameterStructureColEnum.LVALUE;
		internal const int COLIDX_TYPE = (int)AdditionalParameterStructureColEnum.TYPE;
		internal const int COLIDX_MANDATORY = (int)AdditionalParameterStructureColEnum.MANDATORY;
		internal const int COLIDX_RVALUE = (int)AdditionalParameterStructureColEnum.RVALUE;

		/// <summary>
		/// Represents the table model for the additional parameter structure editor control.
		/// </summary>
		/// <param name="iProjectHandle">The project handle.</param>
		/// <param name="applObjectGuid">The applobject GUID.</param>
		/// <param name="inputAssistantCategories">The input assistant categories.</param>
		/// <param name="intelliSenseCategories">The intellisense categories.</param>
		/// <param name="alarmObjectEditorModelListener">The alarm object editor model.</param>
		internal AdditionalParameterStructureTreeTableModel(int iProjectHandle,
			System.Guid applObjectGuid,
			IInputAssistantCategory[] inputAssistantCategories, 
			IInputAssistantCategory[] intelliSenseCategories,
			IAlarmObjectEditorModelListener alarmObjectEditorModelListener
			) {
		    // Create l-Value column	
		    UnderlyingModel.AddColumn(Strings.AdditionalParameterStructureLValue_Title, 
				 HorizontalAlignment.Left,
				 new MinimumWidthLabelTreeTableViewRenderer(170),
				 TextBoxTreeTableViewEditor.TextBox, false);
		    // Create type column	
		    UnderlyingModel.AddColumn(Strings.AdditionalParameterStructureType_Title, 
				 HorizontalAlignment.Left,
				 new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer.StructureComponentTypeTreeTableViewRenderer(110),
				 TextBoxTreeTableViewEditor.TextBox, false);
		    // Create mandatory column	
		    UnderlyingModel.AddColumn(Strings.AdditionalParameterStructureMandatory_Title, 
				 HorizontalAlignment.Center,
                 CheckBoxTreeTableViewRenderer.CheckBox,
                 CheckBoxTreeTableViewEditor.CheckBox, false);
		    // Create r-Value column	
			PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer.StructureComponentRValueTreeTableViewRendererEditor rValueColumn = new PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.TableModels.Renderer.StructureComponentRValueTreeTableViewRendererEditor(
				iProjectHandle,
				applObjectGuid,
				inputAssistantCategories, 
				intelliSenseCategories,
				320, 
				IsAlwaysEditable, 
				alarmObjectEditorModelListener, 
				this);

		    UnderlyingModel.AddColumn(Strings.AdditionalParameterStructureRValue_Title, 
				 HorizontalAlignment.Left, rValueColumn, rValueColumn, true);
		}
		/// <summary>
		/// Sets the structure component assignments this table edits.
		/// </summary>
		internal void SetStructureComponentAssignments(IStructureComponentAssignment[] structureComponentAssignments) {
			// Remove all existing nodes
			int iRowCount = UnderlyingModel.Sentinel.ChildCount;
			// Always removes index 0, since each removal shifts the remaining rows up.
			for (int i = 0; i < iRowCount; ++i) {
				UnderlyingModel.RemoveRootNode(0);
			}

			// Add structure component assignments to table model
			if (null != structureComponentAssignments && 0 != structureComponentAssignments.Length) {
				for (int i = 0; i < structureComponentAssignments.Length;  i++) {
					AdditionalParameterStructureTreeTableNode node = new AdditionalParameterStructureTreeTableNode(
						structureComponentAssignments[i],
						this);

					UnderlyingModel.AddRootNode(node);
				} // for
			}
		}

		/// <summary>
		/// Determines whether the specified node is always editable.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>Indicates if the specified node is always editable.</returns>
		private bool IsAlwaysEditable(TreeTableViewNode node) {
			// Every row of the r-value column can be edited.
			return true;
		}

		#region Change Handling

		/// <summary>
		/// Change handling
		/// </summary>
		internal delegate void AdditionalParameterStructureEventHandler(AdditionalParameterStructureTreeTableNode node, int iRow, int iCol, object value);

		/// <summary>
		/// Raises the changed event.
		/// </summary>
		internal void RaiseChanged(AdditionalParameterStructureTreeTableNode node) {
			this.RaiseChanged(new TreeTableModelEventArgs(
				Sentinel, Sentinel.GetIndex(node), node));
		}

		/// <summary>
		/// Raise additional parameter structure changed event.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="iRow">The i row.</param>
		/// <param name="iCol">The i col.</param>
		/// <param name="value">The value.</param>
		internal void RaiseAdditionalParameterStructureChanged(
			AdditionalParameterStructureTreeTableNode node, 
			int iRow, 
			int iCol, 
			object value) {
			if (AdditionalParameterStructureChanged != null) {
				AdditionalParameterStructureChanged(node, iRow, iCol, value);
			}
		}

		/// <summary>
		/// Notifies change during editing additional parameter structure.
		/// </summary>
		internal event AdditionalParameterStructureEventHandler AdditionalParameterStructureChanged;
		#endregion
		#region private classes

		/// <summary>
		/// Makes the l-value column at least a given width unless a stored width exists for it.
		/// </summary>
		private sealed class MinimumWidthLabelTreeTableViewRenderer : AlarmConfigurationEditors.Common.Renderer.ColumnWidthPreservingTreeTableRenderer {
			private int _iMinWidth;

			internal MinimumWidthLabelTreeTableViewRenderer(int iMinWidth) 
				: base(false) {
				_iMinWidth = iMinWidth;
			}
				
			public override int GetPreferredWidth(TreeTableViewNode node, 
				int nColumnIndex, Graphics g) {
				// A stored column width takes priority over the minimum width.
				if (IsStoredColumnWidthAvailable(node, nColumnIndex)) {
					return base.GetPreferredWidth(node, nColumnIndex, g);
				}
				int iWidthStandardImpl = base.GetPreferredWidth(node, nColumnIndex, g);

				// Uses the larger of the measured width and the minimum; for example 150 measured
				// with a 170 minimum gives 170.
				if (_iMinWidth < iWidthStandardImpl) {
					return iWidthStandardImpl;
				}
				else {
					return _iMinWidth;
				}
			} // GetPreferredWidth
		} // MinimumWidthLabelTreeTableViewRenderer
		#endregion
	}
}
