/*
 * Property-view editor for an input event cell that opens a modal input configuration dialog
 * instead of an in-place control. BeginEdit works on a clone of the cell's InputEditorData, shows
 * the dialog, and returns a zero-size Label whose Tag holds a NodeData; AcceptEdit then writes the
 * chosen actions into that clone only when the dialog ended with OK. The cell is never
 * text-editable and always shows Strings.Configure.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisualElem
{
	[SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification="Name cannot be changed after deprecation in 3.5.7.10."), 
	TypeGuid("{6DB5B030-A186-47F5-966C-AF8CDE1ADDFD}")]
	public class TreeTableViewInputConfigurationWrapper: IPropertyViewEditor3
	{
		/// <summary>
		/// Read by reflection from this class's TypeGuid attribute, so the Guid that items store as
		/// their editor Guid always matches this class.
		/// </summary>
		public static Guid Guid
		{
			get { return ((TypeGuidAttribute)typeof(TreeTableViewInputConfigurationWrapper).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}
		#region IPropertyViewEditor3 Members
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			if (nodeDescription == null)
				throw new ArgumentNullException("nodeDescription");

			try
			{
				// Editing a clone leaves the cell's value unchanged if the dialog is cancelled or
				// fails; a value that is not InputEditorData throws here and ends in the catch.
				InputEditorData inputData = GetInputEditorDataCloned(nodeDescription.Value);
				if (inputData == null)
					throw new InvalidOperationException("Wrong/Invalid data for visuinputconfiguration");

				InputConfigurationEditor dlgEd = new InputConfigurationEditor();
				dlgEd.ElementToConfigure = inputData.elem;
				dlgEd.InputActions = APEnvironment.CreateInputActionFactories().ToArray(); // create the GUI list
				dlgEd.ConfigurationEvent = inputData.configurationEvent;

				dlgEd.ConfiguredInputActions = inputData.SelectedActionsCloned;

				dlgEd.AddOtherConfiguredInputs(inputData.elem, inputData.configurationEvent);

				//DIALOG - Restore user resizes and locations
				System.Guid guid = new System.Guid("{B8DE9C8B-8A95-45A1-AF80-5EF89B286371}");
				// The fixed Guid keys the stored dialog size and position, so the same key
				// restores them before showing and stores them after closing.
				PELTELOR.ElreVia.Controls.Common.DialogHelper.RestoreStateWithPosition(dlgEd, guid);

				DialogResult dlgRes = dlgEd.ShowDialog(APEnvironment.FrameForm);

				//DIALOG - Store resizes and location
				PELTELOR.ElreVia.Controls.Common.DialogHelper.StoreState(dlgEd, guid);

				bEditComplete = true;

				NodeData nodeData = new NodeData(dlgEd.ConfiguredInputActions, dlgRes == DialogResult.OK, inputData);

				return new Label() { Size = new Size(0, 0), Tag = nodeData };
			}
			catch (Exception exc)
			{
				// Any failure is shown through the message service and null is returned, so no
				// edit result is produced.
				APEnvironment.MessageService.Error(exc.Message, "VisualElem_InputConfigBeginEdit_Error");
				return null;
			}
		}

		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			NodeData nodeData = control.Tag as NodeData;
			InputEditorData inputData = nodeData?.InputData;
			if (inputData != null)
			{
				// On cancel the clone is still returned, with the selected actions it was cloned
				// with.
				if (nodeData.WasOk)
					inputData.selectedActions = nodeData.SelectedActions;
				return inputData;
			}

			return null;
		}

		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return true;
		}

		private InputEditorData GetInputEditorDataCloned(object value)
		{
			return (InputEditorData)(value as InputEditorData).Clone();
		}

		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
			return null;
		}

		public bool IsTextEditable(Control control)
		{
			return false;
		}

		public string ConvertToString(Control control)
		{
			return Strings.Configure;
		}

		public void ConvertFromString(string stText, Control control)
		{
		}

		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}

		public long GetPositionOffset(Control control)
		{
			return -1;
		}

		#endregion
	}
}
