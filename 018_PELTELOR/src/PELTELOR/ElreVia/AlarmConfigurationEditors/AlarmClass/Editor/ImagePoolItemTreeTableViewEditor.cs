/*
 * Edits a tree-table cell that names an image pool item, using a text box. BeginEdit puts the
 * item's ID into the text box when the cell holds an image pool item. AcceptEdit returns the typed
 * text as the new cell value. When no image pool is found for that text, AcceptEdit searches the
 * global image pools and adds an item with that text to the one it finds. Initialize stores the
 * search context that both searchers use, so it must run before AcceptEdit.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Editor
{
	internal sealed class ImagePoolItemTreeTableViewEditor : TextBoxTreeTableViewEditor
	{
		#region public methods
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			Control control = base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
			object objectValue = node.CellValues[nColumnIndex];

			// Any other cell value or control is left as the base editor set it up.
			if (control is TextBox && objectValue is IImagePoolItem)
			{
				TextBox textBox = (TextBox) control;
				IImagePoolItem itemValue = (IImagePoolItem) objectValue;
				textBox.Text = itemValue.ID;
			}

			return control;
		}

		public override object AcceptEdit(TreeTableViewNode node, Control control)
		{
            string newValue = null;
			if (control is TextBox) newValue = ((TextBox)control).Text;

			// When the control is not a text box the result is null, and empty text is returned as
			// it is; neither case runs a pool search.
			if (string.IsNullOrEmpty(newValue)) return newValue;

			IImagePoolSearcher imagePoolSearcher = APEnvironment.CreateImagePoolSearcher();
			imagePoolSearcher.Initialize(_iSearchingProject, _gdSearchingObject, _bApplicationGuid);
			IImagePoolObject itemAlreadyThere = imagePoolSearcher.SearchForImagePool(newValue);

			// The global search runs only when the local searcher finds no pool for the text.
			if (itemAlreadyThere == null)
			{
				IGlobalImagePoolSearcher imagePoolSearcherGlobal = APEnvironment.CreateGlobalImagePoolSearcher();
				imagePoolSearcherGlobal.Initialize(_iSearchingProject, _gdSearchingObject, _bApplicationGuid);
				bool bPrecompiled;
				string stHierarchy;
				IMetaObjectStub imposGlobalImagePool = imagePoolSearcherGlobal.SearchForImagePool(newValue, out bPrecompiled, out stHierarchy);
				if (imposGlobalImagePool != null)
				{
					IMetaObject imoGlobalImagePool = null;

					// If getting the object for modification fails, the exception goes to
					// ExceptionDuringEditing subscribers and the add is skipped. The typed text is
					// still returned.
					try
					{
						imoGlobalImagePool = APEnvironment.ObjectMgr.GetObjectToModify(_iSearchingProject, imposGlobalImagePool.ObjectGuid);
					}
					catch (Exception ex)
					{
						if (ExceptionDuringEditing != null) ExceptionDuringEditing(ex);
					}
					if (imoGlobalImagePool != null)
					{
						try
						{
							((IGlobalImagePoolObject) imoGlobalImagePool.Object).AddImagePoolItem(newValue);
						}
						finally
						{
							APEnvironment.ObjectMgr.SetObject(imoGlobalImagePool, true, null);
						}
					}
				}
			}

			return newValue;
		}

		public void Initialize(int iSearchingProject, Guid gdSearchingObject, bool bApplicationGuid)
		{
			_iSearchingProject = iSearchingProject;
			_gdSearchingObject = gdSearchingObject;
			_bApplicationGuid = bApplicationGuid;
		}
		#endregion

		#region public events
		public event ImagePoolItemTreeTableViewEditorExceptionHandler ExceptionDuringEditing;
		#endregion

		#region private variables
		private int _iSearchingProject;
		private Guid _gdSearchingObject;
		private bool _bApplicationGuid;
		#endregion
	}
}
