/*
 * Flat table model of symbol display items with seven columns, the last two drawn by the access
 * rights renderer. Refresh rebuilds every row from a symbol list and points each node back at this
 * model. The lookups by Id and by name, and the error check, all walk the root rows through
 * TraverseAllRootNodes, which stops at the first row its callback accepts.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using ELREVIA.OpcUaSymbolPublishing.Application;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	internal class SymbolsTreeTableModel : AbstractTreeTableModel, ISearchableTreeTableModel
	{
		/// <summary>
		/// Indices 0 to 4 follow the AddColumn order; the access rights columns at 5 and 6 have no
		/// constant.
		/// </summary>
		internal const int COLIDX_NAME = 0;
		internal const int COLIDX_UATYPE = 1;
		internal const int COLIDX_MAPTOEXISTING = 2;
		internal const int COLIDX_IECVAR = 3;
		internal const int COLIDX_IECTYPE = 4;

		internal SymbolsTreeTableModel()
		{
			UnderlyingModel.AddColumn( Strings.TreeTableView_SymbolNameCol, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true );
			UnderlyingModel.AddColumn( Strings.TreeTableView_UaTypeCol, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TreeTableView_MappingOptionCol, HorizontalAlignment.Left, new MappingOptionTreeTableViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TreeTableView_IecVariableCol, HorizontalAlignment.Left, new IconLabelTreeTableViewRenderer( false ), IconTextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TreeTableView_IecTypeCol, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TreeTableView_AccessRightsCol, HorizontalAlignment.Left, new AccessRightsTreeTableViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false );
			UnderlyingModel.AddColumn( Strings.TreeTableView_MaxAccessRightsCol, HorizontalAlignment.Left, new AccessRightsTreeTableViewRenderer(), IconTextBoxTreeTableViewEditor.TextBox, false );
		}

		/// <summary>
		/// Clears all rows first, so calling it again replaces the rows rather than appending.
		/// </summary>
		internal void Refresh( IEnumerable<SymbolDisplayItem> symbols, UndoRepoSupportService undoRepoSupportService, OpcUaSymbolPublishingPresenter presenter )
		{
			UnderlyingModel.ClearRootNodes();
			foreach( var sym in symbols )
			{
				var newNode = new SymbolTreeTableNode( sym, undoRepoSupportService, presenter ) { Model = this };
				UnderlyingModel.AddRootNode( newNode );
			}
		}

		public ITreeTableNode FindNode( int iId )
		{
			SymbolTreeTableNode node = null;
			TraverseAllRootNodes( n =>
			{
				if( n.Symbol.Id == iId )
				{
					node = n;
					return true;
				}

				return false;
			} );

			return node;
		}

		/// <summary>
		/// Matches names ignoring case and skips the row with the given Id. For example, with rows
		/// 1 "Temp" and 2 "Level", FindNode("temp", 1) returns null and FindNode("temp", 2) returns
		/// row 1.
		/// </summary>
		internal SymbolTreeTableNode FindNode( string stName, int iIdOfNodeToExclude )
		{
			SymbolTreeTableNode node = null;
			TraverseAllRootNodes( n =>
			{
				if( stName.Equals( n.Symbol.Name, System.StringComparison.OrdinalIgnoreCase ) && ( n.Symbol.Id != iIdOfNodeToExclude ) )
				{
					node = n;
					return true;
				}

				return false;
			} );

			return node;
		}

		/// <summary>
		/// Each row overwrites the flag, and the walk stops at the first error, so the flag ends
		/// true only if some row has an error. With no rows it stays false.
		/// </summary>
		internal bool HasErrors()
		{
			bool bErrorFound = false;
			TraverseAllRootNodes( n =>
			{
				bErrorFound = n.Symbol.Error;
				return bErrorFound;
			} );

			return bErrorFound;
		}

		internal delegate bool GenericSymbolTreeTableNodeAction( SymbolTreeTableNode node );

		/// <summary>
		/// The child count is read once before the loop, and non-symbol rows are skipped.
		/// </summary>
		internal void TraverseAllRootNodes( GenericSymbolTreeTableNodeAction action )
		{
			var childCount = Sentinel.ChildCount;
			var bActionTriggered = false;
			for( var i = 0; !bActionTriggered && ( i < childCount ); ++i )
			{
				var node = Sentinel.GetChild( i ) as SymbolTreeTableNode;
				if( node != null )
					bActionTriggered = action( node );
			}
		}
	}
}
