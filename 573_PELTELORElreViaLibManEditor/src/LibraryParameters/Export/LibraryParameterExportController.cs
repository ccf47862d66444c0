/*
 * Builds the export dialog's tree model. Initialize creates a fresh model and switches each root
 * node to the export use case bound to that model before adding it as a root. Only then does it
 * pass the filled model to the listener. The exporter switches the nodes back to the normal use
 * case afterwards.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters.Export
{
	internal class LibraryParameterExportController : ILibraryParameterExportViewListener
	{
		private readonly ILibraryParameterExportModelListener _modelListener;
		private LibraryParameterExportTreeTableModel _parameterTreeTableModel;

		internal LibraryParameterExportController(ILibraryParameterExportModelListener modelListener)
		{
			_modelListener = modelListener;
		}


		#region ILibraryParameterExportViewListener Members

		public void Initialize(IEnumerable<AbstractTreeTableNode> rootNodes)
		{
			_parameterTreeTableModel = new LibraryParameterExportTreeTableModel();
			foreach (AbstractTreeTableNode rootNode in rootNodes)
			{
				rootNode.SetUsecase(ENodeUsecases.LibraryParameterExportTreeTableModel, _parameterTreeTableModel);
				_parameterTreeTableModel.AddNode(rootNode);
			}

			_modelListener.SetTableModel(_parameterTreeTableModel);
		}

		#endregion
	}
}
