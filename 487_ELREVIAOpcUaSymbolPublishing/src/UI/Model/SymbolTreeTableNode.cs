/*
 * Leaf row for one symbol display item, showing name, UA type, mapping flag, IEC variable path
 * with an icon, and IEC type. Only the name is editable, and only when the symbol allows renaming.
 * A new name that is unique in the owning model is applied as one undoable rename. Otherwise an
 * error message is shown.
 */
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using ELREVIA.OpcUaSymbolPublishing.Application;
using ELREVIA.OpcUaSymbolPublishing.Resources;
using ELREVIA.OpcUaSymbolPublishing.UI.Actions;
using ELREVIA.OpcUaSymbolPublishing.UI.Presenter;

namespace ELREVIA.OpcUaSymbolPublishing.UI.Model
{
	internal class SymbolTreeTableNode : ITreeTableNode
	{
		/// <summary>
		/// Shared icons, converted once for all rows.
		/// </summary>
		private static readonly Image IMAGE_VAR = Bitmap.FromHicon(Icons.VarSmall.Handle);
		private static readonly Image IMAGE_PROBLEM = Bitmap.FromHicon(Icons.Problem.Handle);

		internal SymbolDisplayItem Symbol;
		protected readonly UndoRepoSupportService _undoRepoSupportService;
		private readonly OpcUaSymbolPublishingPresenter _presenter;

		public SymbolTreeTableNode( SymbolDisplayItem symbol, UndoRepoSupportService undoRepoSupportService, OpcUaSymbolPublishingPresenter presenter )
		{
			this.Symbol = symbol;
			_undoRepoSupportService = undoRepoSupportService;
			this._presenter = presenter;
		}

		public object GetValue( int nColumnIndex )
		{
			switch( nColumnIndex )
			{
				case SymbolsTreeTableModel.COLIDX_NAME:
					return Symbol.Name;
				case SymbolsTreeTableModel.COLIDX_UATYPE:
					return Symbol.UaTypeName;
				case SymbolsTreeTableModel.COLIDX_MAPTOEXISTING:
					// Returned as a bool, so MappingOptionTreeTableViewRenderer can pick its icon
					// from it.
					return Symbol.MapToExisting;
				case SymbolsTreeTableModel.COLIDX_IECVAR:
					Image imageToUse = IMAGE_VAR;
					var value = Symbol.IecVariablePath;

					// The problem icon appears only for a mapped symbol with an error; an unmapped
					// symbol with an error still shows the variable icon.
					if( Symbol.MapToExisting && Symbol.Error )
						imageToUse = IMAGE_PROBLEM;

					return new IconLabelTreeTableViewCellData( imageToUse, value );
				case SymbolsTreeTableModel.COLIDX_IECTYPE:
					return Symbol.IecTypeName;
				default:
					// This covers columns 5 and 6, the access rights columns, whose renderer draws
					// a fixed icon whatever the value.
					return string.Empty;
			}
		}

		public void SetValue( int nColumnIndex, object value )
		{
			if( nColumnIndex == SymbolsTreeTableModel.COLIDX_NAME )
			{
				var stNewName = (string)value;
				var model = Model as SymbolsTreeTableModel;
				if( model != null )
				{
					//Name must be unique
					var nodeWithSameName = model.FindNode( stNewName, Symbol.Id );
					if( nodeWithSameName == null )
					{
						IUndoableAction renameAction = ChangeNameTreeTableNodeAction.CreateAction( this, stNewName, Model, _presenter );
						_undoRepoSupportService.ExecuteUndoableAction( renameAction );
					}
					else
					{
						APEnvironment.MessageService.Error( string.Format( Strings.NoUniqueName_Error, stNewName ), "NoUniqueName_Error" );
					}
				}
			}
		}

		public bool IsEditable( int nColumnIndex )
		{
			return ( ( nColumnIndex == SymbolsTreeTableModel.COLIDX_NAME ) && Symbol.RenamingAllowed );
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public ITreeTableNode Parent
		{
			get { return null;}
		}

		internal ITreeTableModel Model { get; set; }
		public ITreeTableNode GetChild( int nIndex )
		{
			return null;
		}

		public int GetIndex( ITreeTableNode node )
		{
			return -1;
		}

		public void SwapChildren( int nIndex1, int nIndex2 )
		{
		}
	}
}
