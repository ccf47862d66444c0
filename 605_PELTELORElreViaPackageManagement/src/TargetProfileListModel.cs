/*
 * Lists the target profiles that the installation context offers as one-column rows with checked
 * or unchecked icons, or shows error rows when it offers none. The constructor asks the context
 * for the possible profiles once, using the variant that also reports an exception when the
 * context implements IPackageInstallationContext8. Selection state stays in the context:
 * TargetProfileNode asks the model on each GetValue, and SelectTargetProfile writes to the
 * context, refreshes every row and raises SelectionChanged.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class TargetProfileListModel : AbstractTreeTableModel
	{
		private IPackageInstallationContext _context;
		
		internal TargetProfileListModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			string[] targetProfileArray;
            // Stays null on the older interface, which sends the empty case to the fixed resource
            // messages.
            Exception exc = null; 
			if (_context is IPackageInstallationContext8)
				targetProfileArray = ((IPackageInstallationContext8)_context).CalculatePossibleTargetProfiles(out exc);
			else
				targetProfileArray = _context.CalculatePossibleTargetProfiles();

			if (targetProfileArray != null && targetProfileArray.Length > 0)
			{
				foreach (string stProfile in targetProfileArray)
				{
					UnderlyingModel.AddRootNode(new TargetProfileNode(stProfile, this));
				}
			}
			else
			{
				// Exception text is shown line by line: splitting on both CR and LF with empty
				// entries removed turns "A\r\nB" into two rows, A and B.
				if (exc != null)
				{
					foreach (string subMessage in exc.Message.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
						UnderlyingModel.AddRootNode(new ErrorNode(subMessage));

				}
				else
				{
					// Without an exception, the explanation is three fixed resource lines, each in
					// its own row.
					UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable1));
					UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable2));
					UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable3));
				}
			}
		}
		
		internal bool IsTargetProfileSelected(string stProfile)
		{
			return _context.IsTargetProfileSelected(stProfile);
		}
		
		internal void SelectTargetProfile(string stProfile, bool bSelect)
		{
			// A failure is reported through the message service rather than thrown, so the refresh
			// and the event still follow.
			try
			{
				_context.SelectTargetProfile(stProfile, bSelect);
			}
			catch (Exception x)
			{
				APEnvironment.MessageService.Error(x.Message, "PackageManagerUIGeneralErrorSelectingTargetProfile");
			}
			// Every row is refreshed because each icon is read from the context, and the model
			// does not track which rows the change affected.
			UpdateAllNodes(UnderlyingModel.Sentinel);
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
		}

		internal event EventHandler SelectionChanged;
		
		private void UpdateAllNodes(ITreeTableNode node)
		{
			// The recursion stops after one level because every root here reports ChildCount 0.
			for (int i = 0; i < node.ChildCount; i++)
			{
				RaiseChanged(new TreeTableModelEventArgs(node, i, node.GetChild(i)));
				this.UpdateAllNodes(node.GetChild(i));
			}
		}
	}

	/// <summary>
	/// Leaf row for one profile name; it is read-only and has no parent or children.
	/// </summary>
	internal class TargetProfileNode : ITreeTableNode
	{
		internal TargetProfileNode(string stProfile, TargetProfileListModel model)
		{
			if (stProfile == null)
				throw new ArgumentNullException("stProfile");
			
			if (model == null)
				throw new ArgumentNullException("model");
			
			_stProfile = stProfile;
			_model = model;
		}

		internal string Profile
		{
			get { return _stProfile; }
		}
		
		public int ChildCount
		{
			get { return 0; }
		}
		
		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}
		
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				Image image;
				// Read on every call, so the icon follows the context without the node being
				// updated.
				if (_model.IsTargetProfileSelected(_stProfile) == true)
					image = IMAGE_CHECKED;
				else
					image = IMAGE_UNCHECKED;
				
				return new IconLabelTreeTableViewCellData(image, _stProfile);
			}
			else
				throw new ArgumentOutOfRangeException("nColumnIndex");
		}
		
		public bool HasChildren
		{
			get { return false; }
		}
		
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		public ITreeTableNode Parent
		{
			get { return null; }
		}
		
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}
		
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}		

		private static Image IMAGE_CHECKED = Bitmap.FromHicon(Resources.Ico_Checked.Handle);
		private static Image IMAGE_UNCHECKED = Bitmap.FromHicon(Resources.Ico_Unchecked.Handle);

		private string _stProfile;
		private TargetProfileListModel _model;
	}
}
