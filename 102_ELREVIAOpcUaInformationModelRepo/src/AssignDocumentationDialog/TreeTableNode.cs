/*
 * A leaf row in the tree table, bound to one model identification. Every column shows the same
 * icon and identification, and every column is editable. Editing writes the model's alias and
 * raises a change on the owning model so the view redraws.
 */
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaInformationModelRepository.Resources;

namespace ELREVIA.OpcUaInformationModelRepository.AssignDocumentationDialog
{
	internal sealed class TreeTableNode : ITreeTableNode
	{
		static readonly System.Drawing.Bitmap s_bitmap = Icons.Version.ToBitmap();
		private readonly TreeTableModel _owningModel;
		internal TreeTableNode(IOpcUaInformationModelIdentification ident, TreeTableModel owningModel)
		{
			Identification = ident;
			_owningModel = owningModel;
		}

		internal IOpcUaInformationModelIdentification Identification { get; private set; }

		public object GetValue(int nColumnIndex)
		{
			return new IconLabelTreeTableViewCellData(s_bitmap, Identification);
		}
		/// <summary>
		/// Non-string values are ignored. Text equal to ModelUri or empty clears the alias to null,
		/// and any other text becomes the alias. For example, typing the model URI back in removes
		/// the alias.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			string stValue = value as string;
			if (stValue != null)
			{
				if (stValue.Equals(Identification.ModelUri))
					stValue = null;
				if (string.IsNullOrEmpty(stValue))
					stValue = null;

				Identification.Alias = stValue;
				_owningModel.RaiseChanged(new TreeTableModelEventArgs(this, -1, null));
			}
		}
		/// <summary>
		/// The node never has children or a parent, so the tree stays one level deep.
		/// </summary>
		public bool HasChildren { get { return false; } }
		public int ChildCount { get { return 0; } }
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{ }

		public ITreeTableNode Parent { get { return null; } }

		public bool IsEditable(int nColumnIndex)
		{
			return true;
		}
	}
}
