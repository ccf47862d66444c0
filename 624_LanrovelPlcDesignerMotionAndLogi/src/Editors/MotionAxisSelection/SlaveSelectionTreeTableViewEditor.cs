using PELTELOR.ElreVia.PropertyView.Controls;
using PELTELOR.ElreVia.PropertyView2;
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.MotionAndLogicDrive.Plugin.Editors.MotionAxisSelection
{
	/// <summary>
	/// Encapsulates 'Slave selection' logic from 'SelEdit' anonymous 'TreeTableViewEditor' from MotionAxisSelectionOverviewEditorTabPageConnectorEditor class
	/// and exposes it as typed class
	/// </summary>
	public class SlaveSelectionTreeTableViewEditor : GenericCellTreeTableViewEditor,
	  ITreeTableViewEditor2, ITreeTableViewEditor3
	{
		/// <summary>
		/// Default value that will be used for 'SlaveSelectionTreeTableViewEditor'
		/// </summary>
		private static ITreeTableViewEditor s_SelEdit = new
		  SlaveSelectionTreeTableViewEditor(true);
		/// <summary>
		/// Only stored and returned through FromEndEdit; nothing in this class reads it to change
		/// behaviour.
		/// </summary>
		private bool _bEndEdit;

		/// <summary>
		/// Initializes a new instance of the 'SlaveSelectionTreeTableViewEditor'
		/// </summary>
		public SlaveSelectionTreeTableViewEditor(bool bSilent) : base(bSilent)
		{
		}

		/// <summary>
		/// Gets default value used for 'SlaveSelectionTreeTableViewEditor'
		/// </summary>
		public static ITreeTableViewEditor SelEdit
		{
			get
			{
				// One shared silent instance serves every row of the slave column, so it must not
				// hold per-row state beyond the FromEndEdit flag.
				return s_SelEdit;
			}
		}

		#region ITreeTableViewEditor2 Members

		/// <summary>
		/// Starts editing the node's value
		/// </summary>
		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			// Returning true lets a single click open the dropdown instead of needing a second
			// click to start editing.
			return true;
		}

		/// <summary>
		/// Indicates if after <see cref="ITreeTableViewEditor2.SetPositionOffset"/> call the 
		/// changed position at once or only after the next <see cref="ITreeTableViewEditor2.EndEdit"/>
		/// via Message post.
		/// </summary>
		public bool ImmediateUpdate
		{
			get
			{
				// Always true, so any position change is reported straight away rather than
				// waiting for the next EndEdit.
				return true;
			}
		}

		/// <summary>
		/// Indicates if the current <see cref="ITreeTableViewEditor2.EndEdit"/> is called because of a operation
		/// that is running in the <see cref="ITreeTableViewEditor2.EndEdit"/>-Call and the direct view update is forbidden
		/// because of this.
		/// </summary>
		public bool FromEndEdit
		{
			get
			{
				return _bEndEdit;
			}
			set
			{
				_bEndEdit = value;
			}
		}

		/// <summary>
		/// Old value
		/// </summary>
		public object OldValue
		{
			get
			{
				// Always null, so no previous value is offered to the view.
				return null;
			}
		}

		/// <summary>
		/// Passes a position offset to the editor which offset the position derived from mouse move events
		/// </summary>
		/// <param name="lPositionOffset"></param>
		/// <param name="control"></param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
		}

		/// <summary>
		/// Returns the current position offset
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		public long GetPositionOffset(Control control)
		{
			// The editor ignores mouse-move offsets; SetPositionOffset discards its input and this
			// always returns zero.
			return (long)0;
		}

		#endregion
	}
}
